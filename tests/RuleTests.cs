/*
 * Exercises the round rules by driving a live round: each test starts one with StartRound or
 * Start, pushes state through the GameMaster, GameStats, Pocket, Player and Enemy instances or
 * through scripted input passed to Cmd, then reads back UI text, object counts and singleton
 * values. The waits given to Cmd let timed behaviour such as the countdown, landing, death and
 * throws play out before the asserts run. Tests share the singletons and the captured log, so each
 * reads them only after starting its own round.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests : GameTest
{
	/// <summary>
	/// Each row gives donuts baked, enemies baked and the stored high score, then the expected
	/// status, panel and closing sentence. In the second row, 2 donuts beat 1 enemy, but 2 is not
	/// above the stored 5, so the panel is Good, no NewHighScore shows and the stored value stays
	/// 5. With a high score of 0, the same win shows Super.
	/// </summary>
	[Theory]
	[InlineData (2, 1, 0, "Donuts win!", "Super", "I feel You are the one!")]
	[InlineData (2, 1, 5, "Donuts win!", "Good", "Good! Last night we gained advantage, but come on we had a better scores!")]
	[InlineData (1, 1, 0, "Donuts draw!", "Good", "There is still a long way to go, but we are on the right track.")]
	[InlineData (1, 2, 0, "Donuts lose!", "Bad", "")]
	[InlineData (0, 0, 0, "Donuts draw!", "Bad", "")]
	public void VerdictFollowsTheBakedCountsAndTheHighScore (int donuts, int enemies, int highScore, string status, string panel, string sentence)
	{
		// A zero countdown ends the round on its first tick. The stored text seeds playerHighScore
		// as one tab-separated key and value line.
		StartRound (countdown: 0, stored: "playerHighScore\t" + highScore + "\n");
		for (int i = 0; i < donuts; i++)
			GameMaster.instance.BakedDonut ();
		for (int i = 0; i < enemies; i++)
			GameMaster.instance.BakedEnemy ();
		Cmd ("wait 1.5");
		Assert.Equal (status, Text ("TimesUp/GameStatus"));
		string[] panels = { "Super", "Good", "Bad" };
		// Where keeps only the panels that exist, so comparing against a one-element array fails
		// if none or several are shown.
		Assert.Equal (new [] { panel }, panels.Where (p => Find ("Restart/Message/" + p) != null));
		// An empty sentence passes EndsWith for any text, so the Bad rows check only which panel
		// is shown.
		Assert.EndsWith (sentence, Text ("Restart/Message/" + panel + "/Text"));
		Assert.Equal (donuts > highScore, Find ("Restart/Stats/NewHighScore") != null);
		Assert.Equal (System.Math.Max (donuts, highScore), GameStats.instance.Get ("playerHighScore"));
		// A score submission is expected only when at least one donut was baked.
		Assert.Equal (donuts > 0, log.ToString ().Contains ("kongregate.stats.submit"));
	}

	[Fact]
	public void RoundEndsOnTheTickThatTakesTheClockBelowZero ()
	{
		// With a two-second countdown, the clock reads 0:00 at 2.5 seconds but no Restart exists
		// yet. One more second takes it below zero, which opens Restart and sets the time scale to
		// 0.
		StartRound (countdown: 2);
		Cmd ("wait 2.5");
		Assert.Equal ("0:00 till morning", Text ("Hud/ShowTime"));
		Assert.Null (Find ("GuiCanvas/Restart"));
		Cmd ("wait 1");
		Assert.NotNull (Find ("GuiCanvas/Restart"));
		Assert.Equal (0, Time.timeScale);
	}

	[Fact]
	public void LevelsComeAtThreeTenSixteenAndTwentyTwoAndRaiseTheEnemyCap ()
	{
		StartRound (enemies: 3);
		// Records the enemy cap after each of 23 donuts. It rises to 4 on the third, 5 on the
		// tenth, 6 on the sixteenth and 7 on the twenty-second.
		var caps = Enumerable.Range (1, 23).Select (i => {
			GameMaster.instance.BakedDonut ();
			return GameMaster.instance.maxEnemiesOnMap;
		}).ToArray ();
		Assert.Equal (new [] { 3, 3, 4, 4, 4, 4, 4, 4, 4, 5, 5, 5, 5, 5, 5, 6, 6, 6, 6, 6, 6, 7, 7 }, caps);
		Cmd ("wait 0.1");
		// Each of the four levels must leave exactly one clone of its upgrade, and the allies
		// total five.
		for (int level = 1; level <= 4; level++)
			Assert.Equal (1, Named ("Upgrade" + level + "(Clone)"));
		Assert.Equal (5, Count ("Ally"));
	}

	[Fact]
	public void SpawnsStopAtTheirCaps ()
	{
		// Calls beyond each cap add nothing: enemies stop at the cap of 2 set here, and
		// ingredients and allies stop at 5.
		StartRound (enemies: 2);
		for (int i = 0; i < 5; i++)
			GameMaster.instance.SpawnEnemy ();
		Assert.Equal (2, Count ("Enemy"));
		for (int i = 0; i < 10; i++)
			GameMaster.instance.SpawnIngredient ();
		Assert.Equal (5, Count ("Ingredient"));
		for (int i = 0; i < 10; i++)
			GameMaster.instance.SpawnAllies ();
		Assert.Equal (5, Count ("Ally"));
	}

	[Fact]
	public void AnIngredientIsRequestedByItsNameInAnyCase ()
	{
		// In a fresh round, the random-point spawn yields Flour, and the upper-case YEAST request
		// still resolves to the Yeast prefab.
		StartRound ();
		GameMaster.instance.SpawnIngredientOnRandomPoint ();
		Assert.Equal (1, Named ("Flour(Clone)"));
		Spawn ("YEAST", 0, 3);
		Assert.Equal (1, Named ("Yeast(Clone)"));
		Spawn ("Chocolate", 0, 3);
		// One is subtracted for the Flour from the random spawn, leaving Yeast and Chocolate.
		Assert.Equal (2, Count ("Ingredient") - 1);
	}

	[Fact]
	public void AnIncompleteRecipeBakesNothingAndAsksForTheFirstMissingIngredient ()
	{
		StartRound ();
		Walk (-1, 2.5f);
		// Four ingredients are dropped onto the player, and Yeast is deliberately left out.
		foreach (string ingredient in new [] { "Flour", "Eggs", "Sugar", "Milk" }) {
			Spawn (ingredient, PlayerObject.transform.position.x, 0.5f);
			Cmd ("wait 0.4");
		}
		Cmd ("wait 6");
		Assert.Equal ("0", Text ("Hud/Donuts"));
		// The lit Yeast icon marks it as the first missing ingredient. Flour's icon stays dark
		// because it was delivered.
		Assert.True (Find ("BakeryInfo/Yeast").GetComponent<Image> ().enabled);
		Assert.False (Find ("BakeryInfo/Flour").GetComponent<Image> ().enabled);
		// A Yeast exists afterwards even though the test never spawned one.
		Assert.True (Named ("Yeast(Clone)") >= 1);
	}

	[Fact]
	public void APocketDropsItsOwnItemsWithWhatHangsOnThemAndTheyLand ()
	{
		StartRound ();
		Spawn ("Milk", 2, 0.3f);
		Spawn ("Eggs", 2, 0.3f);
		Walk (1, 0.4f);
		Cmd ("wait 0.1");
		Pocket pocket = PlayerObject.GetComponent<Pocket> ();
		Transform[] items = pocket.pocket.Cast<Transform> ().ToArray ();
		// An extra transform is hung on the first item, and DropItems must take it down along with
		// that item.
		Point (0, 0).SetParent (items [0], false);
		pocket.DropItems (0.7f);
		Cmd ("wait 0.5");
		// Half a second after the drop, every item must sit between heights 0 and 0.5, so it has
		// landed rather than fallen through or stayed aloft.
		Assert.All (items, item => Assert.InRange (item.position.y, 0, 0.5f));
		Cmd ("wait 0.5");
		Assert.Equal (2, pocket.itemsCount);

		// The second half repeats the check with an enemy as the carrier. After its death, each
		// carried item must still exist and have no parent.
		Enemy enemy = SpawnEnemy (10, true);
		Spawn ("Sugar", 10, 1.5f);
		Spawn ("Yeast", 10, 1.5f);
		Cmd ("wait 0.5");
		Transform[] carried = enemy.GetComponent<Pocket> ().pocket.Cast<Transform> ().ToArray ();
		Assert.Equal (2, carried.Length);
		Point (0, 0).SetParent (carried [0], false);
		enemy.DamageEnemy (100);
		Cmd ("wait 0.5");
		Assert.All (carried, item => Assert.True (item && item.parent == null));
	}

	[Fact]
	public void AnEmptyCarrierInABakeryDoesNotHoldUpALoadedOne ()
	{
		StartRound ();
		// The cart is moved to the left, where the player's walk ends, so an empty carrier shares
		// the bakery with the loaded player. All three items must still be unloaded without any
		// exception appearing in the log.
		Find ("Cart").transform.position = new Vector3 (-13.4f, 0.3f, 0);
		foreach (string ingredient in new [] { "Flour", "Eggs", "Sugar" })
			Spawn (ingredient, 2, 0.3f);
		Walk (1, 0.4f);
		Cmd ("wait 0.1");
		Pocket pocket = PlayerObject.GetComponent<Pocket> ();
		Assert.Equal (3, pocket.itemsCount);
		Point (0, 0).SetParent (pocket.pocket.GetChild (0), false);
		Walk (-1, 2.6f);
		Cmd ("wait 1");
		Assert.Equal (0, pocket.itemsCount);
		Assert.Equal (3, GameStats.instance.Get ("collectedIngredients"));
		Assert.DoesNotContain ("Exception", log.ToString ());
	}

	[Fact]
	public void AnEnemyThrowsItsRollingPinTheWayItFaces ()
	{
		StartRound ();
		// The enemy is spawned to the right of the player. After three seconds the pin is
		// non-kinematic, the enemy faces left (scale -1), and the pin is more than one unit left
		// of it.
		Enemy enemy = SpawnEnemy (9);
		Cmd ("wait 3");
		Transform pin = enemy.transform.FindChild ("WeaponSlot/RollingPin");
		Assert.False (pin.GetComponent<Rigidbody2D> ().isKinematic);
		Assert.Equal (-1, enemy.transform.localScale.x);
		Assert.True (pin.position.x < enemy.transform.position.x - 1);
	}

	[Fact]
	public void DeathRunsOnceHoweverOftenTheBodyIsHit ()
	{
		StartRound ();
		Player player = PlayerObject.GetComponent<Player> ();
		Enemy enemy = SpawnEnemy (10);
		// Three hits of 60 exceed both bodies' health. The corpse counts and the single log lines
		// show that each death is handled only once.
		for (int i = 0; i < 3; i++) {
			player.DamagePlayer (60);
			enemy.DamageEnemy (60);
		}
		Cmd ("wait 0.5");
		Assert.Equal (1, Named ("PaczekCorpses(Clone)"));
		Assert.Equal (1, Named ("DonutCorpses(Clone)"));
		Assert.Equal (0, Count ("Enemy"));
		Cmd ("wait 5");
		Assert.Single (Regex.Matches (log.ToString (), "player killed!"));
		Assert.Single (Regex.Matches (log.ToString (), "enemy killed!"));
		Assert.Equal (1, Count ("Player"));
	}

	[Fact]
	public void HowtoShowsInTheFirstThreeRoundsOnly ()
	{
		Start (howto: true);
		// The enemy cap is cleared each round. A zero time scale after Cancel means the howto
		// paused the game, which is expected for rounds 1 to 3 but not round 4.
		for (int round = 1; round <= 4; round++) {
			GameMaster.instance.maxEnemiesOnMap = 0;
			Cmd ("press Cancel", "wait 5.5");
			Assert.Equal (round <= 3 ? 0 : 1, Time.timeScale);
			Cmd ("click GameMaster HideHowtoRecipe", "click GameMaster HideHowtoUpgrades", "click GameMaster HideHowtoAchievements");
			Cmd ("click GameMaster Restart", "wait 0.1");
		}
		// The showHowto preference counts the four rounds played.
		Assert.Equal (4, PlayerPrefs.GetInt ("showHowto"));
	}

	[Fact]
	public void EachGoalEarnsItsAchievementOnceAndNothingEarnsCarter ()
	{
		// Counters and goals pair by index. Each counter starts one below its goal, so the first
		// increment crosses the goal and the second must not show the message again.
		string[] counters = { "distanceTravelled", "jumps", "brokenBottles", "playedSeconds", "bakedDonuts", "collectedClocks", "collectedIngredients", "bakedEnemies" };
		int[] goals = { 5000, 1000, 100, 72000, 100, 100, 500, 100 };
		StartRound ();
		for (int i = 0; i < counters.Length; i++)
			GameStats.instance.Set (counters [i], goals [i] - 1);
		Assert.DoesNotContain (Host.Objects (), o => o.name == "AchievementMessage(Clone)");
		foreach (string counter in counters)
			GameStats.instance.Increment (counter);
		foreach (string counter in counters)
			GameStats.instance.Increment (counter);
		var titles = Host.Objects ().Where (o => o.name == "AchievementMessage(Clone)").Select (o => o.transform.GetChild (0).GetComponent<Text> ().text);
		Assert.Equal (new [] { "Runner", "Jumper", "Glazier", "Volunteer", "Baker", "Clockwiser", "Collecter", "FairDonut" }, titles);
		Assert.False (AchievementManager.instance.achievements ["Carter"].unlocked);
		Assert.Equal (8, AchievementManager.instance.achievements.Values.Count (a => a.unlocked));
	}

	[Fact]
	public void ASpearIsThrownOnlyWhileHeldAndSticksInAnEnemy ()
	{
		StartRound ();
		// A tap while the spear is not held must leave it unparented. The walk left then picks it
		// up.
		Cmd ("hold Fire1", "wait 0.2", "release Fire1");
		Spear spear = Find ("Spear").GetComponent<Spear> ();
		Assert.Null (spear.transform.parent);
		Walk (-1, 0.9f);
		Cmd ("wait 1.5");
		Assert.Equal ("Spear", PlayerObject.GetComponent<Player> ().playerStats.WeaponName);
		float from = spear.transform.position.x;
		Enemy enemy = SpawnEnemy (PlayerObject.transform.position.x - 7, true);
		// The loop polls every 0.02 seconds, at most 75 times (1.5 seconds), until the spear gets
		// a parent. The asserts then require that parent to be the enemy, the spear to have
		// travelled more than four units, and the enemy to be killed.
		Cmd ("mouse 100 300", "wait 0.1", "press Fire1");
		for (int i = 0; i < 75 && spear.transform.parent == null; i++)
			Cmd ("wait 0.02");
		Assert.Same (enemy.transform, spear.transform.parent);
		Assert.True (from - spear.transform.position.x > 4);
		Assert.True (enemy.enemyStats.Killed);
	}

	[Fact]
	public void ASpatulaSwingsAndHitsWhileHeld ()
	{
		StartRound ();
		Walk (-1, 0.6f);
		Assert.Equal ("Spatula", PlayerObject.GetComponent<Player> ().playerStats.WeaponName);
		Enemy enemy = SpawnEnemy (PlayerObject.transform.position.x - 1.2f, true);
		// Holding fire for half a second, with the enemy 1.2 units to the left, must set an
		// animator trigger and lower the enemy's health below 100.
		Cmd ("mouse 100 300", "hold Fire1", "wait 0.5", "release Fire1");
		Assert.NotEmpty (Find ("Spatula/Sprite").GetComponent<Animator> ().triggers);
		Assert.True (enemy.enemyStats.Health < 100);
	}
}
