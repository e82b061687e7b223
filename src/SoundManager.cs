using UnityEngine;

/// <summary>
/// Lives on "AudioClips" beside an AudioSource that plays the clips.
/// </summary>
public class SoundManager : MonoBehaviour {

	public AudioClip[] mClips;			// indexed by Constants.SFX_*

	public void playSound(int whichSound) {
		GetComponent<AudioSource>().PlayOneShot(mClips[whichSound]);
	}
}
