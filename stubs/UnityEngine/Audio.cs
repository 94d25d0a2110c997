// Plain stand-in for Unity's audio: no sound is made; a source keeps its clip, volume, pitch and
// whether it plays, and a clip stops after its length.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; private set; }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
			new AudioClip { name = name, length = (float)lengthSamples / frequency };
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;
		public bool loop;
		public bool playOnAwake = true;
		[System.NonSerialized] float startedAt = -1;
		[System.NonSerialized] internal bool awoken;

		public bool isPlaying => startedAt >= 0 && clip != null && (loop || (Time.time - startedAt) * Mathf.Abs(pitch) < clip.length);
		public void Play() { startedAt = Time.time; }
		public void Stop() { startedAt = -1; }
	}
}
