/*
 * After the camera renders each frame, runs a chain of fullscreen shader passes into render
 * textures, binding each result as an input texture on the next material. Swirl, wave and
 * frequency values feed the topography pass, topography feeds the global relief, and flow, clouds
 * and relief feed the final landscape material. The relief is drawn a second time at 512x512 and
 * read back into a CPU pixel array, which GetValueOnTextureWorld samples and which is periodically
 * snapshotted into two textures used by the relief material. Static events let other objects run
 * code just before and just after each frame's chain.
 */
using UnityEngine;
using System;

public class DrawQuadShade : MonoBehaviour {
	public Material matTopography;
	public Material matGlobalRelief;
	public Material matFinalLandscape;

	public Material matSwirlsValues;
	public Material matWavesValues;
	public Material matFreqsValues;
	public Material matMapB;
	public Material matFlow;
	public Material matClouds;
	public RenderTexture rt;
	public RenderTexture rt3;
	public RenderTexture rt3b;
	public RenderTexture rt4;
	public RenderTexture rt5;
	public RenderTexture rt6;
	public RenderTexture rt7;
	public RenderTexture rt8;
	public Texture2D textureGlobalRelief;
	public Texture2D textureGlobalReliefTrashA;
	public Texture2D textureGlobalReliefTrashB;

	/// <summary>
	/// Row-major CPU copy of the 512x512 relief, replaced on every Render. Until the first Render
	/// it holds the values set in Awake, so lookups return a green value of 0.
	/// </summary>
	private Color32[] listPixelsGlobalRelief;
	
	/// <summary>
	/// Assigned in Awake, so the last instance to wake is the one other code reaches.
	/// </summary>
	public static DrawQuadShade Instance;

	private Texture2D texGlitch;

	private RenderTexture _trashFrame1;
	private RenderTexture _trashFrame2;

	public GameObject debugQuad1;
	public GameObject debugQuad2;
	public GameObject debugQuad3;
	public GameObject debugQuad4;
	public GameObject debugQuad5;

	public GameObject myMapB;

	public bool levelLoaded;

	/// <summary>
	/// Raised after Render in OnPostRender, so subscribers already see this frame's relief pixels.
	/// </summary>
	public static event Action OnPostRenderEvent;
	public static event Action OnPreRenderEvent;

	void OnLevelWasLoaded(int level){
		levelLoaded = true;
	}

	private void Awake(){
		// 512*512 = 262144 entries, the same size as the readback in Render.
		listPixelsGlobalRelief = new Color32[512*512];
		for(int i=0;i<512*512;i++){
			listPixelsGlobalRelief[i] = new Color32(0,0,0,1);
		}
		Instance = this;
		this.rt = new RenderTexture(1024,1024,0);
		// rt3 is 512x512 so that ReadPixels into the 512x512 relief texture covers the whole
		// image.
		this.rt3 = new RenderTexture(512,512,0);

		this.rt3b = new RenderTexture(2048,2048,0);
		this.rt4 = new RenderTexture(2048,2048,0);
		this.rt4.wrapMode = TextureWrapMode.Repeat;
		this.rt5 = new RenderTexture(2048,2048,0);
		this.rt5.wrapMode = TextureWrapMode.Repeat;
		this.rt6 = new RenderTexture(2048,2048,0);
		this.rt6.wrapMode = TextureWrapMode.Repeat;



		this.rt3b.wrapMode = TextureWrapMode.Repeat;

		this.rt7 = new RenderTexture(1024,1024,0);
		this.rt8 = new RenderTexture(1024,1024,0);
		this.textureGlobalRelief = new Texture2D(512,512,TextureFormat.ARGB32,false);
		this.textureGlobalRelief.wrapMode = TextureWrapMode.Clamp;

		// Both trash textures are copies of the live relief, taken at separate frame intervals in
		// Render.
		this.textureGlobalReliefTrashA = new Texture2D(512,512,TextureFormat.ARGB32,false);
		this.textureGlobalReliefTrashB = new Texture2D(512,512,TextureFormat.ARGB32,false);
		this.textureGlobalReliefTrashA.wrapMode = TextureWrapMode.Clamp;
		this.textureGlobalReliefTrashB.wrapMode = TextureWrapMode.Clamp;
	}

	private void Start(){
		World.Instance.matFinalLandscape = matFinalLandscape;
	}

	/// <summary>
	/// Unity calls this after the camera finishes rendering, so the whole pass chain runs once per
	/// rendered camera frame, before subscribers are notified.
	/// </summary>
	void OnPostRender(){
		Render();
		if(OnPostRenderEvent!=null)
			OnPostRenderEvent();
	}
	void OnPreRender(){
		if(OnPreRenderEvent!=null)
			OnPreRenderEvent();
	}

