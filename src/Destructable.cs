/*
 * Gives an object health that damage reduces. At zero or below it plays a tag-based break effect,
 * adds one to the brokenBottles stat and destroys the object.
 */
using UnityEngine;

public class Destructable : MonoBehaviour
{
	public int Health = 10;
	bool Destroyed;

	public void Damage (int damage)
	{
		Health -= damage;

		if (Health <= 0) {
			// Destroy takes effect later in the frame, so this flag keeps further hits from
			// counting the break twice.
			if (Destroyed == false) {
				Destroyed = true;
				DamageEffectByTag (transform.tag);
				GameStats.instance.Increment ("brokenBottles", 1);
				Destroy (gameObject);
			}
		}
	}

	public void DamageEffectByTag (string tag)
	{
		switch (tag) {
		case "Wood":
			Instantiate (Resources.Load ("DamageWood"), transform.position, transform.rotation);
			break;
		case "Glass":
			Instantiate (Resources.Load ("DamageGlass"), transform.position, transform.rotation);
			break;
		case "Metal":
			break;
		default:
			break;
		}
	}
}
