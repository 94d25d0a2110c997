/*
 * Keeps a marker over a point of the world given in texture coordinates, repositioning it after
 * each frame's relief render through the post-render event. Its scale shrinks to zero between 4.5
 * and 4.95 units from the origin. GoGoDestroy only sets a flag, and the next MoveOnMap performs
 * the destruction once.
 */
using UnityEngine;

public class EmptyRepere : MonoBehaviour {
	private Vector2 posOnTexture;
	private bool isReady;

	private bool goDestroy;
	private bool prevGoDestroy;

	public void Init(Vector2 _posOnTexture){
		this.posOnTexture = _posOnTexture;
		this.isReady = true;
	}

	void Awake () {
		DrawQuadShade.OnPostRenderEvent += MoveOnMap;
	}

	void OnDestroy() {
		DrawQuadShade.OnPostRenderEvent -= MoveOnMap;
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

	}

	public void GoGoDestroy(){
		this.goDestroy = true;
	}
	public virtual void MoveOnMap(){
		// Compares against Unity's destroyed-object null; OnDestroy removes this handler from the
		// static event.
		if(this != null){
			if(!this.goDestroy){
				Vector3 target = MyHelper.GetPositionOnWorld(this.posOnTexture) + Vector3.up * 0.1f;
				// Target x and z are taken at once, while y moves halfway from the current height
				// toward the target on each call, which eases vertical changes.
				transform.position = Vector3.Lerp(new Vector3(target.x,this.transform.position.y,target.z), target, 0.5f);
				
			}
			// prevGoDestroy latches, so GoDestroy runs once even though the handler keeps firing
			// until OnDestroy unsubscribes it.
			if(!prevGoDestroy && goDestroy){
				prevGoDestroy = true;
				GoDestroy();
			}
			AspectOnMap();
		}
		
	}

	public virtual void AspectOnMap(){
		float dist = Vector3.Distance(Vector3.zero, transform.position);
		float size;
		// Within 4.5 units the full size is kept. Beyond that, MyHelper.Map over 4.5..4.95 to 1..0
		// is clamped to 0..1.
		if(dist<4.5f){
			size = 1f;
		}else{
			size = Mathf.Clamp01(MyHelper.Map(dist,4.5f,4.95f,1,0));
		}
		Vector3 scale = Vector3.one * size;
		transform.localScale = scale;
	}

	public virtual void GoDestroy(){
		Destroy(gameObject,0f);
	}
}
