/*
 * Plays one-shot sound effects through a single AudioSource, whose volume Start sets from the
 * saved SoundEffectsVolume; PlayReady picks a random OkReady clip, from index 0 up to the length
 * minus one.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {
	public AudioClip MissionSuccessful, MissionFailed, clickSound, instructionsStart;
	public AudioClip[] OkReady;
	public AudioSource _AS;

	private float soundVolume, musicVolume;
	void Start() {
		_AS.volume = PlayerPrefs.GetFloat("SoundEffectsVolume", 1.0f);
	}

	public void PlayMissionSuccessful() {
		_AS.PlayOneShot(MissionSuccessful);
	}
	public void PlayMissionFailed() {
		_AS.PlayOneShot(MissionFailed);
	}
	public void PlayClick() {
		_AS.PlayOneShot(clickSound);
	}
	public void PlayInstructions() {
		_AS.PlayOneShot(instructionsStart);
	}

	public void PlayReady() {
		int index = Random.Range(0, OkReady.Length);
		_AS.PlayOneShot(OkReady[index]);
	}

}
