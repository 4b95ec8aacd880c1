/*
 * Runs the player's side of play: taking damage and dying, collecting ingredients, clocks and
 * weapons on collision, and showing building interiors while inside a building trigger. Collisions
 * send items to the Pocket component, to CollectClock or to TakeWeapon, and DamagePlayer undoes
 * the collected state on death through DropItems and DropWeapons. The windows layer is switched on
 * and off in the main camera's culling mask as the player enters and leaves buildings. A coroutine
 * started in Start reports distance travelled every five seconds, so GameMaster and GameStats are
 * needed from Start on.
 */
using UnityEngine;
using System.Collections;

public class Player : MonoBehaviour
{ 
	private Pocket pocket;
	private Transform arm;
	private LayerMask buildingLayer;
	private LayerMask windowsLayer;
	private LayerMask noCollisionLayer;
	private GameObject walls;
	/// <summary>
	/// Time before which another clock can't be collected; it is set 0.2 s ahead on each pickup, so
	/// clock contacts within 0.2 s of a pickup are ignored.
	/// </summary>
	private float collectClockCooldown;

	private CameraEffects cameraEffects;

	[System.Serializable]
	public class PlayerStats
	{
		public bool Killed = false;
		public bool Armed = false;
		public string WeaponName;
		public int Health = 100;
	}
	public PlayerStats playerStats = new PlayerStats ();


	/// <summary>
	/// Position at the previous distance sample; it is seeded in Start.
	/// </summary>
	Vector2 lastPosition = Vector2.zero;

	void Awake ()
	{
		pocket = GetComponent<Pocket> ();
		arm = transform.FindChild ("Arm");
		// NameToLayer returns a layer index, not a bit mask; ShowLayer and HideLayer shift it into
		// a mask bit.
		buildingLayer = LayerMask.NameToLayer ("Building");
		windowsLayer = LayerMask.NameToLayer ("Windows");
		noCollisionLayer = LayerMask.NameToLayer ("NoCollision");
		ShowLayer (windowsLayer);
	}

	void Start ()
	{
		cameraEffects = GameMaster.instance.GetComponent<CameraEffects> ();
		if (cameraEffects == null) {
			Debug.LogError ("GameMaster need CameraEffects Component");
		}
		lastPosition = transform.position;
		StartCoroutine (DistanceTraveled ()); 
	}

	public void DamagePlayer (int damage)
	{
		playerStats.Health -= damage;
		StartCoroutine (cameraEffects.Shake (.1f, .1f));
		StartCoroutine (cameraEffects.VignetteIntensity (.4f, 1f));
		// The Killed flag lets the death steps run once, even when later hits, such as the fall
		// check every frame, keep lowering Health.
		if (playerStats.Health <= 0 && !playerStats.Killed) {
			Debug.Log ("player killed!");
			playerStats.Killed = true;

			// Freeing rotation lets the body tumble, and removing the control component stops
			// further input.
			GetComponent<Rigidbody2D> ().fixedAngle = false;
            Destroy(GetComponent<Platformer2DUserControl>());
			GetComponent<PlatformerCharacter2D> ().StopMoving ();

			GameMaster.instance.KillPlayer (this);

			if (pocket)
				pocket.DropItems ();
			
			DropWeapons ();
		}
	}



	void ShowLayer (LayerMask layer)
	{ 
		// Sets the layer's bit: for layer 9 this adds bit 512. HideLayer clears the same bit.
		Camera.main.cullingMask |= 1 << layer;

	}

	void HideLayer (LayerMask layer)
	{ 
		Camera.main.cullingMask &= ~(1 << layer);
	}



	void BuildingCover (Transform itemTransform, bool reverse = false)
	{ // show or hide cover of the building
		Transform buildingCover = itemTransform.FindChild ("BuildingCover");
		if (buildingCover) {
			if (reverse)
				StartCoroutine (Animations.instance.FadeSpriteToWhite (1, 0.3f, buildingCover));
			else
				StartCoroutine (Animations.instance.FadeSpriteToWhite (0, 0.3f, buildingCover));
			
			var coverPosition = buildingCover.localPosition;
			// On entry the cover is pushed to z 2 while it fades; on exit it returns to z -3.
			coverPosition.z = reverse ? -3 : 2;
			buildingCover.localPosition = coverPosition;
		}
	}


	void OnTriggerEnter2D (Collider2D item)
	{
		if (item.gameObject.layer == buildingLayer) {			
			BuildingCover (item.transform);
			// Windows stay hidden only while inside; OnTriggerExit2D shows them again.
			HideLayer (windowsLayer);

		}
	}

	void OnTriggerExit2D (Collider2D item)
	{
		
		if (item.gameObject.layer == buildingLayer) {
			BuildingCover (item.transform, true);
			ShowLayer (windowsLayer);
		}
	}

