/*
 * Holds an enemy's health and handles its death, its attack reactions (a laugh and a single weapon
 * throw) and its item pickups. Update reacts when EnemyAI reports an attack; DamageEnemy stops the
 * AI, reports the kill to GameMaster and empties the pocket.
 */
using UnityEngine;
using System.Collections;
using Pathfinding;

[RequireComponent (typeof(EnemyAI))]
public class Enemy : MonoBehaviour
{
	public AudioClip[] laughSounds;
	public bool smallCharacter;

	public EnemyStats enemyStats = new EnemyStats ();

	private Transform weaponSlot;
	private Pocket pocket;
	private Rigidbody2D childRb;
	private bool throws;
	private EnemyAI enemyAI;
	private AllyAI allyAI;
	private bool laughing;

	void Awake ()
	{
		enemyAI = GetComponent<EnemyAI> ();
		allyAI = GetComponent<AllyAI> ();

		weaponSlot = transform.FindChild ("WeaponSlot");
		pocket = GetComponent<Pocket> ();
	}

	void Update ()
	{
		if (enemyAI && enemyAI.attack) {
			OnAttack ();
		}
	}

	public void DamageEnemy (int damage)
	{
		enemyStats.Health -= damage;

		// Killed keeps the death handling to one run, even if damage keeps arriving.
		if (enemyStats.Health <= 0 && !enemyStats.Killed) {

			Debug.Log ("enemy killed!");
			enemyStats.Killed = true;
			// Unfreezing rotation lets the body topple.
			GetComponent<Rigidbody2D> ().fixedAngle = false;
			if (enemyAI) {
				GetComponent<EnemyAI> ().stopMoving = true;
			}
			if (allyAI) {
				GetComponent<AllyAI> ().stopMoving = true;
			}

			GameMaster.instance.KillEnemy (this);	

			if (pocket) {
				pocket.DropItems (0f);
			}

		}
	}

	IEnumerator Laughing ()
	{
		laughing = true;
		GetComponent<AudioSource> ().clip = laughSounds [Random.Range (0, laughSounds.Length)];
		GetComponent<AudioSource> ().pitch = Random.Range (0.9f, 1.2f);
		GetComponent<AudioSource> ().Play ();
		// A laugh can start again only after 15 s.
		yield return new WaitForSeconds (15f);
		laughing = false;
	}

	void OnAttack ()
	{
		if (!laughing && laughSounds.Length > 0) {
			StartCoroutine (Laughing ());	
		}
		// The weapon is thrown only once per enemy and pushed the way the enemy faces.
		if (weaponSlot && !throws) {
			throws = true;	
			childRb = weaponSlot.GetComponentInChildren<Rigidbody2D> ();
			if (childRb) {
				childRb.isKinematic = false;
				// Impulse of 10 along the sign of the x scale, the way the enemy faces.
				childRb.AddForce (new Vector2 (10 * Mathf.Sign (transform.localScale.x), 0), ForceMode2D.Impulse);
			}
		}
	}

	void OnCollisionEnter2D (Collision2D item)
	{
		if (!enemyStats.Killed) {
			if (pocket) {
				// While alive, every collided transform is passed to the pocket.
				pocket.AddItem (item.transform);
			}
		}
	}

	// declared inside class
	[System.Serializable]
	public class EnemyStats
	{
		public int Health = 100;
		public bool Killed = false;
	}

}
