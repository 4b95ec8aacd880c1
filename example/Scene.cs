// The host's part: the scene that Unity would load, laid out in code. Names, paths, tags, layers,
// components and field values are the ones the scripts look up; art is a blank placeholder.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Builds the game world in code for Start: the layer table, collision rules, prefabs and
/// resources, managers, GUI, map and props, wired together with the names and tags the scripts
/// search for.
/// </summary>
public static class Scene
{
	/// <summary>
	/// Layer masks, one bit per layer number: Ground is layer 8, so its mask is 1 &lt;&lt; 8 = 256,
	/// and Enemy | Default is 1024 | 1 = 1025.
	/// </summary>
	static int Ground, Player, Enemy, Ally, Default;
	/// <summary>
	/// Set in Build before any Character call, so every arm gets the same bullet-hole prefab as the
	/// spatula.
	/// </summary>
	static Transform bulletHolePrefab;

	/// <summary>Starts a new game in the stand-in: fresh engine state, then the scene.</summary>
	public static void Start (string prefsFile, int seed, bool touch = false)
	{
		// Reset comes first: it destroys the last game's objects and reopens prefs and Random
		// before the layer table and the scene are redone.
		Host.Reset (prefsFile, seed);
		string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"Ground", "Player", "Enemy", "Ally", "Pocket", "NoCollision", "Building", "Windows", "Debris" };
		// Cleared to 32 blank names before copying, so names left from an earlier table cannot
		// linger past index 16.
		Array.Clear (Host.Layers, 0, 32);
		// The array index is the layer number: Ground 8, Player 9, Enemy 10, Ally 11, Pocket 12,
		// NoCollision 13, Building 14, Windows 15, Debris 16; blank slots are unnamed.
		layers.CopyTo (Host.Layers, 0);
		Default = 1 << 0;
		Ground = 1 << 8;
		Player = 1 << 9;
		Enemy = 1 << 10;
		Ally = 1 << 11;
		// Pocket collides with no layer at all, itself included; NoCollision and Debris collide
		// only with Ground (layer 8), so debris falls to the floor through characters. This has to
		// follow the table, since NameToLayer reads it.
		for (int i = 0; i < 32; i++) {
			Physics2D.IgnoreLayerCollision (LayerMask.NameToLayer ("Pocket"), i);
			if (i != 8) {
				Physics2D.IgnoreLayerCollision (LayerMask.NameToLayer ("NoCollision"), i);
				Physics2D.IgnoreLayerCollision (LayerMask.NameToLayer ("Debris"), i);
			}
		}

