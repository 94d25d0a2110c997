using UnityEngine;
using UnityEngine.SceneManagement;

public class Intro : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Loads the main scene by name right away; "MainScene" must be in the build settings.
		SceneManager.LoadScene("MainScene");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
