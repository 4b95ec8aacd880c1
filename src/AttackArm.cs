/*
 * Drives a character's arm attack. Player input (the Fire1 button, or any movement of the
 * on-screen joystick when one exists) or an attacking enemy or ally AI leads to Attack, which
 * casts a line from the arm to its attack point. A rigidbody hit by that line is pushed, gets a
 * hole effect and damages any Player or Enemy on it, and a hit player may drop pocket items.
 * timeToAttack is the cooldown shared by all paths.
 */
using UnityEngine;
using System;
using System.Collections;

public class AttackArm : MonoBehaviour
{
	/// <summary>
	/// Attacks per second: the cooldown is 1 / fireRate, so 3 gives about 0.33 s between attacks.
	/// </summary>
	public float fireRate = 3;
	public int Damage = 10;
	public LayerMask whatToHit;

	public AudioClip attackSound;

	public Transform BulletHolesPrefab;

	Transform attackPoint;
	Transform armPoint;
	/// <summary>
	/// Time.time after which the next attack may start; it begins at zero, so the first attack is
	/// allowed at once.
	/// </summary>
	float timeToAttack = 0f;

	private bool aiAttack;
	private Enemy enemy;
	private EnemyAI enemyAI;
	private AllyAI allyAI;
	private Player player;
	private Transform armSprite;
	private AudioSource audioSource;

	private GameObject cnJoystick;
	private CNJoystick joystick;

	void Awake ()
	{
		cnJoystick = GameObject.Find ("CNJoystickLeft");
		if (cnJoystick != null) {
			joystick = cnJoystick.GetComponent<CNJoystick>();
			// While subscribed, every joystick move event counts as an attack request for a
			// player; OnDestroy removes the handler again.
			joystick.ControllerMovedEvent += ControllerMoved;
		}

		armPoint = transform;
		audioSource = GetComponent<AudioSource> ();
		attackPoint = transform.FindChild ("AttackPoint");
		armSprite = transform.FindChild ("ArmSprite");

		// All character components are read from the parent, so this script must sit on a child of
		// the character.
		enemy = transform.parent.GetComponent<Enemy> ();
		player = transform.parent.GetComponent<Player> ();
		if (!enemy && !player) {
			Debug.LogError ("Attack Arm Script require Enemy or Player Script");
		}
		enemyAI = transform.parent.GetComponent<EnemyAI> ();
		allyAI = transform.parent.GetComponent<AllyAI> ();
	}

	void OnDestroy ()
	{
		if (joystick != null) {
			joystick.ControllerMovedEvent -= ControllerMoved;
		}
	}

	void ControllerMoved (Vector3 v, CNAbstractController obj)
	{
		if (player && Time.time > timeToAttack) {
			Attack ();
		}
	}

	void FixedUpdate ()
	{
		// The Fire1 button is only read when no joystick object was found in Awake.
		if (player && cnJoystick == null && Input.GetButton ("Fire1") && Time.time > timeToAttack) {
			Attack ();
		}
		// && binds tighter than ||, so this reads as an enemy whose EnemyAI is attacking, or an
		// enemy whose AllyAI is attacking. Such an enemy only strikes when a whatToHit collider
		// overlaps the attack point.
		if (enemy && enemyAI && enemyAI.attack || enemy && allyAI && allyAI.attack) {
			if (Physics2D.OverlapPoint (attackPoint.position, whatToHit) != null && Time.time > timeToAttack) {
				StartCoroutine (WaitAndAttack ()); // attackSomething
			}
		}
	}

	IEnumerator WaitAndAttack ()
	{
		// The cooldown is set before the random delay so later FixedUpdate calls do not start more
		// coroutines while this one waits; Attack then sets it again.
		timeToAttack = Time.time + 1 / fireRate;

		yield return new WaitForSeconds (UnityEngine.Random.Range (0.2f, 0.5f));

		Attack ();
	}

