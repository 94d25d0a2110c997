/*
 * Each frame puts the indicator on the tracked marker, or at radius 5 in its direction once the
 * marker lies 4.95 or more from the origin, and turns it that way.
 */
using UnityEngine;

public class BaliseIndicator : MonoBehaviour {

	public static BaliseIndicator Instance;

	public Balise myBalise;

	public GameObject myMesh;

	void Awake () {
		Instance = this;
	}
	
	void Start () {
	}

	void Update () {
		Adjust();

	}

	void Adjust(){
		if(myBalise == null){
			myMesh.GetComponent<Renderer>().enabled = false;
			return;
		}

		Vector3 ptUp = Vector3.zero;
		if(Vector3.Distance(myBalise.gameObject.transform.position,Vector3.zero) < 4.95f){
			ptUp = myBalise.gameObject.transform.position;
		}else{
			ptUp += Vector3.Normalize(MyHelper.VectorWith0(myBalise.gameObject.transform.position,1)) * 5f;
		}

		transform.position = ptUp;
		
		if(MyHelper.VectorWith0(myBalise.gameObject.transform.position,1) != Vector3.zero){
			// Yaw is atan2(-z, x) in degrees, e.g. a position of (0, 0, 5) gives -90.
			float theta = Mathf.Atan2(-transform.position.z, transform.position.x);
			
			
			transform.eulerAngles = new Vector3(0f,180f*theta/Mathf.PI,0f);
		}

		myMesh.GetComponent<Renderer>().enabled = true;
	}
	
}
