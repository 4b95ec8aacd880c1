/*
 * Drives the game end to end through the GameTest helpers: Start or StartRound writes the
 * stored-prefs file and loads the scene, Cmd feeds text commands (press, hold, release, wait,
 * mouse, click) to Program.Run, and the asserts then read objects by scene path, tag or clone
 * name, GameStats counters, Time.timeScale and the captured log. Every test begins with Start or
 * StartRound, because the commands act on the scene that call loads. Timings and positions are
 * asserted within narrow ranges, so they shift if the game's speeds, distances or delays change.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

/// <summary>One test a job, driven as a player drives the game.</summary>
public class JobTests : GameTest
{
	[Fact]
	public void J1_StoryIntroSinksAndCancelStartsTheRound ()
	{
		// Plain Start leaves the story running, which is what this test checks.
		Start ();
		Cmd ("wait 1");
		Transform startPoint = GameObject.FindGameObjectWithTag ("StartGamePoint").transform;
		// After one second the story point must lie in this band 0.05 wide, so a change to its
		// start height or to its sinking speed fails here.
		Assert.InRange (startPoint.position.y, 15.8f, 15.85f);
		Assert.Same (startPoint, Camera.main.GetComponent<Camera2DFollow> ().target);
		Assert.NotNull (Text ("GuiCanvas/Story/Text"));
		Assert.Null (Find ("GuiCanvas/Play"));

		// Cancel ends the story at once: the HUD, the music, a single player and the camera on
		// that player are checked with no wait.
		Cmd ("press Cancel");
		Assert.Null (Find ("GuiCanvas/Story"));
		Assert.Equal ("4:00 till morning", Text ("Hud/ShowTime"));
		Assert.True (Find ("MusicPlayer").GetComponent<AudioSource> ().isPlaying);
		Assert.Equal (1, Count ("Player"));
		Assert.Same (PlayerObject.transform, Camera.main.GetComponent<Camera2DFollow> ().target);
	}

	[Fact]
	public void J1_StoryEndsByItselfOnceThePointPassesFive ()
	{
		Start ();
		// After 64 seconds the story is still showing and one second later it has ended, so its
		// own end falls between 64 and 65 seconds after Start.
		Cmd ("wait 64");
		Assert.NotNull (Find ("GuiCanvas/Story"));
		Cmd ("wait 1");
		Assert.Contains ("End Game Story", log.ToString ());
		Assert.NotNull (Text ("Hud/ShowTime"));
	}

	[Fact]
	public void J2_ClockCountsDownAndAClockPickupAddsTime ()
	{
		StartRound ();
		// At 1.5 seconds into the 240-second countdown the clock has dropped below 4:00, so it
		// shows 3:59.
		Cmd ("wait 1.5");
		Assert.Equal ("3:59 till morning", Text ("Hud/ShowTime"));
		Assert.Equal ("Collect as many Ingredients as you can, before time runs out!", Text ("Messages/HudMessage(Clone)/Text"));

		// By about 30.5 seconds into the round, one clock pickup exists and the sunrise background
		// has reached -3.25, checked to two decimals.
		Cmd ("wait 29");
		Assert.Equal (1, Count ("Clock"));
		Assert.Equal (-3.25f, Find ("SunriseBackground").transform.position.y, 2);
		Walk (1, 0.4f);
		Cmd ("press Jump", "wait 1.5");
		Assert.Equal (0, Count ("Clock"));
		Assert.Equal (1, GameStats.instance.Get ("collectedClocks"));
		// About 32.4 seconds of waiting and walking have passed, which alone would leave roughly
		// 3:27, so 3:53 holds only if the pickup added time.
		Assert.Equal ("3:53 till morning", Text ("Hud/ShowTime"));
		Assert.True (Find ("SnapMessage(Clone)").transform.position.y > 2);
	}

	[Fact]
	public void J3_RoundEndShowsTheVerdictStoresTheHighScoreAndTellsThePage ()
	{
		// The countdown of 2 seconds, with two donuts and one enemy bake, and the player killed at
		// once, ends the round within the 3.5-second wait.
		StartRound (countdown: 2);
		GameMaster.instance.BakedDonut ();
		GameMaster.instance.BakedDonut ();
		GameMaster.instance.BakedEnemy ();
		PlayerObject.GetComponent<Player> ().DamagePlayer (100);
		Cmd ("wait 3.5");
		// Two donuts against one enemy bake gives the donut verdict, and 2 is both the stored high
		// score and the value sent to the page.
		Assert.Equal ("Donuts win!", Text ("TimesUp/GameStatus"));
		Assert.Equal ("2", Text ("Restart/Stats/Donuts"));
		Assert.Equal ("1", Text ("Restart/Stats/Paczkis"));
		Assert.NotNull (Find ("Restart/Stats/NewHighScore"));
		Assert.EndsWith ("I feel You are the one!", Text ("Message/Super/Text"));
		Assert.Contains ("page: kongregate.stats.submit(\"HighScore\", 2)", log.ToString ());
		Assert.Equal (2, GameStats.instance.Get ("playerHighScore"));
		Assert.Equal (0, Time.timeScale);
	}

	[Fact]
	public void J4_PlayerRunsJumpsAimsAndTheCameraFollows ()
	{
		StartRound ();
		Cmd ("mouse 700 300");
		Walk (1, 1);
		Transform player = PlayerObject.transform;
		// The mouse on the right sets the aim first; one second of walking right must end with x
		// between 4.5 and 5.5.
		Assert.InRange (player.position.x, 4.5f, 5.5f);
		Cmd ("wait 2");
		Assert.InRange (Camera.main.transform.position.x, 3, 9);

		// 0.2 seconds after Jump the player is above 1.5, and 1.5 seconds later it is back on the
		// ground at 0.5, with exactly one jump counted.
		Cmd ("press Jump", "wait 0.2");
		Assert.True (player.position.y > 1.5f);
		Cmd ("wait 1.5");
		Assert.Equal (0.5f, player.position.y, 2);
		Assert.Equal (1, GameStats.instance.Get ("jumps"));

		ArmRotation arm = player.GetComponentInChildren<ArmRotation> ();
		Assert.True (arm.armRight);
		// Aiming left flips the arm only: its local x scale becomes -1 while the player's own
		// scale stays 1.
		Cmd ("mouse 100 300", "wait 0.1");
		Assert.False (arm.armRight);
		Assert.Equal (-1, arm.transform.localScale.x);
		Assert.Equal (1, player.localScale.x);
	}

	[Fact]
	public void J5_PocketTakesThreeIngredientsOnAChainAndDropsThem ()
	{
		StartRound ();
		// Four milk items at one spot test the pocket's limit: it takes only three, stacked 0.5
		// apart in y.
		for (int i = 0; i < 4; i++)
			Spawn ("Milk", 2, 0.3f);
		Walk (1, 0.4f);
		Cmd ("wait 0.1");
		Pocket pocket = PlayerObject.GetComponent<Pocket> ();
		Assert.Equal (3, pocket.itemsCount);
		Transform[] items = pocket.pocket.Cast<Transform> ().ToArray ();
		Assert.Equal (items [0].position.y + 0.5f, items [1].position.y, 2);
		Assert.Equal (items [1].position.y + 0.5f, items [2].position.y, 2);

		// Killing the player empties the pocket, and every dropped item is unparented and put back
		// on layer 0.
		PlayerObject.GetComponent<Player> ().DamagePlayer (100);
		Cmd ("wait 0.1");
		Assert.Equal (0, pocket.itemsCount);
		Assert.All (items, item => Assert.Null (item.parent));
		Assert.All (items, item => Assert.Equal (0, item.gameObject.layer));
	}

	[Fact]
	public void J6_BakeryUnloadsBakesAndAsksForWhatIsMissing ()
	{
		StartRound ();
		// At 5.5 seconds the bakery shows that it is collecting and asks for flour, and at least
		// one flour is on the map.
		Cmd ("wait 5.5");
		Assert.True (Find ("BakeryInfo/Flour").GetComponent<Image> ().enabled);
		Assert.True (Find ("BakeryInfo/Collecting").GetComponent<Image> ().enabled);
		Assert.True (Named ("Flour(Clone)") >= 1);

		// Walking left 2.5 seconds reaches the bakery; each ingredient is then spawned at the
		// player's x and given 0.4 seconds to be taken, so all five count as collected.
		Walk (-1, 2.5f);
		foreach (string ingredient in new [] { "Flour", "Eggs", "Sugar", "Milk", "Yeast" }) {
			Spawn (ingredient, PlayerObject.transform.position.x, 0.5f);
			Cmd ("wait 0.4");
		}
		Assert.Equal (5, GameStats.instance.Get ("collectedIngredients"));
		Cmd ("wait 3");
		Assert.Equal ("1", Text ("Hud/Donuts"));
		Assert.True (Find ("BakeryInfo/Baking").GetComponent<Image> ().enabled);
		// One of each bakes three times: Flour and Sugar run short of a fourth.
		Cmd ("wait 15");
		Assert.Equal ("3", Text ("Hud/Donuts"));
		// Single fails unless exactly one bakery info image is enabled, and a clone of the
		// ingredient it asks for must be on the map.
		GameObject asked = GameObject.FindGameObjectsWithTag ("GuiBakeryInfo").Single (i => i.GetComponent<Image> ().enabled);
		Assert.True (Named (asked.name + "(Clone)") >= 1);
	}

	[Fact]
	public void J7_ThirdDonutLevelsUpWithMessageUpgradeAndAllies ()
	{
		StartRound ();
		// Three baked donuts reach level one: its message, one upgrade, the enemy cap raised to 4,
		// and three allies.
		for (int i = 0; i < 3; i++)
			GameMaster.instance.BakedDonut ();
		Cmd ("wait 0.5");
		Assert.NotNull (Find ("SpecialMessageCanvas/Level1"));
		Assert.Equal (1, Named ("Upgrade1(Clone)"));
		Assert.Equal (4, GameMaster.instance.maxEnemiesOnMap);
		Assert.Equal (3, Count ("Ally"));
		Assert.Equal ("3", Text ("Hud/Donuts"));
	}

	[Fact]
	public void J8_EnemiesFetchCarryBakeAndAttackWhileAlliesFight ()
	{
		StartRound (enemies: 3);
		int carried = 0;
		// Waits up to 120 seconds, one second at a time, for the Paczkis count to leave 0, and
		// keeps the most items any enemy was seen carrying, so that fetching is proven as well as
		// baking.
		for (int i = 0; i < 120 && Text ("Hud/Paczkis") == "0"; i++) {
			Cmd ("wait 1");
			Enemy enemy = Object.FindObjectOfType<Enemy> ();
			carried = System.Math.Max (carried, enemy ? enemy.GetComponent<Pocket> ().itemsCount : 0);
		}
		Assert.True (carried > 0);
		Assert.NotEqual ("0", Text ("Hud/Paczkis"));

		// Walking right draws an attack: some enemy plays a laugh clip, a rolling pin has turned
		// dynamic, and the player is either hurt or dead.
		Walk (1, 2);
		Cmd ("wait 5");
		Assert.Contains (GameObject.FindGameObjectsWithTag ("Enemy"), e => e.GetComponent<AudioSource> ().clip?.name.StartsWith ("laugh") == true);
		Assert.Contains (Host.Objects (), o => o.name == "RollingPin" && !o.GetComponent<Rigidbody2D> ().isKinematic);
		Assert.True (log.ToString ().Contains ("player killed!") || PlayerObject.GetComponent<Player> ().playerStats.Health < 100);

		// One more donut adds an ally, which ten seconds later must be attacking or be to the
		// right of x -14.
		GameMaster.instance.BakedDonut ();
		Enemy ally = GameObject.FindGameObjectWithTag ("Ally").GetComponent<Enemy> ();
		Cmd ("wait 10");
		Assert.True (ally.GetComponent<AllyAI> ().attack || ally.transform.position.x > -14);
	}

	[Fact]
	public void J9_PunchesKillAnEnemyAndTheDeadPlayerComesBack ()
	{
		StartRound ();
		// The enemy is spawned at x 4 and fought for up to 12 seconds; its death leaves one corpse
		// and no enemies.
		Fight (SpawnEnemy (4), 12);
		Cmd ("wait 0.2");
		Assert.Contains ("enemy killed!", log.ToString ());
		Assert.Equal (0, Count ("Enemy"));
		Assert.Equal (1, Named ("PaczekCorpses(Clone)"));

		// The killed player is gone and has left a corpse half a second later; within five more
		// seconds a new player is back at full health.
		PlayerObject.GetComponent<Player> ().DamagePlayer (100);
		Cmd ("wait 0.5");
		Assert.Equal (0, Count ("Player"));
		Assert.Equal (1, Named ("DonutCorpses(Clone)"));
		Cmd ("wait 5");
		Assert.Equal (1, Count ("Player"));
		Assert.Equal (100, PlayerObject.GetComponent<Player> ().playerStats.Health);
	}

	[Fact]
	public void J10_GunBreaksBottlesAndKillsAnEnemy ()
	{
		StartRound ();
		Cmd ("mouse 700 300");
		// Walking right for 4.3 seconds picks up the gun; half a second of fire then breaks both
		// bottles and the wood box.
		Walk (1, 4.3f);
		Player player = PlayerObject.GetComponent<Player> ();
		Assert.True (player.playerStats.Armed);
		Assert.Equal ("Gun", player.playerStats.WeaponName);
		Cmd ("hold Fire1", "wait 0.5", "release Fire1");
		Assert.Null (Find ("GlassBottle"));
		Assert.Null (Find ("WoodBox"));
		Assert.Equal (2, GameStats.instance.Get ("brokenBottles"));
		Assert.Equal (1, Named ("DamageGlass(Clone)"));
		Assert.True (Named ("BulletHit(Clone)") > 0);

		// The enemy spawned far off at x 25 must die within four seconds of gunfire.
		Fight (SpawnEnemy (25), 4);
		Assert.Contains ("enemy killed!", log.ToString ());
	}

	[Fact]
	public void J11_StatsSurviveANewRunAndAGoalEarnsItsAchievement ()
	{
		// With 999 jumps stored, one more jump reaches 1000 and unlocks Jumper; the second Jump
		// comes 0.2 seconds later, in the air, and the count of 1000 below shows that it adds
		// nothing.
		StartRound (stored: "jumps\t999\n");
		Cmd ("wait 0.5", "press Jump", "wait 0.2", "press Jump", "wait 0.3");
		Assert.Equal ("Jumper", Text ("SpecialMessageCanvas/AchievementMessage(Clone)/Title"));
		Cmd ("click GameMaster ExitGame");
		Assert.True (Host.QuitRequested);

		// Loading again on the same prefs file keeps the stored counters; the two Cancels skip the
		// story and open the menu.
		Scene.Start (prefs, 7);
		Cmd ("press Cancel", "press Cancel", "click Manager ShowAchievements");
		Assert.Equal (1000, GameStats.instance.Get ("jumps"));
		Assert.Equal (0, GameStats.instance.Get ("distanceTravelled"));
		Transform list = Find ("Menu/Achievements/Mask/General").transform;
		// The achievements list has nine entries, and the third child of Jumper's entry shows the
		// unlocked sprite.
		Assert.Equal (9, list.childCount);
		Transform jumper = list.Cast<Transform> ().Single (e => e.GetChild (0).GetComponent<Text> ().text == "Jumper");
		Assert.Equal ("unlocked", jumper.GetChild (2).GetComponent<Image> ().sprite.name);
	}

	[Fact]
	public void J12_HowtoPausesOnRecipeThenUpgradesThenAchievements ()
	{
		// With no stored counter, the howto runs, and 5.5 seconds into the round it pauses the
		// game on the recipe page.
		Start (howto: true);
		Cmd ("press Cancel", "wait 5.5");
		Assert.Equal (0, Time.timeScale);
		Assert.NotNull (Text ("Howto/RecipeHowto"));
		// Each Hide moves on in order: recipe, then upgrades (four entries), then achievements
		// (nine); the last one resumes time.
		Cmd ("click GameMaster HideHowtoRecipe");
		Assert.Null (Find ("Howto/RecipeHowto"));
		Assert.Equal (4, Find ("UpgradesHowto/Mask/General").transform.childCount);
		Cmd ("click GameMaster HideHowtoUpgrades", "wait 0.1");
		Assert.Null (Find ("UpgradesHowto"));
		Assert.Equal (9, Find ("AchievementsHowto/Mask/General").transform.childCount);
		Cmd ("click GameMaster HideHowtoAchievements");
		Assert.Null (Find ("GuiCanvas/Howto"));
		Assert.Equal (1, Time.timeScale);

		// A time bonus and 26 more seconds leave the game running, and the howto counter stored in
		// prefs has become 1.
		GameMaster.instance.TimeBonus ();
		Cmd ("wait 26");
		Assert.Equal (1, Time.timeScale);
		Assert.Equal (1, PlayerPrefs.GetInt ("showHowto"));
	}

	[Fact]
	public void J13_MenuPausesResumesRestartsResetsAndExits ()
	{
		StartRound ();
		// Cancel in the round opens the menu and stops time, so two seconds later the clock still
		// shows 3:59.
		Cmd ("wait 1.5", "press Cancel");
		Assert.NotNull (Find ("GuiCanvas/Menu"));
		Assert.Equal (0, Time.timeScale);
		Cmd ("wait 2");
		Assert.Equal ("3:59 till morning", Text ("Hud/ShowTime"));
		Cmd ("press Cancel");
		Assert.Null (Find ("GuiCanvas/Menu"));
		Assert.Equal (1, Time.timeScale);

		Cmd ("click GameMaster OpenUrl");
		Assert.Contains ("page: window.open(", log.ToString ());
		// Resetting the prefs clears the howto counter and starts over with the story.
		Cmd ("click GameMaster ResetPlayerPrefs", "wait 0.1");
		Assert.Equal (0, PlayerPrefs.GetInt ("showHowto"));
		Assert.NotNull (Find ("GuiCanvas/Story"));
		Cmd ("click GameMaster ExitGame");
		Assert.True (Host.QuitRequested);
	}

	[Fact]
	public void J14_DebugKeysToggleFollowSpeedLightAndHud ()
	{
		StartRound ();
		Transform camera = Camera.main.transform;
		// F1 stops the camera from following the player; a second F1 lets it catch up to within
		// 3.5 to the player's left in two seconds.
		Cmd ("press F1");
		Vector3 still = camera.position;
		Walk (-1, 1.5f);
		Assert.Equal (still, camera.position);
		Cmd ("press F1", "wait 2");
		Assert.InRange (camera.position.x - PlayerObject.transform.position.x, -3.5f, 0);
		// F2, F3 and F4 each toggle: half speed, the point light, and the HUD's scale between zero
		// and one.
		Cmd ("press F2");
		Assert.Equal (0.5f, Time.timeScale);
		Cmd ("press F2");
		Assert.Equal (1, Time.timeScale);
		Cmd ("press F3");
		Assert.Null (Find ("PointLight"));
		Cmd ("press F3");
		Assert.NotNull (Find ("PointLight"));
		Cmd ("press F4");
		Assert.Equal (Vector3.zero, Find ("Play/Hud").transform.localScale);
		Cmd ("press F4");
		Assert.Equal (Vector3.one, Find ("Play/Hud").transform.localScale);
	}

	[Fact]
	public void J15_EnteringTheBuildingFadesTheCoverLightsTheFlatAndOpensTheDoor ()
	{
		StartRound ();
		int windows = 1 << LayerMask.NameToLayer ("Windows");
		Assert.NotEqual (0, Camera.main.cullingMask & windows);
		// A walk of 7.2 seconds to the right enters the building: the cover moves to z 2 and
		// fades, the Windows layer is culled, the lamp is on, and the door collider is gone while
		// the front door is narrowed.
		Walk (1, 7.2f);
		Transform cover = Find ("Building/BuildingCover").transform;
		Assert.Equal (2, cover.localPosition.z);
		Assert.True (cover.GetComponent<SpriteRenderer> ().color.a < 0.1f);
		Assert.Equal (0, Camera.main.cullingMask & windows);
		Assert.True (Find ("LampLight").GetComponent<Light> ().enabled);
		Assert.Null (Find ("Door/doorCollider"));
		Transform frontDoor = Find ("FrontDoor/door").transform;
		Assert.Equal (0.15f, frontDoor.localScale.x, 2);
		// Three seconds later the door collider is back and the front door is at full width.
		Cmd ("wait 3");
		Assert.NotNull (Find ("Door/doorCollider"));
		Assert.Equal (1, frontDoor.localScale.x, 2);

		// Walking left for 3 seconds leaves the building: the cover returns to z -3, the windows
		// show again, and the lamp is off 0.1 seconds later.
		Walk (-1, 3);
		Assert.Equal (-3, cover.localPosition.z);
		Assert.NotEqual (0, Camera.main.cullingMask & windows);
		Cmd ("wait 0.1");
		Assert.False (Find ("LampLight").GetComponent<Light> ().enabled);
	}

	[Fact]
	public void J16_CartGathersWhatFallsInRumblesAndUnloadsAtTheBakery ()
	{
		StartRound ();
		Cmd ("wait 1");
		Pocket cart = Find ("Cart").GetComponent<Pocket> ();
		int before = cart.itemsCount;
		// Sugar dropped at x -8 from height 3 must fall into the cart within one second.
		Spawn ("Sugar", -8, 3);
		Cmd ("wait 1");
		Assert.Equal (before + 1, cart.itemsCount);

		// Walking left for 1.8 seconds moves the cart, which then plays its rumble; holding left
		// for up to 3 more seconds brings it to the bakery, which moves every item into the
		// warehouse.
		Walk (-1, 1.8f);
		AudioSource rumble = Find ("Cart").GetComponent<AudioSource> ();
		Assert.True (rumble.isPlaying && rumble.clip.name == "rumble");
		Cmd ("hold Horizontal -1");
		for (int i = 0; i < 30 && cart.itemsCount > 0; i++)
			Cmd ("wait 0.1");
		Assert.Equal (0, cart.itemsCount);
		Assert.Equal (before + 1, Find ("DonutsBakery/Warehouse").transform.childCount);
	}

	[Fact]
	public void J17_EffectsShakeFadeShrinkAndSpawnALittleEnemy ()
	{
		Start ();
		Cmd ("wait 2");
		// Two seconds in, the title is about half faded; after 4.1 more seconds and Cancel it is
		// gone.
		Assert.InRange (Find ("Title").GetComponent<GUIText> ().material.color.a, 0.45f, 0.55f);
		Cmd ("wait 2.1", "press Cancel");
		Assert.Null (Find ("Title"));
		Assert.Equal (33, Find ("Wheel").GetComponent<EdgeCollider2D> ().pointCount);

		Vector3 camera = Camera.main.transform.position;
		// A hit of 10 shakes the camera within 0.04 seconds and raises the vignette above 0.3.
		PlayerObject.GetComponent<Player> ().DamagePlayer (10);
		Cmd ("wait 0.04");
		Assert.NotEqual (camera, Camera.main.transform.position);
		Assert.True (Camera.main.GetComponent<VignetteAndChromaticAberration> ().intensity > 0.3f);

		PlayerObject.GetComponent<Player> ().DamagePlayer (100);
		Cmd ("wait 1");
		Transform corpse = Find ("DonutCorpses(Clone)").transform;
		// One second after death the corpse has shrunk to about 0.8, and it is destroyed by 5.1
		// seconds.
		Assert.InRange (corpse.localScale.x, 0.75f, 0.85f);
		Cmd ("wait 4.1");
		Assert.False (corpse);

		// Ten little enemies spawn at x 16; half a second on, the first clone found has reached
		// full scale.
		for (int i = 0; i < 10; i++)
			GameMaster.instance.SpawnLittleEnemy (Point (16, 1));
		Cmd ("wait 0.5");
		GameObject little = Find ("LittlePaczek(Clone)");
		Assert.Equal (Vector3.one, little.transform.localScale);
	}

	[Fact]
	public void J18_TouchStickAimsTheArmAndPunches ()
	{
		Start (touch: true);
		GameMaster.instance.maxEnemiesOnMap = 0;
		// The touch stick is pressed at (100, 100) and dragged 80 pixels right, which turns the
		// arm right and plays a punch.
		Cmd ("press Cancel", "mouse 100 100 down", "wait 0.02", "mouse 180 100", "wait 0.1");
		ArmRotation arm = PlayerObject.GetComponentInChildren<ArmRotation> ();
		AudioSource armAudio = arm.GetComponent<AudioSource> ();
		Assert.True (arm.armRight);
		Assert.True (armAudio.isPlaying && armAudio.clip.name == "punch");
		// Dragging left of the press point turns the arm left, and lifting the touch returns the
		// stick's horizontal axis to 0.
		Cmd ("mouse 20 100", "wait 0.1");
		Assert.False (arm.armRight);
		Cmd ("mouse 20 100 up", "wait 0.1");
		Assert.Equal (0, Find ("CNJoystickLeft").GetComponent<CNJoystick> ().GetAxis ("Horizontal"));
	}
}