	private Color RandomColor() {
		return new Color(UnityEngine.Random.value,  UnityEngine.Random.value, UnityEngine.Random.value,  UnityEngine.Random.value);
	}

	private void Render(){
		// Angle of this object's XZ position around the origin plus a quarter turn: at (1,0,0)
		// atan2(0,1)+π/2 = 1.571, and at (0,0,1) it is π.
		float rotateglitch = Mathf.Atan2(transform.position.z, transform.position.x) + Mathf.PI / 2f;
		Shader.SetGlobalFloat("_rotateglitch", rotateglitch);
		
		// About one frame in five rebuilds the glitch texture.
		if(UnityEngine.Random.value<0.2f){
			ApplyGlitch();
		}

		// Half the frames rebind _TrashTex, choosing A or B with equal odds, about 25% each. The
		// other half keep the previous binding.
		if(UnityEngine.Random.value>0.5f){
			if(UnityEngine.Random.value>0.5f){
				matGlobalRelief.SetTexture("_TrashTex",textureGlobalReliefTrashA);
			}else{
				matGlobalRelief.SetTexture("_TrashTex",textureGlobalReliefTrashB);
			}
		}

		// The swirls pass fills rt4, which the topography material and the myMapB renderer's
		// material both sample.
		RenderTexture.active = this.rt4;
		Graphics.SetRenderTarget( this.rt4 );
		this.matSwirlsValues.SetPass( 0 );
		DrawFullscreenQuad();
		this.matTopography.SetTexture("_SwirlsValues",this.rt4);

		myMapB.GetComponent<Renderer>().material.SetTexture("_SwirlsValues",this.rt4);
		
		Graphics.SetRenderTarget(null);
		// Waves and frequencies must be filled before the topography pass below, which samples
		// them.
		this.ApplyTextureMaterial(this.rt5, this.matWavesValues,this.matTopography,"_WavesValues");
		this.ApplyTextureMaterial(this.rt6, this.matFreqsValues,this.matTopography,"_FrequencesValues");

		// The topography pass combines the three value maps, and its output becomes the relief
		// material's _Topography input.
		RenderTexture.active = this.rt;
		Graphics.SetRenderTarget( this.rt );
		this.matTopography.SetPass( 0 );
		DrawFullscreenQuad();
		this.matGlobalRelief.SetTexture("_Topography",this.rt);
		Graphics.SetRenderTarget(null);



		RenderTexture.active = this.rt7;
		Graphics.SetRenderTarget( this.rt7 );
		this.matFlow.SetPass( 0 );
		DrawFullscreenQuad();
		this.matFinalLandscape.SetTexture("_Flow",this.rt7);
		Graphics.SetRenderTarget(null);

		// Clouds go through the helper into rt8, which the final landscape material samples as
		// _Clouds.
		this.ApplyTextureMaterial(this.rt8, this.matClouds,this.matFinalLandscape,"_Clouds");


		// The relief is drawn at 2048 for the landscape material here, then again at 512 below for
		// CPU readback.
		RenderTexture.active = this.rt3b;
		Graphics.SetRenderTarget( this.rt3b );
		this.matGlobalRelief.SetPass( 0 );
		DrawFullscreenQuad();
		this.matFinalLandscape.SetTexture("_GlobalRelief",this.rt3b);
		Graphics.SetRenderTarget(null);



		RenderTexture.active = this.rt3;
		Graphics.SetRenderTarget( this.rt3 );
		this.matGlobalRelief.SetPass( 0 );
		DrawFullscreenQuad();
		// ReadPixels copies from the active render target, which is rt3 after the preceding lines.
		this.textureGlobalRelief.ReadPixels(new Rect(0, 0, 512,512), 0, 0);

		// GetPixels32 returns a new array, which replaces the one GetValueOnTextureWorld reads.
		this.listPixelsGlobalRelief = this.textureGlobalRelief.GetPixels32();

		this.textureGlobalRelief.Apply();
		// The intervals 10 and 13 differ, so the two copies are taken on different frames.
		if(Time.frameCount % 10==0){
			this.textureGlobalReliefTrashA.SetPixels32(this.listPixelsGlobalRelief);
			this.textureGlobalReliefTrashA.Apply();
		}
		// Frame 130 is a multiple of both 10 and 13, so on that frame both snapshots receive the
		// same pixels.
		if(Time.frameCount % 13==0){
			this.textureGlobalReliefTrashB.SetPixels32(this.listPixelsGlobalRelief);
			this.textureGlobalReliefTrashB.Apply();
		}
		Graphics.SetRenderTarget(null);
	}

