/*
 * Throwable spear. While held, Fire1 launches it forward and up, and in flight it turns to face
 * its velocity. On its first hit it sticks to the hit object, damages enemies and removes itself
 * after five seconds.
 */
using UnityEngine;

public class Spear : MonoBehaviour
{
	public AudioClip throwSound;
	[HideInInspector]
	public bool
		inArm = false;
	
	Rigidbody2D rb;
	
	bool flying = false;
	
	void Awake ()
	{
		rb = GetComponent<Rigidbody2D> ();
	}
	
	void Update ()
	{
		// A one-frame press is read in Update: a frame can pass without a fixed step.
		if (inArm) {
			if (Input.GetButtonDown ("Fire1")) {
				Throw ();
			}
		}
	}

	void FixedUpdate ()
	{
		if (flying) {
			// Scaling by localScale.x flips the vector for a mirrored spear before its angle is
			// taken.
			Vector2 velocity = rb.velocity * transform.localScale.x;
			
			float angle = Mathf.Atan2 (velocity.y, velocity.x) * Mathf.Rad2Deg;
			transform.rotation = Quaternion.AngleAxis (angle, Vector3.forward);
		}
	}
	
	void Throw ()
	{
		inArm = false;
		
		rb.isKinematic = false;
		
		// The facing is read before detaching because it comes from the current parent; the
		// resulting impulse is (±2, 1).
		Vector2 force = transform.parent.GetComponent<ArmRotation> ().armRight ? Vector2.right : Vector2.left; 
		transform.parent = null;
		rb.AddForce (new Vector2 (force.x, .5f) * 2f, ForceMode2D.Impulse); 
		flying = true;
		transform.GetComponent<Collider2D> ().isTrigger = false;
		
		GetComponent<AudioSource> ().clip = throwSound;
		GetComponent<AudioSource> ().pitch = Random.Range (.8f, 1.1f);
		GetComponent<AudioSource> ().Play ();
	}
	
	void OnCollisionEnter2D (Collision2D coll)
	{
		if (flying) {
			flying = false;
			// The spear sticks at the first contact and becomes a kinematic trigger child of what
			// it hit; with flying off, later collisions are ignored.
			transform.position = coll.contacts [0].point;
			transform.GetComponent<Collider2D> ().isTrigger = true;
			rb.isKinematic = true;
			transform.SetParent (coll.transform);
			Destroy (this.gameObject, 5);
			if (coll.transform.tag == "Enemy") {
				coll.transform.GetComponent<Enemy> ().DamageEnemy (100);
			}
		}
	}
}
