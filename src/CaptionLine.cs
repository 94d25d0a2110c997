/*
 * Draws a caption line from a map point up to a floating title. Init stores the negated position
 * and spawns the title with a random description. After that, each DrawQuadShade post-render event
 * reprojects the point onto the ground, bends the line's upper end and turns the title toward the
 * camera.
 */
using UnityEngine;

public class CaptionLine : MonoBehaviour {

	private LineRenderer myLine;
	private Vector2 posOnTexture = Vector2.zero;

	private Vector2 positionBase;

	private Vector3 posOnGround = Vector3.zero;
	private Vector2 worldBasePosition;

	public GameObject prefabTitle;
	private GameObject titleContainer;
	private GameObject title;

	public string[] listDescriptions;
	
	void Awake() {
		 DrawQuadShade.OnPostRenderEvent += MoveOnMap;
		 myLine = GetComponent<LineRenderer>();
	}

	void OnDestroy() {
		DrawQuadShade.OnPostRenderEvent -= MoveOnMap;
	}

	/// <summary>
	/// The title is created immediately and placed once, before any render event arrives.
	/// </summary>
	public void Init(Vector2 _pos){
		Vector2 posNorm = -_pos;
		this.posOnTexture = posNorm;
		GenerateTitle();
	}

	private void MoveOnMap () {
		Vector3 posOnGround = MyHelper.GetPositionOnWorld(this.posOnTexture);
		this.posOnGround = posOnGround;
		AspectOnMap();
	}

	private void AspectOnMap() {
		float distToCenter = Vector3.Distance(Vector3.zero,new Vector3(this.posOnGround.x,0f,this.posOnGround.z)); 
		myLine.SetPosition(0,this.posOnGround);
		Vector3 moved = this.posOnGround;
		// Within 4.2 of the center the upper end sits at height 5; between 4.2 and 4.95 it slides
		// toward ground height. Beyond 4.95 it rests on the ground and the title text is hidden.
		float percentToMove = Mathf.Clamp01(MyHelper.Map(distToCenter,4.2f,4.95f,0f,1f));
		moved.y = (MyHelper.Map(percentToMove,0f,1f,5f,moved.y));
		myLine.SetPosition(1,moved);

		if (titleContainer != null) {
			titleContainer.transform.position = moved;
			// Only the camera's horizontal direction from the origin is used, so the title stays
			// upright.
			Vector3 posCam = Camera.main.transform.position;
			posCam.y = 0f;
			posCam = Vector3.Normalize(posCam);
			Quaternion newRot = Quaternion.LookRotation(posCam,Vector3.up);
			titleContainer.transform.rotation = newRot;
			if (distToCenter > 4.95f) {
				title.GetComponent<Renderer>().enabled = false;
			}
			else {
				title.GetComponent<Renderer>().enabled = true;				
			}
		}
	}

	private void GenerateTitle(){
		// The description goes into the first child tagged "titre", which then serves as title.
		this.titleContainer = Instantiate(prefabTitle,this.transform.position+Vector3.up*this.transform.localScale.y,Quaternion.identity);
		foreach(Transform t in this.titleContainer.transform) {
			if (t.tag == "titre") {
				t.GetComponent<TextMesh>().text = this.listDescriptions[Random.Range(0,this.listDescriptions.Length)];
				this.title = t.gameObject;
				break;
			}
		}
		this.MoveOnMap();
	}
}
