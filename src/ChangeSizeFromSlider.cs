/*
 * Each physics step scales an object between minMaxSize.x and minMaxSize.y by the slider progress
 * and thins a material's _Thick from 0.12 to 0.06.
 */
using UnityEngine;

public class ChangeSizeFromSlider : MonoBehaviour {

	public Vector2 minMaxSize;
	public GameObject myObjectToRescale;
	public CustomSlider mySlider;

	public GameObject objectMatToChange;

	void Start () {
	}

	void FixedUpdate() {
		this.myObjectToRescale.transform.localScale = Vector3.one * Mathf.Lerp(this.minMaxSize.x,this.minMaxSize.y,this.mySlider.progress);
		this.objectMatToChange.GetComponent<Renderer>().material.SetFloat("_Thick",MyHelper.Map(this.mySlider.progress,0f,1f,0.12f,0.06f));
	}   

}
