/*
 * Melee weapon that attacks while held. A joystick event, or the Fire1 button when that joystick
 * is absent, triggers Attack. Attack linecasts from the weapon to its AttackPoint, knocks back and
 * damages what it hits, and plays a random swing animation and sound. Player sets the held state
 * through inArmOf.
 */
using UnityEngine;

public class Spatula : MonoBehaviour
{
	public LayerMask whatToHit;
	public AudioClip attackSound;
	public Transform BulletHolesPrefab;

	Transform attackPoint;
	Transform mountPoint;

	public float fireRate = 3;
	public int Damage = 10;

	/// <summary>
	/// Earliest time of the next attack; with fireRate 3, attacks are spaced 1/3 s apart.
	/// </summary>
	float timeToAttack;
	bool inArm;
	Player player;
	AudioSource audioSource;
	GameObject cnJoystick;
	CNJoystick joystick;
	Animator anim;
	void Awake ()
	{
		cnJoystick = GameObject.Find ("CNJoystickLeft");
		if (cnJoystick != null) {
			joystick = cnJoystick.GetComponent<CNJoystick> ();
			joystick.ControllerMovedEvent +=
                new System.Action<Vector3, CNAbstractController> (
                    (v, obj) =>
					{
						// Moving the joystick attacks, with the same held and cooldown checks as
						// the Fire1 path.
						if (inArm && Time.time > timeToAttack)
						{
							Attack();
						}
					});
		}

		mountPoint = transform;
		audioSource = GetComponent<AudioSource> ();
		attackPoint = transform.FindChild ("AttackPoint");
		anim = transform.FindChild ("Sprite").GetComponent<Animator> ();
	}

	void FixedUpdate ()
	{
		if (inArm && cnJoystick == null && Input.GetButton ("Fire1") && Time.time > timeToAttack) {
			Attack ();
		}
	}

	Rigidbody2D parentRb;

	void Update ()
	{
		if (parentRb) {
			if (Mathf.Abs (parentRb.velocity.x) > 0.2f) {
				anim.SetBool ("InMotion", true);
			} else {
				anim.SetBool ("InMotion", false);
			}
		} else {
			anim.SetBool ("InMotion", false);
		}
	}

	public void inArmOf (bool inarm, GameObject parent)
	{
		inArm = inarm;
		// The first call with a holder stores its body for the motion animation; a call while one
		// is stored clears it, so pickup and drop alternate.
		if (!parentRb && parent) {
			parentRb = parent.GetComponent<Rigidbody2D> ();
		} else {
			parentRb = null;
		}
	}

	void Attack ()
	{
		timeToAttack = Time.time + 1 / fireRate;
		Debug.DrawLine (mountPoint.position, attackPoint.position, Color.green);
		RaycastHit2D hit = Physics2D.Linecast (mountPoint.position, attackPoint.position, whatToHit);
		AttackEffect ();
		if (hit.rigidbody != null) {
			
			Debug.DrawLine (mountPoint.position, hit.point, Color.red);
			Vector2 direction = (attackPoint.position - mountPoint.position).normalized;

			// Impulse of 6 along the weapon-to-AttackPoint direction.
			hit.rigidbody.AddForce (direction * 6, ForceMode2D.Impulse);
			HitEffect (hit);
			Enemy enemy = hit.transform.GetComponent<Enemy> ();
			if (enemy) {
				enemy.DamageEnemy (Damage);
			}
		}
	}

	void AttackEffect ()
	{
		// Integer Random.Range excludes its maximum, so each trigger is picked half the time.
		if (Random.Range (0, 2) == 1) {
			anim.SetTrigger ("Attack1");
		} else {
			anim.SetTrigger ("Attack2");
		}
		if (attackSound && audioSource) {
			audioSource.clip = attackSound;
			audioSource.pitch = UnityEngine.Random.Range (0.8f, 1.4f);
			audioSource.Play ();
		}
	}

	void HitEffect (RaycastHit2D hit)
	{
		Transform bulletHole = Instantiate (BulletHolesPrefab, hit.point, mountPoint.rotation) as Transform;
		// Parenting the mark to the hit object keeps it on that object until it is removed after
		// 10 s.
		bulletHole.parent = hit.transform;
		Destroy (bulletHole.gameObject, 10);
	}
}
