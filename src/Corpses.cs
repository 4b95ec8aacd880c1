/*
 * Removes the object after 5 seconds. Objects not tagged "Corpses" also get a random impulse of up
 * to 2.5 on each axis at start and shrink linearly until removed.
 */
using UnityEngine;

public class Corpses : MonoBehaviour
{
	void Start ()
	{
		startTime = Time.time;
		Destroy (gameObject, particleLifeTime);

		if (gameObject.tag != "Corpses") {

			Vector3 randomForce = new Vector3 (Random.Range (-1f * particleForceRange, 1f * particleForceRange), Random.Range (-1f * particleForceRange, 1f * particleForceRange), 0f);
			if (GetComponent<Rigidbody2D> ()) {
				GetComponent<Rigidbody2D> ().AddForce (randomForce, ForceMode2D.Impulse);
			}
		}
	}

	void Update ()
	{
		if (gameObject.tag != "Corpses") {		
			ScaleDown ();
		}
	}

	void ScaleDown ()
	{
		// Scale falls by 1 over the 5 s lifetime; 2.5 s in gives 1 - 0.5 = 0.5.
		float s = startScale - (Time.time - startTime) / particleLifeTime;
		Vector2 scaleCopy = Vector2.one;
		if (s <= 0) {
			Destroy (gameObject); // just in case
		} else {
			scaleCopy.x = s;
			scaleCopy.y = s;
			transform.localScale = scaleCopy;
		}
	}

	float startTime;
	float particleLifeTime = 5f;
	float startScale = 1f;
	float particleForceRange = 2.5f;
}
