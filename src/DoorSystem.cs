/*
 * Opens a door when a Player, Ally or Enemy enters its trigger, and Update closes it 3 s after
 * opening. Front doors only change scale. Other doors also switch the blocking collider and fade
 * the sprite. left picks the sign of the x scale.
 */
using UnityEngine;
using System.Collections;

public class DoorSystem : MonoBehaviour
{
	public AudioClip[] openSound;
	public AudioClip[] closeSound;
	public bool left = true;
	public bool front = true;
	private Transform doorTransform;
	private Transform doorCollider;
	private bool open;
	private float closeCooldown;

	private void Awake ()
	{
		doorTransform = transform.FindChild ("door");
		doorCollider = transform.FindChild ("doorCollider");
	}

	private void Update ()
	{
		// Front doors use their own close, which reverses OpenFront's scale.
		if (open && Time.time > closeCooldown) {
			if (front) {
				CloseFront ();
			} else {
				Close ();
			}
		}
	}

	public void Open ()
	{
		if (doorCollider) {
			doorCollider.gameObject.SetActive (false);
		}
		// A side door opens to full width and closes to 0.15; OpenFront and CloseFront use the
		// reverse.
		Vector3 open = left ? new Vector3 (1f, 1f, 1f) : new Vector3 (-1f, 1f, 1f);
		StartCoroutine (Animations.instance.LerpScale (open, 0.3f, doorTransform));
		StartCoroutine (Animations.instance.FadeSpriteToWhite (100f, 0.5f, doorTransform));
		RandomizeSfx (openSound);
		this.open = true;
		closeCooldown = Time.time + 3f;
	}

	public void Close ()
	{
		if (doorCollider) {
			doorCollider.gameObject.SetActive (true);
		}
		Vector3 close = left ? new Vector3 (0.15f, 1f, 1f) : new Vector3 (-0.15f, 1f, 1f);
		StartCoroutine (Animations.instance.LerpScale (close, 0.3f, doorTransform));
		StartCoroutine (Animations.instance.FadeSpriteToBlack (100f, 0.5f, doorTransform));
		RandomizeSfx (closeSound);
		this.open = false;
	}

	private void OpenFront ()
	{
		Vector3 open = left ? new Vector3 (0.15f, 1f, 1f) : new Vector3 (-0.15f, 1f, 1f);
		StartCoroutine (Animations.instance.LerpScale (open, 0.3f, doorTransform));
		RandomizeSfx (openSound);
		this.open = true;
		closeCooldown = Time.time + 3f;
	}

	private void CloseFront ()
	{
		Vector3 close = left ? new Vector3 (1f, 1f, 1f) : new Vector3 (-1f, 1f, 1f);
		StartCoroutine (Animations.instance.LerpScale (close, 0.3f, doorTransform));
		RandomizeSfx (closeSound);
		this.open = false;
	}

	void OnTriggerEnter2D (Collider2D item)
	{
		// Entries are ignored while the door is open, so they do not extend the 3 s close timer.
		if (!open) {
			if (item.transform.tag == "Player" || item.transform.tag == "Ally" || item.transform.tag == "Enemy") {
				if (front) {
					OpenFront ();
				} else {
					Open ();
				}

			}
		}
	}

	private IEnumerator OpenClose ()
	{
		Open ();
		yield return new WaitForSeconds (1f);
		Close ();
	}

	// Play a random clip from an array on AudioSource
	private void RandomizeSfx (params AudioClip[] clips)
	{
		// Integer Range excludes the maximum, so the index is valid for any non-empty clip array.
		int randomIndex = Random.Range (0, clips.Length);			
		float randomPitch = Random.Range (0.7f, 1.2f);
		GetComponent<AudioSource> ().pitch = randomPitch;
		GetComponent<AudioSource> ().clip = clips [randomIndex];
		GetComponent<AudioSource> ().Play ();
	}
}