	void Attack ()
	{
		// A player armed with a weapon whose name contains "Spatula" gets a fixed 1 s cooldown and
		// the melee swing only, with no linecast or damage on this branch.
		if (player && player.playerStats.Armed) {
			if (player.playerStats.WeaponName.Contains ("Spatula")) {
				timeToAttack = Time.time + 1f;
				StartCoroutine (MeleeAnimation ());
			} else {
				return;
				//player is armed with gun or with rizzer, do nothing
			}
		} else {
			timeToAttack = Time.time + 1 / fireRate;

			Debug.DrawLine (armPoint.position, attackPoint.position, Color.green);
			// Only colliders on whatToHit between the arm and the attack point count; the first
			// one found is the hit.
			RaycastHit2D hit = Physics2D.Linecast (armPoint.position, attackPoint.position, whatToHit);

			AttackEffect ();
			if (hit.rigidbody != null) {
				Debug.DrawLine (armPoint.position, hit.point, Color.red);
				Vector2 dir = (attackPoint.position - armPoint.position).normalized;

				// The push is an impulse of 4 along the unit arm direction, so it is the same
				// whatever the distance to the hit.
				hit.rigidbody.AddForce (dir * 4, ForceMode2D.Impulse);

				HitEffect (hit);

				Player hitPlayer = hit.transform.GetComponent<Player> ();
				Enemy hitEnemy = hit.transform.GetComponent<Enemy> ();
				if (hitPlayer) {
					hitPlayer.DamagePlayer (Damage);	
				}
				if (hitEnemy) {
					hitEnemy.DamageEnemy (Damage);	
				}

				if (hitPlayer) {
					// Integer Range excludes the maximum and returns 0 or 1, so a hit player drops
					// items on about half of the hits.
					int rand = UnityEngine.Random.Range (0, 2);
					if (rand == 0) {
						Pocket pocket = hit.transform.GetComponent<Pocket> ();
						float dropCooldown = 0.7f;
						pocket.DropItems (dropCooldown);
					}
				}
			}
		}
	}

	void AttackEffect ()
	{

		if (attackSound && audioSource) {
			audioSource.clip = attackSound;
			audioSource.pitch = UnityEngine.Random.Range (0.8f, 1.1f);
			audioSource.Play ();
		}

		StartCoroutine (AttackAnimation ());
	}

	IEnumerator AttackAnimation ()
	{
		// The swing goes to +70 degrees in 0.1 s, to -70 in 0.2 s, then back to 0 in 0.1 s; each
		// step waits for the one before, about 0.4 s in all.
		yield return StartCoroutine (Animations.instance.LerpRotate (Quaternion.Euler (0f, 0f, 70), 0.1f, armSprite));
		yield return StartCoroutine (Animations.instance.LerpRotate (Quaternion.Euler (0f, 0f, -70), 0.2f, armSprite));
		yield return StartCoroutine (Animations.instance.LerpRotate (Quaternion.Euler (0f, 0f, 0), 0.1f, armSprite));
	}

	IEnumerator MeleeAnimation ()
	{
		yield return StartCoroutine (Animations.instance.LerpRotate (Quaternion.Euler (0f, 0f, -70f), 0.15f, armSprite));
		yield return StartCoroutine (Animations.instance.LerpRotate (Quaternion.Euler (0f, 0f, 0), 0.2f, armSprite));
	}

	IEnumerator PistolAnimation ()
	{
		yield return StartCoroutine (Animations.instance.LerpRotate (Quaternion.Euler (0f, 0f, 15), 0.08f, armSprite));
		yield return StartCoroutine (Animations.instance.LerpRotate (Quaternion.Euler (0f, 0f, 0), 0.2f, armSprite));
	}

	void HitEffect (RaycastHit2D hit)
	{
		// The hole is parented to the hit object so it moves with it, and it is removed after 10
		// s.
		Transform bulletHole = Instantiate (BulletHolesPrefab, hit.point, armPoint.rotation) as Transform;
		bulletHole.parent = hit.transform;
		Destroy (bulletHole.gameObject, 10f);
	}
}