		// Kept so Application.LoadLevel can rebuild the same scene with the same touch flag;
		// LoadScene then runs it and wakes the scripts only once everything exists.
		Host.SceneBuilder = () => Build (touch);
		Host.LoadScene ();
	}

	/// <summary>
	/// Parents without keeping the world position, so x and y are relative to the parent; a null
	/// parent makes a root object.
	/// </summary>
	static GameObject Obj (string name, Transform parent = null, float x = 0, float y = 0, string tag = "Untagged", int layer = 0)
	{
		var go = new GameObject (name);
		go.tag = tag;
		go.layer = layer;
		go.transform.SetParent (parent, false);
		go.transform.localPosition = new Vector3 (x, y, 0);
		return go;
	}

	/// <summary>
	/// With no text there is no Text component; an empty string gives one that scripts fill in
	/// later and that Show lists.
	/// </summary>
	static GameObject Ui (string name, Transform parent, string text = null)
	{
		var go = new GameObject (name, typeof(RectTransform));
		go.transform.SetParent (parent, false);
		if (text != null)
			go.AddComponent<Text> ().text = text;
		return go;
	}

	static BoxCollider2D Box (GameObject go, float w, float h, bool trigger = false)
	{
		var box = go.AddComponent<BoxCollider2D> ();
		box.size = new Vector2 (w, h);
		box.isTrigger = trigger;
		return box;
	}

	/// <summary>
	/// Collider, rigidbody and sprite in one call; a kinematic body is not moved by gravity or
	/// forces.
	/// </summary>
	static Rigidbody2D Body (GameObject go, float w, float h, bool kinematic = false)
	{
		Box (go, w, h);
		var rb = go.AddComponent<Rigidbody2D> ();
		rb.isKinematic = kinematic;
		go.AddComponent<SpriteRenderer> ();
		return rb;
	}

	static AudioClip Clip (string name) { return new AudioClip { name = name }; }

	static AudioClip[] Clips (string name) { return new [] { Clip (name) }; }

	/// <summary>
	/// Takes the object out of the scene; the Transform is returned because most fields that
	/// receive it are typed Transform.
	/// </summary>
	static Transform Prefab (GameObject go) { return Host.Prefab (go).transform; }

	/// <summary>
	/// Called by Host.LoadScene with Awake held back, so the order of steps here does not decide
	/// which objects a script's Awake can find.
	/// </summary>
	static void Build (bool touch)
	{
		// Prefabs and resources
		Transform[] ingredients = new [] { "Flour", "Eggs", "Sugar", "Milk", "Yeast" }.Select (n => {
			GameObject i = Obj (n, null, 0, 0, "Ingredient");
			Body (i, 0.4f, 0.4f);
			return Prefab (i);
		}).ToArray ();
		// Clocks float where they appear, to be jumped for.
		GameObject clock = Obj ("Clock", null, 0, 0, "Clock");
		Body (clock, 0.4f, 0.4f, true);

		GameObject bulletHole = Obj ("BulletHole");
		bulletHole.AddComponent<SpriteRenderer> ();
		bulletHolePrefab = Prefab (bulletHole);
		GameObject bulletHit = Obj ("BulletHit");
		bulletHit.AddComponent<AudioSource> ();
		bulletHit.AddComponent<ParticleSystem> ();
		// Weapon.Shoot instantiates this prefab where a shot lands and passes the tag of the hit
		// object to PlayEffectByTag.
		BulletHit hit = bulletHit.AddComponent<BulletHit> ();
		hit.otherSound = Clips ("hit");
		hit.woodSound = Clips ("wood");
		hit.glassSound = Clips ("glass");
		hit.metalSound = Clips ("metal");
		Transform bulletHitPrefab = Prefab (bulletHit);

		// Loaded by name through Resources.Load. Layer 16 is Debris, so these pieces touch only
		// the ground; only DieLiquid and Explosion get the Corpses tag.
		foreach (string n in new [] { "DieLiquid", "DonutCorpses", "Explosion", "LittlePaczekCorpses", "PaczekCorpses", "DamageWood", "DamageGlass" }) {
			GameObject piece = Obj (n, null, 0, 0, n == "DieLiquid" || n == "Explosion" ? "Corpses" : "Untagged", 16);
			Body (piece, 0.3f, 0.3f);
			piece.AddComponent<Corpses> ();
			Host.AddResource (n, Prefab (piece).gameObject);
		}
		GameObject snap = Obj ("SnapMessage");
		snap.AddComponent<TextMesh> ().text = "+25 s";
		Obj ("Shadow", snap.transform).AddComponent<TextMesh> ().text = "+25 s";
		snap.AddComponent<SnapMessage> ();
		Host.AddResource ("SnapMessage", Prefab (snap).gameObject);

		// After the tag come layer, target mask and maximum speed: the player, on layer 9, hits
		// Enemy | Default and runs at 5.
		Transform playerPrefab = Prefab (Character ("Player", "Player", 9, Enemy | Default, 5));
		GameObject paczek = Character ("Paczek", "Enemy", 10, Player | Ally, 3);
		// The rolling pin hangs from a WeaponSlot child placed 0.3 up and 0.3 right of the body,
		// on the Debris layer.
		GameObject rollingPin = Obj ("RollingPin", Obj ("WeaponSlot", paczek.transform, 0.3f, 0.3f).transform, 0, 0, "Untagged", 16);
		Body (rollingPin, 0.5f, 0.15f, true);
		// Only the big Paczek laughs; Character gave every other AI an empty clip array.
		paczek.GetComponent<Enemy> ().laughSounds = new [] { Clip ("laugh1"), Clip ("laugh2") };
		GameObject littlePaczek = Character ("LittlePaczek", "Enemy", 10, Player | Ally, 4);
		littlePaczek.GetComponent<Enemy> ().smallCharacter = true;
		// The little one is drawn at 0.6 scale and runs at 4 instead of 3.
		littlePaczek.transform.localScale = new Vector3 (0.6f, 0.6f, 1);
		Transform donut = Prefab (Character ("Donut", "Ally", 11, Enemy, 3));

		GameObject hudMessage = Ui ("HudMessage", null);
		Ui ("Text", hudMessage.transform, "");
		GameObject achievementEntry = Ui ("AchievementEntry", null);
		GameObject achievementMessage = Ui ("AchievementMessage", null);
		foreach (GameObject a in new [] { achievementEntry, achievementMessage }) {
			Ui ("Title", a.transform, "");
			Ui ("Description", a.transform, "");
			Ui ("Icon", a.transform).AddComponent<Image> ();
		}
		GameObject upgradesMessages = Ui ("UpgradesMessages", null);
		string[] upgrades = { "Level 1: stronger and faster", "Level 2: more allies", "Level 3: more enemies too", "Level 4: master baker" };
		for (int i = 0; i < upgrades.Length; i++)
			Ui ("Level" + (i + 1), upgradesMessages.transform, upgrades [i]).SetActive (false);
		// Range (1, 4) yields 1 to 4, giving Upgrade1 to Upgrade4.
		Transform[] upgradeItems = Enumerable.Range (1, 4).Select (i => {
			GameObject u = Obj ("Upgrade" + i);
			Body (u, 0.5f, 0.5f);
			u.AddComponent<Upgrade> ();
			return Prefab (u);
		}).ToArray ();

		// Camera and managers
		GameObject startPoint = Obj ("StartGamePoint", null, 0, 16, "StartGamePoint");
		GameObject cam = Obj ("Main Camera", null, 0, 3, "MainCamera");
		cam.transform.position = new Vector3 (0, 3, -10);
		cam.AddComponent<Camera> ();
		cam.AddComponent<Camera2DFollow> ().target = startPoint.transform;
		cam.AddComponent<VignetteAndChromaticAberration> ();
		Obj ("AudioSource", cam.transform).AddComponent<AudioSource> ();
		Obj ("PointLight", cam.transform).AddComponent<Light> ();

		GameObject sunrise = Obj ("SunriseBackground", null, 0, -2);
		sunrise.AddComponent<SpriteRenderer> ();

		GameObject master = Obj ("GameMaster");
		master.AddComponent<AudioSource> ();
		// The prefabs GameMaster spawns from: the player, the ingredients, both enemy kinds, the
		// donut ally and the clock.
		GameMaster gm = master.AddComponent<GameMaster> ();
		gm.hudMessagePrefab = Prefab (hudMessage);
		gm.playerPrefab = playerPrefab;
		gm.sunriseBackground = sunrise.transform;
		gm.storyMusic = Clip ("story");
		gm.restartWinMusic = Clip ("win");
		gm.restartDrawMusic = Clip ("draw");
		gm.restartLoseMusic = Clip ("lose");
		gm.Ingredients = ingredients;
		gm.Enemies = new [] { Prefab (paczek), Prefab (littlePaczek) };
		gm.Allies = new [] { donut };
		gm.Clocks = new [] { Prefab (clock) };
		master.AddComponent<CameraEffects> ();
		master.AddComponent<Menu> ();
		master.AddComponent<SceneMaster> ();

		Obj ("Animations").AddComponent<Animations> ();

		GameObject manager = Obj ("Manager");
		manager.AddComponent<AudioSource> ();
		AchievementManager am = manager.AddComponent<AchievementManager> ();
		am.achievementPrefab = Prefab (achievementEntry).gameObject;
		am.achievementMessage = Prefab (achievementMessage).gameObject;
		am.sprites = new [] { new Sprite { name = "locked" } };
		am.unlockedSprite = new Sprite { name = "unlocked" };
		am.achievementSound = Clip ("achievement");
		UpgradeManager um = manager.AddComponent<UpgradeManager> ();
		um.upgradesMessagesPrefab = Prefab (upgradesMessages);
		um.Upgrades = upgradeItems;
		um.upgradeSound = Clip ("upgrade");
		manager.AddComponent<GameStats> ();

		GameObject music = Obj ("MusicPlayer");
		music.AddComponent<AudioSource> ();
		music.AddComponent<MusicPlayer> ().clips = new [] { Clip ("night1"), Clip ("night2"), Clip ("night3") };

		BuildGui ();

		// The map: ground from x -45 to 45, the player in the middle, his bakery and the cart to the
		// left; the Paczkis' bakery, the enemies' spawn point, then the gun, the bottles and the
		// building to the right.
		Box (Obj ("Ground", null, 0, -0.5f, "Untagged", 8), 90, 1);
		Box (Obj ("WallLeft", null, -45.5f, 5, "Untagged", 8), 1, 12);
		Box (Obj ("WallRight", null, 45.5f, 5, "Untagged", 8), 1, 12);
		// Spawn points carry their role as a tag; three objects share IngredientSpawnPoint.
		Obj ("PlayerSpawnPoint", null, 0, 1, "PlayerSpawnPoint");
		Obj ("EnemySpawnPoint", null, 18, 1, "EnemySpawnPoint");
		Obj ("IngredientSpawnPoint", null, 3, 1, "IngredientSpawnPoint");
		Obj ("IngredientSpawnPoint", null, 6, 1, "IngredientSpawnPoint");
		Obj ("IngredientSpawnPoint", null, -8, 3, "IngredientSpawnPoint");
		Obj ("AlliesSpawnPoint", null, -15, 1, "AlliesSpawnPoint");
		Obj ("ClocksSpawnPoint", null, 2, 2, "ClocksSpawnPoint");
		Obj ("UpgradesSpawnPoint", null, -2, 1, "UpgradesSpawnPoint");

		// The Donuts' bakery stands at x -12, the Paczkis' at x 14.
		Bakery ("DonutsBakery", -12);
		Bakery ("PaczkisBakery", 14);

		// A trigger on layer 14 (Building); its cover sits at z -3, nearer the camera than the
		// rest.
		GameObject building = Obj ("Building", null, 34, 3, "Untagged", 14);
		Box (building, 8, 6, true);
		GameObject cover = Obj ("BuildingCover", building.transform);
		cover.transform.localPosition = new Vector3 (0, 0, -3);
		cover.AddComponent<SpriteRenderer> ();
		Obj ("Windows", building.transform, 0, 1, "Untagged", 15).AddComponent<SpriteRenderer> ();
		GameObject flat = Obj ("Flat", null, 35, 1.5f);
		Box (flat, 4, 3, true);
		flat.AddComponent<AudioSource> ();
		flat.AddComponent<FlatSystem> ().switchSound = Clip ("switch");
		Obj ("Fog", flat.transform);
		Obj ("LampLight", Obj ("Lamp", Obj ("Lamp", flat.transform, 0, 1).transform).transform).AddComponent<Light> ();
		Obj ("Windows", flat.transform).SetActive (false);
		// A side door with front and left off and a thin solid doorCollider child, unlike the
		// front door at x 31.5, which is only a trigger.
		DoorSystem doorSystem = Door ("Door", 29, 3);
		doorSystem.front = false;
		doorSystem.left = false;
		GameObject doorSprite = Obj ("door", doorSystem.transform);
		doorSprite.transform.localScale = new Vector3 (0.15f, 1, 1);
		doorSprite.AddComponent<SpriteRenderer> ();
		Box (Obj ("doorCollider", doorSystem.transform), 0.2f, 2);
		Obj ("door", Door ("FrontDoor", 31.5f, 1).transform).AddComponent<SpriteRenderer> ();

		// Things to pick up, break and push
		GameObject spatula = Obj ("Spatula", null, -3, 0.15f, "Weapon");
		Body (spatula, 0.6f, 0.3f);
		spatula.AddComponent<AudioSource> ();
		Obj ("AttackPoint", spatula.transform, 1, 0);
		Obj ("Sprite", spatula.transform).AddComponent<Animator> ();
		Spatula s = spatula.AddComponent<Spatula> ();
		s.whatToHit = Enemy | Default;
		s.attackSound = Clip ("swing");
		s.BulletHolesPrefab = bulletHolePrefab;
		GameObject spear = Obj ("Spear", null, -5, 0.05f, "Weapon");
		Body (spear, 1.2f, 0.1f).mass = 0.25f;
		spear.AddComponent<AudioSource> ();
		spear.AddComponent<Spear> ().throwSound = Clip ("throw");
		// The AttackPoint lies 8 units along the barrel; Weapon.Shoot linecasts from the gun to
		// it, so shots reach 8 units.
		GameObject gun = Obj ("Gun", null, 21, 0.15f, "Weapon");
		Body (gun, 0.6f, 0.3f);
		gun.AddComponent<AudioSource> ();
		Obj ("AttackPoint", gun.transform, 8, 0);
		Weapon w = gun.AddComponent<Weapon> ();
		w.whatToHit = Enemy | Default;
		w.hitPrefab = bulletHitPrefab;
		w.shotSound = Clip ("shot");
		// A glass bottle at x 25 and a wooden box at x 25.8, tagged Glass and Wood, both
		// breakable.
		foreach (var (name, tag, x) in new [] { ("GlassBottle", "Glass", 25f), ("WoodBox", "Wood", 25.8f) }) {
			GameObject bottle = Obj (name, null, x, 0.8f, tag);
			Body (bottle, 0.3f, 1.6f);
			bottle.AddComponent<Destructable> ();
		}
		GameObject cart = Obj ("Cart", null, -8, 0.3f);
		Body (cart, 1.2f, 0.6f).mass = 1;
		cart.AddComponent<AudioSource> ();
		Obj ("Pocket", cart.transform, 0, 0.4f).AddComponent<Rigidbody2D> ().isKinematic = true;
		cart.AddComponent<Pocket> ();
		cart.AddComponent<Cart> ().cartSound = Clip ("rumble");
		Obj ("Wheel", null, 20, 5).AddComponent<CircleEdgeCollider> ();
		GameObject title = Obj ("Title");
		title.AddComponent<GUIText> ();
		title.AddComponent<fadingText> ();

		// Only in touch mode: Weapon.Awake finds CNJoystickLeft by name and then fires on stick
		// movement instead of Fire1.
		if (touch) {
			Obj ("CNJoystickLeft").AddComponent<CNJoystick> ();
			Obj ("CNControlCamera").AddComponent<Camera> ();
		}

		// The player stands at his spawn point from the start; GameStart takes him over.
		UnityEngine.Object.Instantiate (playerPrefab, new Vector3 (0, 1, 0), Quaternion.identity);
	}

	/// <summary>A player, enemy or ally: body, pocket, arm and the checks the scripts find by name.</summary>
	static GameObject Character (string name, string tag, int layer, int whatToHit, float speed)
	{
		GameObject c = Obj (name, null, 0, 0, tag, layer);
		c.AddComponent<CircleCollider2D> ();
		c.AddComponent<SpriteRenderer> ();
		c.AddComponent<Rigidbody2D> ().fixedAngle = true;
		c.AddComponent<AudioSource> ();
		// Half a unit below the centre: PlatformerCharacter2D lets a jump start only when a 0.1
		// circle here touches whatIsGround.
		Obj ("GroundCheck", c.transform, 0, -0.5f);
		Obj ("JumpPoint", c.transform, 0.5f, 0);
		// Kinematic, so gravity leaves the pocket where it is.
		Obj ("Pocket", c.transform, -0.3f, 0.2f).AddComponent<Rigidbody2D> ().isKinematic = true;
		GameObject arm = Obj ("Arm", c.transform, 0.2f, 0.1f);
		arm.AddComponent<AudioSource> ();
		Obj ("AttackPoint", arm.transform, 0.8f, 0);
		Obj ("ArmSprite", arm.transform);
		c.AddComponent<Pocket> ();
		if (tag == "Player") {
			c.AddComponent<Player> ();
			c.AddComponent<Platformer2DUserControl> ();
			arm.AddComponent<ArmRotation> ();
		} else {
			// AllyAI is stored as an EnemyAI, so it derives from it; allies hunt Enemy-tagged
			// objects and head for DonutsBakeryDoors, enemies hunt Player and Ally and head for
			// PaczkisBakeryDoors.
			EnemyAI ai = tag == "Ally" ? c.AddComponent<AllyAI> () : c.AddComponent<EnemyAI> ();
			ai.tagsEnemy = tag == "Ally" ? new [] { "Enemy" } : new [] { "Player", "Ally" };
			ai.tagNearestBakery = tag == "Ally" ? "DonutsBakeryDoors" : "PaczkisBakeryDoors";
			ai.jumpOnlyOverLayer = Ground;
			c.AddComponent<Enemy> ().laughSounds = new AudioClip[0];
		}
		// The lookup expects this component on the object already; it is not added here.
		PlatformerCharacter2D character = c.GetComponent<PlatformerCharacter2D> ();
		character.whatIsGround = Ground;
		character.maxSpeed = speed;
		// Every character's arm gets the punch attack with the whatToHit mask passed in.
		AttackArm attack = arm.AddComponent<AttackArm> ();
		attack.whatToHit = whatToHit;
		attack.attackSound = Clip ("punch");
		attack.BulletHolesPrefab = bulletHolePrefab;
		return c;
	}

	/// <summary>A door's trigger; a front door (the default) has no collider of its own.</summary>
	static DoorSystem Door (string name, float x, float width)
	{
		GameObject door = Obj (name, null, x, 1);
		Box (door, width, 2, true);
		door.AddComponent<AudioSource> ();
		DoorSystem doorSystem = door.AddComponent<DoorSystem> ();
		doorSystem.openSound = Clips ("open");
		doorSystem.closeSound = Clips ("close");
		return doorSystem;
	}

	static void Bakery (string name, float x)
	{
		// The bakery's tag is its own name, and its doors child is tagged name + Doors, e.g.
		// DonutsBakeryDoors, the tag allies look for.
		GameObject bakery = Obj (name, null, x, 2, name);
		Box (bakery, 4, 4, true);
		bakery.AddComponent<AudioSource> ();
		BakerySystem b = bakery.AddComponent<BakerySystem> ();
		b.fryingSound = Clip ("frying");
		b.switchSound = Clip ("switch");
		Obj ("Warehouse", bakery.transform);
		Obj ("HouseSmoke", bakery.transform).AddComponent<ParticleSystem> ();
		Obj ("Windows", bakery.transform).AddComponent<SpriteRenderer> ();
		Obj (name + "Doors", bakery.transform, 0, -1.4f, name + "Doors");
	}

	/// <summary>
	/// The canvas tree that scripts reach by path, such as GuiCanvas/Menu, which Menu hides in
	/// Start.
	/// </summary>
	static void BuildGui ()
	{
		GameObject canvas = Ui ("GuiCanvas", null);
		canvas.AddComponent<AudioSource> ();
		Transform gui = canvas.transform;
		Ui ("EnemiesStats", gui, "");
		Ui ("DonutsStats", gui, "");

		Transform hud = Ui ("Hud", Ui ("Play", gui).transform).transform;
		Ui ("Messages", hud);
		Ui ("ShowTime", hud, "");
		Ui ("Donuts", hud, "0");
		Ui ("Paczkis", hud, "0");
		Transform info = Ui ("BakeryInfo", hud).transform;
		foreach (string n in new [] { "Flour", "Eggs", "Sugar", "Milk", "Yeast", "Baking", "Collecting" }) {
			GameObject icon = Ui (n, info);
			icon.tag = n == "Baking" || n == "Collecting" ? "GuiBakeryState" : "GuiBakeryInfo";
			icon.AddComponent<Image> ();
			if (n == "Collecting")
				icon.AddComponent<Animator> ();
		}

		Ui ("Text", Ui ("Story", gui).transform, "Night falls and the Paczkis bake again. Carry Flour, Eggs, Sugar, Milk and Yeast to the Donuts bakery and bake more than them before morning.");

		Transform restart = Ui ("Restart", gui).transform;
		Transform stats = Ui ("Stats", restart).transform;
		Ui ("Paczkis", stats, "");
		Ui ("Donuts", stats, "");
		Ui ("NewHighScore", stats, "New high score!");
		Transform message = Ui ("Message", restart).transform;
		foreach (string n in new [] { "Super", "Good", "Bad" })
			Ui ("Text", Ui (n, message).transform, "");
		Ui ("GameStatus", Ui ("TimesUp", restart).transform, "");

		Transform howto = Ui ("Howto", gui).transform;
		Ui ("RecipeHowto", howto, "Recipe: 0.3 Flour, 0.1 Eggs, 0.3 Sugar, 0.2 Milk and 0.1 Yeast bake one Donut.");
		foreach (string n in new [] { "UpgradesHowto", "AchievementsHowto" })
			Ui ("General", Ui ("Mask", Ui (n, howto).transform).transform);

		Transform menu = Ui ("Menu", gui, "Menu").transform;
		Ui ("General", Ui ("Mask", Ui ("Achievements", menu).transform).transform);

		Ui ("SpecialMessageCanvas", null);
	}
}