	/// <summary>
	/// Runs matFrom as a fullscreen pass into renderTexture, binds the result on matTo under
	/// nameTex, and then leaves no render target set.
	/// </summary>
	private void ApplyTextureMaterial(RenderTexture renderTexture, Material matFrom, Material matTo, string nameTex){
		RenderTexture.active = renderTexture;
		Graphics.SetRenderTarget( renderTexture );
		matFrom.SetPass( 0 );
		DrawFullscreenQuad();
		matTo.SetTexture(nameTex,renderTexture);
		Graphics.SetRenderTarget(null);
	}

	/// <summary>
	/// Allocates a new 64x32 texture on each call and destroys the previous one. Each pixel keeps
	/// the running colour, picks a new random colour about 11% of the time, or otherwise copies the
	/// pixel below about 20% of the time, which gives vertical streaks.
	/// </summary>
	private void ApplyGlitch(){
		Destroy(texGlitch);
		texGlitch = new Texture2D(64, 32, TextureFormat.ARGB32, false);
		texGlitch.hideFlags = HideFlags.DontSave;
		texGlitch.wrapMode = TextureWrapMode.Repeat;
		texGlitch.filterMode = FilterMode.Bilinear;
		// col carries over from one pixel to the next and across row ends, so a colour run can
		// continue onto the following row.
		Color col = RandomColor();
		for (int y = 0; y < texGlitch.height; y++) {
			for (int x = 0; x < texGlitch.width; x++) {
				if(UnityEngine.Random.value>0.89f){
					col = RandomColor();
				}else if (y > 0 && UnityEngine.Random.value > 0.8f) {
					col = texGlitch.GetPixel(x, y - 1);
				}
				texGlitch.SetPixel(x, y, col);
			}
		}

		texGlitch.Apply();
		matGlobalRelief.SetTexture("_GlitchTexture",texGlitch);
	}

	/// <summary>
	/// Each call creates two fresh 1024x1024 targets. rtt is blitted into the first only on frames
	/// divisible by 10 and into the second only on frames divisible by 13. rand above 0.5 picks the
	/// first, otherwise the second, and doForce binds rtt itself as _TrashTex instead.
	/// </summary>
	private void ApplyTrash(RenderTexture rtt, Material mat, float rand, bool doForce){
		RenderTexture effectTexture = rtt;
		this._trashFrame1 = new RenderTexture(1024,1024,0);
		this._trashFrame2 = new RenderTexture(1024,1024,0);
		this._trashFrame1.hideFlags = HideFlags.DontSave;
		this._trashFrame2.hideFlags = HideFlags.DontSave;
		this._trashFrame1.anisoLevel = 3;
		this._trashFrame2.anisoLevel = 3;
		this._trashFrame1.filterMode = FilterMode.Point;
		this._trashFrame2.filterMode = FilterMode.Point;
		int framecount = Time.frameCount;
		if(framecount%10==0){
			Graphics.Blit(effectTexture, this._trashFrame1);
		}
		if(framecount%13==0){
			Graphics.Blit(effectTexture, this._trashFrame2);
		}
		RenderTexture effect2 = rand > 0.5f ? this._trashFrame1 : this._trashFrame2;
		if (doForce) {
			effect2 = effectTexture;
		}
		mat.SetTexture("_TrashTex", effect2);
	}

	/// <summary>
	/// The index is 512*floor(y*512) + floor(x*512), clamped to 0..262143, and the result is the
	/// green channel scaled to 0..1. For example (0.5, 0.25) gives 512*128 + 256 = 65792. A y of 1
	/// or more clamps to the last pixel, and negative input clamps to the first.
	/// </summary>
	public float GetValueOnTextureWorld(Vector2 normPosOnTexture){
		int size = 512;
		int index = Mathf.Clamp(size * Mathf.FloorToInt(normPosOnTexture.y*size) + Mathf.FloorToInt(normPosOnTexture.x*size),0,size*size-1);
		return listPixelsGlobalRelief[index].g/255f;
	}

	/// <summary>
	/// Draws a unit quad in orthographic space with whatever material pass was set last. Texture v
	/// = 0 is paired with vertex y = 1, so the texture is mapped flipped vertically relative to
	/// screen space. Push and PopMatrix restore the caller's matrices.
	/// </summary>
	public static void DrawFullscreenQuad(float z = 0f)
	{
		GL.PushMatrix();
		GL.LoadOrtho(); //Here, LoadOrtho() works just like LoadIdentity() but sets up a Matrix for doing 2D stuff.

		GL.Begin(GL.QUADS);
		
		GL.TexCoord2(0f, 0f);
		GL.Vertex3(0f, 1f, z);
		
		GL.TexCoord2(1f, 0f);
		GL.Vertex3(1f, 1f, z);
		
		GL.TexCoord2(1f, 1f);
		GL.Vertex3(1f, 0f, z);
		
		GL.TexCoord2(0f, 1f);
		GL.Vertex3(0f, 0f, z);
		GL.Clear(true,true,Color.white);
		GL.End();

		GL.PopMatrix();
	}
}
