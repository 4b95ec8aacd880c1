using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Runs the example's own scene and loop in the stand-in, with a seeded Random, a temporary
/// PlayerPrefs file and the log captured.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly StringWriter log = new StringWriter ();
	protected readonly string prefs = System.IO.Path.GetTempFileName ();

	protected GameTest ()
	{
		Host.Output = log;
	}

	public void Dispose ()
	{
		Host.Output = Console.Out;
		File.Delete (prefs);
	}

	/// <summary>Starts a new run. Unless howto is asked for, the stored counter has the howto's three rounds behind it.</summary>
	protected void Start (bool howto = false, bool touch = false, string stored = "")
	{
		File.WriteAllText (prefs, (howto ? "" : "showHowto\t3\n") + stored);
		Scene.Start (prefs, 7, touch);
	}

	/// <summary>Starts a run, keeps enemies off the map (unless asked for) and skips the story with Cancel.</summary>
	protected void StartRound (int enemies = 0, int countdown = 240, string stored = "")
	{
		Start (stored: stored);
		GameMaster.instance.maxEnemiesOnMap = enemies;
		GameMaster.instance.gameCountdown = countdown;
		Cmd ("press Cancel");
	}

	protected static void Cmd (params string[] commands)
	{
		foreach (string c in commands)
			Program.Run (c);
	}

	protected static GameObject Find (string path) { return GameObject.Find (path); }

	protected static string Text (string path) { return Find (path)?.GetComponent<Text> ().text; }

	protected static int Count (string tag) { return GameObject.FindGameObjectsWithTag (tag).Length; }

	protected static int Named (string name) { return Host.Objects ().Count (g => g.name == name && g.activeInHierarchy); }

	protected static GameObject PlayerObject { get { return GameObject.FindGameObjectWithTag ("Player"); } }

	protected static Transform Point (float x, float y)
	{
		var point = new GameObject ("TestPoint");
		point.transform.position = new Vector3 (x, y, 0);
		return point.transform;
	}

	/// <summary>Spawns an ingredient; the test's own ingredients are not held to the map's cap.</summary>
	protected static void Spawn (string ingredient, float x, float y)
	{
		GameMaster.instance.maxIngredientsOnMap = 100;
		GameMaster.instance.SpawnIngredient (Point (x, y), ingredient);
	}

	/// <summary>Spawns one enemy beside the ones on the map, then keeps further ones away again. A still one does not move.</summary>
	protected static Enemy SpawnEnemy (float x, bool still = false)
	{
		GameMaster.instance.maxEnemiesOnMap = Count ("Enemy") + 1;
		GameMaster.instance.SpawnEnemy (Point (x, 0.5f));
		GameMaster.instance.maxEnemiesOnMap = 0;
		Enemy enemy = GameObject.FindGameObjectsWithTag ("Enemy").Last ().GetComponent<Enemy> ();
		enemy.GetComponent<EnemyAI> ().stopMoving = still;
		return enemy;
	}

	/// <summary>Holds Fire1 with the mouse on the enemy's side of the player until it dies or the time is up.</summary>
	protected static void Fight (Enemy enemy, float seconds)
	{
		Cmd ("hold Fire1");
		for (float t = 0; t < seconds && enemy && !enemy.enemyStats.Killed && PlayerObject; t += 0.1f)
			Cmd (enemy.transform.position.x > PlayerObject.transform.position.x ? "mouse 700 300" : "mouse 100 300", "wait 0.1");
		Cmd ("release Fire1");
	}

	/// <summary>Walks the player (Horizontal -1 or 1) for the given seconds.</summary>
	protected static void Walk (int direction, float seconds)
	{
		Cmd ("hold Horizontal " + direction, "wait " + seconds, "release Horizontal");
	}
}
