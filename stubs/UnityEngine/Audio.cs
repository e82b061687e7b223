// Stand-in for the Unity engine's AudioClip and AudioSource: an audible play prints `[sound] CLIPNAME`.
namespace UnityEngine
{
	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;

		public void Play() { Sound(clip, volume); }
		public void PlayOneShot(AudioClip clip) { Sound(clip, volume); }
		public void PlayOneShot(AudioClip clip, float volumeScale) { Sound(clip, volume * volumeScale); }

		// Silent at volume 0, disabled or inactive.
		void Sound(AudioClip c, float v)
		{
			if (c is not null && v > 0f && enabled && gameObject.activeInHierarchy) Engine.Print("[sound] " + c.name);
		}
	}
}
