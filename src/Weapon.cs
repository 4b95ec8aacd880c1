using UnityEngine;

/// <summary>
/// The gun: while held, Fire1 (or the left joystick) shoots along the barrel to the AttackPoint.
/// </summary>
public class Weapon : MonoBehaviour
{
	public float fireRate = 5;
	public int Damage = 20;
	public LayerMask whatToHit;
	public AudioClip shotSound;
	public Transform hitPrefab;

	Transform firePoint;
	float timeToFire;
	bool inArm;
	AudioSource audioSource;
	GameObject cnJoystick;

	void Awake ()
	{
		cnJoystick = GameObject.Find ("CNJoystickLeft");
		if (cnJoystick != null) {
			// As with the spatula, moving the stick fires and the Fire1 path is off.
			cnJoystick.GetComponent<CNJoystick> ().ControllerMovedEvent += (v, obj) => {
				if (inArm && Time.time > timeToFire) {
					Shoot ();
				}
			};
		}
		firePoint = transform.FindChild ("AttackPoint");
		audioSource = GetComponent<AudioSource> ();
	}

	void FixedUpdate ()
	{
		if (inArm && cnJoystick == null && Input.GetButton ("Fire1") && Time.time > timeToFire) {
			Shoot ();
		}
	}

	public void inArmOf (bool inarm, GameObject holder)
	{
		inArm = inarm;
	}

	void Shoot ()
	{
		timeToFire = Time.time + 1 / fireRate;
		if (shotSound && audioSource) {
			audioSource.clip = shotSound;
			audioSource.Play ();
		}
		RaycastHit2D hit = Physics2D.Linecast (transform.position, firePoint.position, whatToHit);
		if (!hit) {
			return;
		}
		Transform hitEffect = Instantiate (hitPrefab, hit.point, Quaternion.identity) as Transform;
		hitEffect.GetComponent<BulletHit> ().PlayEffectByTag (hit.transform.tag);

		Destructable destructable = hit.transform.GetComponent<Destructable> ();
		if (destructable) {
			destructable.Damage (Damage);
		}
		Enemy enemy = hit.transform.GetComponent<Enemy> ();
		if (enemy) {
			enemy.DamageEnemy (Damage);
		}
	}
}
