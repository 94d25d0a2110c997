/*
 * Places a map marker, a line from a ground point up to a floating text title, and places it again
 * after every map render through DrawQuadShade.OnPostRenderEvent. Init stores the texture position
 * and builds the title, MoveOnMap turns that position into a world point, and AspectOnMap sets the
 * line, scale and visibility from the marker's distance to the origin. Title opacity, line height
 * and label text come each frame from BalisesManager: focus, the balisesNear list and whether a
 * marker is selected. GoDestroy sets toDie first, so MoveOnMap stops before the objects are gone.
 */
using UnityEngine;

public class Balise : MonoBehaviour {

	Vector2 positionBase;
	Vector2 worldBasePosition;

	public GameObject prefabTitle;
	GameObject titleContainer;
	GameObject title;

	public string [] listRandomDescriptions;

	LineRenderer myLine;

	[SerializeField]
	Vector2 posOnTexture = Vector2.zero;

	Vector3 posOnGround = Vector3.zero;

	public string myTitle;
	public string myFinalTitle;
	public string myDescription;

	public float opacityTitle = 1;
	float finalOpacityTitle = 1;

	float hauteurY;

	float finalHauteurY = 5;

	public bool toDie;
	public bool isFocused;

	bool ready;

	public bool isClosestToPointeur;

	float baseSize;

	public Color titleColor;

	public bool isDebug = true;

	public Vector2 GetPosOnTexture(){
		return posOnTexture;
	}

	/// <summary>
	/// With isDebug set, Init runs here before myLine and baseSize are assigned; the MoveOnMap call
	/// inside it returns early because ready stays false until Start.
	/// </summary>
	void Awake () {
		if(isDebug){
			Init(- new Vector2(0.95f,0.95f),true);
		}

		myLine = GetComponent<LineRenderer>();
		baseSize = transform.localScale.x;//we need it to adjust its size when it appears in the horizon
	}
	
	public void Init(Vector2 _pos){
		Init(_pos,false);
	}

	public void Init(Vector2 _pos,bool randomTitle){
		// The input is negated, then each axis goes through MyHelper.Modulo with divisor 1 before
		// it is stored.
		Vector2 pos = - _pos;

		pos.x = MyHelper.Modulo(pos.x,1f);
		pos.y = MyHelper.Modulo(pos.y,1f);

		posOnTexture = pos;

		// Subscribes to the post-render event so the marker is re-placed after every frame's map
		// render; GoDestroy sets toDie so the handler stops working, and OnDestroy removes it.
		DrawQuadShade.OnPostRenderEvent += MoveOnMap;
		GenerateTitle(randomTitle);
		
	}

	public void SetPosOnTexture(Vector2 _pos){
		// Unlike Init, the negated position is stored without the modulo step, and nothing is
		// subscribed or built.
		Vector2 pos = - _pos;
		
		
		posOnTexture = pos;
		
	}

	void Start() {
		ready = true;
	}

	void OnDestroy() {
		DrawQuadShade.OnPostRenderEvent -= MoveOnMap;
	}


	void MoveOnMap(){
		if(toDie || !ready){
			return;
		}
		Vector3 pos = MyHelper.GetPositionOnWorld(posOnTexture);
		posOnGround = pos;

		transform.position = posOnGround;
		AspectOnMap();
	}

	void AspectOnMap() {
		
		// Horizontal distance from the origin sets the look: from 4.5 to 4.95 the marker shrinks
		// and its line top drops to the ground, and past 4.95 it is hidden.
		float disto = Vector3.Distance(Vector3.zero, new Vector3(posOnGround.x,0f,posOnGround.z));

		
		myLine.SetPosition(0, posOnGround);
		// Eases hauteurY by 20% of the gap on each render, e.g. from 2 toward 5 it goes to 2.6,
		// then 3.08.
		hauteurY = Mathf.Lerp(hauteurY,finalHauteurY,0.2f);
		Vector3 posLineAtSky = new Vector3(posOnGround.x,MyHelper.Map(Mathf.Clamp01(MyHelper.Map(disto,4.5f,4.95f,0f,1f)),0f,1f,hauteurY,posOnGround.y),posOnGround.z);
		myLine.SetPosition(1, posLineAtSky);
		
		
		UpdateOpacity();

		title.GetComponent<TextMesh>().text = myFinalTitle;

		Color t = titleColor;
		t.a = opacityTitle;
		title.GetComponent<TextMesh>().color = t;
		transform.localScale = Vector3.one * Mathf.Clamp01(MyHelper.Map(disto,4.5f,4.95f,1f,0f)) * baseSize;

		if( titleContainer != null){
			titleContainer.transform.position = posLineAtSky;


			// Turns the title container about the vertical axis so its forward axis points along
			// the camera's horizontal direction from the origin.
			Vector3 dir = Camera.main.transform.position;
			dir.y = 0;
			dir = Vector3.Normalize(dir);
			Quaternion toRotation = Quaternion.LookRotation(dir,Vector3.up);
			
			titleContainer.transform.rotation = toRotation;


			if(disto > 4.95f ){
				GetComponent<Renderer>().enabled = false;
				title.GetComponent<Renderer>().enabled = false;
			}else{
				GetComponent<Renderer>().enabled = true;
				title.GetComponent<Renderer>().enabled = true;	
			}

		}

	}


