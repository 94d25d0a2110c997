/*
 * Fades every child Image and Text in over 2 seconds after Appear and out over 1 second after any
 * mouse click, by writing their alpha each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class FinalPage : MonoBehaviour {
	public bool appear;
	public float progressAppear;
	public static FinalPage Instance;
	void Awake () {
		Instance = this;
	}
	
	void Start () {
	}

	public void Appear(){
		// Accepted only when not already appearing and when less than half visible.
		if(!appear && progressAppear<0.5f){
			appear = true;			
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Any left click, anywhere, starts the fade-out.
		if(Input.GetMouseButtonDown(0)){
			appear = false;
		}
		if(appear){
			progressAppear += Time.deltaTime / 2f;
		}else{
			progressAppear -= Time.deltaTime;
		}
		progressAppear = Mathf.Clamp01(progressAppear);
		foreach(Image i in GetComponentsInChildren<Image>()){
			Color colorio = i.color;
			colorio.a = progressAppear;
			i.color = colorio;
		}
		foreach(Text t in GetComponentsInChildren<Text>()){
			Color colorio = t.color;
			colorio.a = progressAppear;
			t.color = colorio;
		}
	}
}
