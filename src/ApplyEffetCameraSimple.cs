using UnityEngine;

/// <summary>
/// Placeholder component with empty lifecycle methods; it has no effect on the camera.
/// </summary>
public class ApplyEffetCameraSimple : MonoBehaviour {

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {

	}
}
