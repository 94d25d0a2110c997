/*
 * Wipes saved data and restarts when the stored version string differs from currentVersion.
 */
using UnityEngine;
using System.Collections;

public class CheckVersion : MonoBehaviour {

	public string currentVersion;
	public SaveLoadManager saveLoad;

	void Awake() {

		if (PlayerPrefs.GetString("version"," ") != this.currentVersion) {
			
		}
	}

	void Start () {
		// A missing key reads as " ", so a first run also resets.
		if (PlayerPrefs.GetString("version"," ") != this.currentVersion) {
			this.StartCoroutine(this.ResetAll());
		}

	}

	/// <summary>
	/// The new version is recorded before scene 0 reloads, so the reload does not trigger another
	/// reset.
	/// </summary>
	private IEnumerator ResetAll() {
		yield return new WaitForEndOfFrame();
		this.saveLoad.ResetData();
		PlayerPrefs.SetString("version",this.currentVersion);
		Application.LoadLevel(0);
	}

	void Update () {
	
	}
}
