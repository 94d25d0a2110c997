using UnityEngine;

/// <summary>
/// One-shot sound spawned by AudioManager: plays its clip once and removes itself when done.
/// </summary>
public class MySound : MonoBehaviour {

	AudioSource mySource;

	void Awake(){
		mySource = GetComponent<AudioSource>();
	}

	public void InitAndPlay(AudioClip clip, float pitch, float volume){
		mySource.clip = clip;
		mySource.pitch = pitch;
		mySource.volume = volume;
		mySource.Play();
	}

	void Update () {
		if(!mySource.isPlaying){
			Destroy(gameObject);
		}
	}
}