	void LateUpdate(){
	}





	void UpdateOpacity() {

		// Target opacity is 1 when focused or when nearby and closest to the pointer, 0.5 for
		// other nearby markers while none is selected, and 0 otherwise.
		float opacity = 0f;

		if(isFocused){
			opacity = 1f;
		}else{
			if(BalisesManager.Instance.balisesNear.Contains(this)){

				if(isClosestToPointeur){
					opacity = 1f;
				}else{
					if(!BalisesManager.Instance.baliseSelected){
						opacity = 0.5f;
					}else{
						opacity = 0f;
					}
				}

			}else{
				opacity = 0f;
			}
		}


		int maxNumberTogglesShown = 8;

		if(isFocused){
			finalHauteurY = 5f;
		}else{
			if(BalisesManager.Instance.balisesNear.Contains(this)){
				if(!BalisesManager.Instance.baliseSelected){
					// Nearby markers stack by index while nothing is selected: index 0 at 5, index
					// 1 at 4.2, index 3 at 3.8; the floor below keeps every result at 2 or above.
					finalHauteurY = 5f - BalisesManager.Instance.balisesNear.IndexOf(this) * 0.2f;
					if(BalisesManager.Instance.balisesNear.IndexOf(this) != 0){
						finalHauteurY -= 0.6f;
					}
				}else{
					finalHauteurY = 2f;
				}
				
			}else{
				finalHauteurY = 2f;
			}
		}

		if(finalHauteurY < 2f){
			finalHauteurY = 2f;
		}

		string textDisplayed = myTitle;

		if(BalisesManager.Instance.balisesNear.Contains(this)){
			// With more than 8 nearby markers, those from index 9 on are hidden, and index 8 shows
			// the overflow count instead, such as "[4 more]" for 12 markers.
			if(BalisesManager.Instance.balisesNear.Count > maxNumberTogglesShown){
				if(BalisesManager.Instance.balisesNear.IndexOf(this) >= maxNumberTogglesShown){
					if(BalisesManager.Instance.balisesNear.IndexOf(this) == maxNumberTogglesShown){
						textDisplayed = "["+(BalisesManager.Instance.balisesNear.Count - maxNumberTogglesShown)+" more]";
					}else{
						opacity = 0f;
						finalHauteurY = 3f;
					}
				}

			}
		}

		finalOpacityTitle = opacity;
		myFinalTitle = textDisplayed;


		// Only opacityTitle eases here; finalHauteurY is eased in AspectOnMap.
		opacityTitle  = Mathf.Lerp(opacityTitle,finalOpacityTitle,0.2f);

	}

	void GenerateTitle(bool randomTitle) {
		// The container is a separate instance, not a child, so GoDestroy must destroy it itself;
		// the first child tagged "titre" becomes the title.
		titleContainer = Instantiate(prefabTitle, transform.position + Vector3.up * transform.localScale.y, Quaternion.identity);

		foreach(Transform child in titleContainer.transform){
			if(child.tag == "titre"){
				child.GetComponent<TextMesh>().text = string.Empty;
				if(randomTitle){
					child.GetComponent<TextMesh>().text = listRandomDescriptions [Random.Range(0,listRandomDescriptions.Length)];
				}
				title = child.gameObject;
				break;
			}
		}

		MoveOnMap();

	}

	public void GoDestroy(){
		toDie = true;
		Destroy(titleContainer);
		Destroy(gameObject);
	}

	public void UpdateTitle(string newTitle){
		myTitle = newTitle;
	}

	public void UpdateDescription(string newDescription){
		myDescription = newDescription;
	}
	
}
