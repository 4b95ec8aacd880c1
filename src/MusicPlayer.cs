/*
 * Plays a randomly chosen night track from clips on its AudioSource; the first copy becomes
 * instance, and any later copy destroys its own object in Awake.
 */
using UnityEngine;

public class MusicPlayer : MonoBehaviour
{
	public static MusicPlayer instance;
	public AudioClip[] clips;

	AudioSource audioSource;

	void Awake ()
	{
		if (instance == null) {
			instance = this;
		} else if (instance != this) {
			Destroy (gameObject);
		}
		audioSource = GetComponent<AudioSource> ();
	}

	public void PlayRandom ()
	{
		audioSource.clip = clips [Random.Range (0, clips.Length)];
		audioSource.Play ();
	}

	public void Stop ()
	{
		audioSource.Stop ();
	}
}
