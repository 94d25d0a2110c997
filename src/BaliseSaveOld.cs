/*
 * Shows a stored preset as a map marker drawn like Balise: a line from the ground point up to a
 * floating title, placed again after every map render through DrawQuadShade.OnPostRenderEvent.
 * Awake builds the title and subscribes, and only then sets everythingReady, so the MoveOnMap call
 * made while building the title returns before myLine is read.
 */
using UnityEngine;

public class BaliseSaveOld : MonoBehaviour {

	public BalisesSaveManager.BaliseValues myValues;


	public LineRenderer myLine;
	
	Vector3 posOnGround;
	
	public GameObject prefabTitle;
	GameObject titleContainer;
	GameObject title;
	
	float hauteurY;
	
	
	
	
	float finalHauteurY = 5f;
	
	
	
	string myFinalTitle = "okoktest";
	
	float baseSize;
	
	bool everythingReady;
	
	
	void Awake () {
		GenerateTitle();
		myLine = GetComponent<LineRenderer>();
		
		baseSize = transform.localScale.x;//we need it to adjust its size when it appears in the horizon
		
		
		DrawQuadShade.OnPostRenderEvent += MoveOnMap;
		
		everythingReady = true;
	}

	void OnDestroy() {
		DrawQuadShade.OnPostRenderEvent -= MoveOnMap;
	}
	
	public void Init(BalisesSaveManager.BaliseValues reference) {
		SetValues(reference);
		
	}
	
	/// <summary>
	/// Copies the fields from posOnMapX through indexNode3 only; the other fields of myValues keep
	/// whatever they held.
	/// </summary>
	public void SetValues(BalisesSaveManager.BaliseValues reference) {
		myValues.posOnMapX = reference.posOnMapX;
		myValues.posOnMapY = reference.posOnMapY;
		myValues.rotationMap = reference.rotationMap;
		myValues.zoom = reference.zoom;
		
		myValues.freq1 = reference.freq1;
		myValues.freq2 = reference.freq2;
		myValues.heightsA = reference.heightsA;
		myValues.heightsB = reference.heightsB;
		
		myValues.swirlsOrientation = reference.swirlsOrientation;
		myValues.swirlsStrength = reference.swirlsStrength;
		myValues.wavesPos = reference.wavesPos;
		
		myValues.knobA = reference.knobA;
		
		myValues.knobB = reference.knobB;
		
		myValues.knobAB = reference.knobAB;
		myValues.indexNode1 = reference.indexNode1;
		myValues.indexNode2 = reference.indexNode2;
		myValues.indexNode3 = reference.indexNode3;
	}





	void MoveOnMap(){
		if(!everythingReady){
			return;
		}
		// The stored map position is negated and used as the texture position without any modulo
		// step.
		Vector3 pos = MyHelper.GetPositionOnWorld(-new Vector2(myValues.posOnMapX,myValues.posOnMapY));
		posOnGround = pos;
		
		transform.position = posOnGround;
		AspectOnMap();
	}
	
	void AspectOnMap() {
	
		
		float disto = Vector3.Distance(Vector3.zero, new Vector3(posOnGround.x,0f,posOnGround.z));
		
		
		myLine.SetPosition(0, posOnGround);
		// hauteurY starts at 0 and eases 20% of the gap toward 5 on each render, so a new line
		// rises to 1, then 1.8, then 2.44.
		hauteurY = Mathf.Lerp(hauteurY,finalHauteurY,0.2f);
		Vector3 posLineAtSky = new Vector3(posOnGround.x,MyHelper.Map(Mathf.Clamp01(MyHelper.Map(disto,4.5f,4.95f,0f,1f)),0f,1f,hauteurY,posOnGround.y),posOnGround.z);
		myLine.SetPosition(1, posLineAtSky);
		
		
		// myFinalTitle is set only by its initializer in this class, so the label always shows
		// that fixed text.
		title.GetComponent<TextMesh>().text = myFinalTitle;
		
		// Same band as the line: full baseSize within 4.5 of the origin, zero from 4.95 out.
		transform.localScale = Vector3.one * Mathf.Clamp01(MyHelper.Map(disto,4.5f,4.95f,1f,0f)) * baseSize;
		
		if( titleContainer != null){
			titleContainer.transform.position = posLineAtSky;
			
			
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
	
	void GenerateTitle() {
		// The first child tagged "titre" becomes title, and AspectOnMap rewrites its text on every
		// render.
		titleContainer = Instantiate(prefabTitle, transform.position + Vector3.up * transform.localScale.y, Quaternion.identity);
		
		foreach(Transform child in titleContainer.transform){
			if(child.tag == "titre"){
				child.GetComponent<TextMesh>().text = myFinalTitle;
				title = child.gameObject;
				break;
			}
		}
		
		MoveOnMap();
		
	}
}
