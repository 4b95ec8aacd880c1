/*
 * An impact effect that removes itself after 2 seconds. A caller passes a surface tag to
 * PlayEffectByTag, which plays a random clip from that surface's set at a random pitch and starts
 * the particle system.
 */
using UnityEngine;

public class BulletHit : MonoBehaviour
{
	public AudioClip[] otherSound;
	public AudioClip[] woodSound;
	public AudioClip[] glassSound;
	public AudioClip[] metalSound;
	private void Start ()
	{
		Destroy (gameObject, 2f);
	}

	public void PlayEffectByTag (string tag)
	{
		switch (tag) {
		case "Wood":
			RandomizeSfx (woodSound);
			GetComponent<ParticleSystem> ().Play ();
			break;
		case "Glass":
			RandomizeSfx (glassSound);
			GetComponent<ParticleSystem> ().Play ();
			break;
		case "Metal":
			RandomizeSfx (metalSound);
			GetComponent<ParticleSystem> ().Play ();
			break;
		// Any tag other than Wood, Glass or Metal uses otherSound.
		default:
			RandomizeSfx (otherSound);
			GetComponent<ParticleSystem> ().Play ();
			break;
		}
	}

	// Play a random clip from an array on AudioSource
	private void RandomizeSfx (params AudioClip[] clips)
	{
		// Integer Range excludes the maximum, so the index is valid for a non-empty array; an
		// empty array gives index 0 and the lookup throws.
		int randomIndex = Random.Range (0, clips.Length);			
		float randomPitch = Random.Range (0.7f, 1.2f);
		GetComponent<AudioSource> ().pitch = randomPitch;
		GetComponent<AudioSource> ().clip = clips [randomIndex];
		GetComponent<AudioSource> ().Play ();
	}
}