	void OnCollisionEnter2D (Collision2D item)
	{
		var itemTransform = item.transform;
		// Ingredients go to the pocket, which ignores them once it holds its maximum.
		if (!playerStats.Killed && pocket && itemTransform.tag == "Ingredient") {
			pocket.AddItem (itemTransform);
		}
		if (!playerStats.Killed && itemTransform.tag == "Clock" && Time.time > collectClockCooldown) {
			collectClockCooldown = Time.time + 0.2f;
			CollectClock (itemTransform);
		}

		if (!playerStats.Killed && arm && (itemTransform.tag == "Weapon")) {
			// Picking up a differently named weapon first drops the held one; only the arm's
			// children tagged Weapon are dropped.
			if (itemTransform.name != playerStats.WeaponName) {
				DropWeapons ();
			}
			TakeWeapon (itemTransform);
			// The held weapon becomes a kinematic trigger so it follows the arm without colliding;
			// DropWeapon reverses both settings.
			item.collider.isTrigger = true;
			item.rigidbody.isKinematic = true;
		}
	}

	void CollectClock (Transform itemTransform)
	{
		// Moving the clock to the no-collision layer keeps it from hitting anything during its 0.5
		// s shrink and fade before it is destroyed.
		itemTransform.gameObject.layer = noCollisionLayer;

		StartCoroutine (Animations.instance.LerpScale (Vector3.zero, .2f, itemTransform));
		StartCoroutine (Animations.instance.FadeSpriteToBlack (1f, .5f, itemTransform));
		Destroy (itemTransform.gameObject, .5f);

		GameMaster.instance.TimeBonus ();
		GameStats.instance.Increment ("collectedClocks");
		Instantiate (Resources.Load ("SnapMessage"), itemTransform.position + new Vector3 (0, 1, -5), Quaternion.identity);
	}

	void TakeWeapon (Transform itemTransform)
	{
		var weapon = itemTransform.GetComponent<Weapon> ();
		var spatula = itemTransform.GetComponent<Spatula> ();
		var spear = itemTransform.GetComponent<Spear> ();
		if (spear)
			spear.inArm = true;
		playerStats.Armed = true;
		playerStats.WeaponName = itemTransform.name;
		if (weapon)
			weapon.inArmOf (true, gameObject);
		if (spatula)
			spatula.inArmOf (true, gameObject);
		// Parenting to the arm makes the weapon follow the arm's rotation; weapon and spear share
		// one grip offset, and the spatula uses another, tilted 330 degrees.
		itemTransform.parent = arm;
		if (weapon || spear) {
			itemTransform.localPosition = new Vector2 (0.27f, .1f);
			itemTransform.localRotation = Quaternion.identity;
		}
		if (spatula) {
			itemTransform.localPosition = new Vector2 (0.3f, .1f);
			itemTransform.localRotation = Quaternion.Euler (0, 0, 330);
		}
		itemTransform.localScale = new Vector3 (1, 1, 1);
	}

	void DropWeapons ()
	{
		if (!playerStats.Armed || !arm)
			return;
		
		// GetComponentsInChildren includes the arm itself, hence the name check; the array is
		// taken before DropWeapon detaches any children.
		Transform[] children = arm.GetComponentsInChildren<Transform> ();
		
		foreach (Transform weapon in children) {
			if (weapon.name == "Arm" || weapon.tag != "Weapon")
				continue;
			Debug.Log (weapon);
			DropWeapon (weapon);
		}
	}

	void DropWeapon (Transform weapon, bool withCooldown = false)
	{
		playerStats.Armed = false;
		var weap = weapon.GetComponent<Weapon> ();
		var spatula = weapon.GetComponent<Spatula> ();
		var spear = weapon.GetComponent<Spear> ();
		if (spear)
			spear.inArm = false;
		if (weap)
			weap.inArmOf (false, gameObject);
		if (spatula)
			spatula.inArmOf (false, gameObject);
		weapon.GetComponent<Collider2D> ().isTrigger = false;
		weapon.GetComponent<Rigidbody2D> ().isKinematic = false;
		// Impulse of 1.5 toward the side the arm faces, as given by ArmRotation.armRight.
		Vector3 force = arm.GetComponent<ArmRotation> ().armRight ? Vector3.right : Vector3.left;
		weapon.GetComponent<Rigidbody2D> ().AddForce (force * 1.5f, ForceMode2D.Impulse);
		weapon.parent = null;
		weapon.localScale = new Vector3 (1, 1, 1);
	}

	IEnumerator DistanceTraveled ()
	{
		// Adds the straight-line distance since the last sample, truncated to an int: moving 7.8
		// units in five seconds adds 7.
		GameStats.instance.Increment ("distanceTravelled", (int)Vector2.Distance (transform.position, lastPosition));
		lastPosition = transform.position;
		yield return new WaitForSeconds (5);
		// Starts itself again, so sampling repeats every five seconds while the coroutine can run.
		StartCoroutine (DistanceTraveled ());
	}

	void Update ()
	{ 
		// falling handler
		if (transform.position.y <= -15.0f) {
			// 9999 is far above the 100 starting health, so falling below y -15 kills in one call.
			DamagePlayer (9999);
		}
	}
}
