/*
 * Plays a rolling sound whose repeat rate follows the cart's horizontal speed, and passes
 * Ingredient-tagged objects it collides with to its Pocket.
 */
using UnityEngine;
using System;

public class Cart : MonoBehaviour
{
	private Pocket pocket;
	private Pocket characterPocket;
	private float nextTimeToDrop;
	private Rigidbody2D cartRigidbody2D;
	private float timeToPlaySound;

	public AudioClip cartSound;
	private AudioSource audioSource;

	void Awake ()
	{
		pocket = GetComponent<Pocket> ();
		cartRigidbody2D = GetComponent<Rigidbody2D> ();
		audioSource = GetComponent<AudioSource> ();
	}

	void Update ()
	{
		float speed = Mathf.Abs (cartRigidbody2D.velocity.x) * 1.2f; //increase to make sound a little faster
		if (speed > 0.3f) {
			if (Time.time > timeToPlaySound) {
				// A speed of 2 plays the next sound 0.5 s later; below 0.3 the cart is silent.
				timeToPlaySound = Time.time + (1 / speed);
				audioSource.clip = cartSound;
				audioSource.pitch = UnityEngine.Random.Range (0.8f, 1.2f);
				audioSource.Play();
			}
		}
	}

	void OnCollisionEnter2D (Collision2D coll)
	{
		if (pocket) {
			if (coll.transform.tag == "Ingredient") {
				pocket.AddItem (coll.transform);
			}
		}

		if (coll.transform.tag == "Glass") {
			
		}
	}
}
