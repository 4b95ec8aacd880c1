// The host's part: Unity's player loop. It starts the game in the stand-in and runs 0.02 s frames,
// fed by commands on standard input, one a line; end of input quits.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives the game from text: each input line becomes held or pressed input, a mouse move, a method
/// call or a batch of engine frames, and Show prints what the screen would hold.
/// </summary>
public static class Program
{
	public const string Usage = "commands: wait S | hold NAME [VALUE] | release NAME | press NAME | mouse X Y [down|up] | click OBJECT METHOD | show";

	public static int Main (string[] args)
	{
		// Without --seed the seed changes from run to run; --seed 7 passes 7 through Scene.Start
		// to Random, so a run can be repeated.
		int seed = Environment.TickCount;
		int at = Array.IndexOf (args, "--seed");
		if (at >= 0)
			seed = int.Parse (args [at + 1]);
		Scene.Start ("game.prefs", seed, args.Contains ("--touch"));
		Console.WriteLine (Usage);
		string line;
		// The loop stops at end of input, or once Application.Quit has set QuitRequested.
		while (!Host.QuitRequested && (line = Console.ReadLine ()) != null)
			Run (line);
		// Written here as well, so prefs changed in a session that never quit still reach the
		// file.
		PlayerPrefs.Save ();
		return 0;
	}

	static float Number (string s) { return float.Parse (s, CultureInfo.InvariantCulture); }

	/// <summary>Carries out one command.</summary>
	public static void Run (string command)
	{
		string[] w = command.Split (new [] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0)
			return;
		switch (w [0]) {
		case "wait":
			Host.Run (Number (w [1]));
			break;
		case "hold":
			Host.Hold (w [1], w.Length > 2 ? Number (w [2]) : 1);
			break;
		case "release":
			Host.Release (w [1]);
			break;
		case "press":
			// A press lasts one frame: this frame reads it, then Input.EndFrame releases it.
			Host.Press (w [1]);
			Host.Frame ();
			break;
		case "mouse":
			// A fourth word of down presses the left button, any other fourth word lets it go, and
			// no fourth word leaves the button as it is.
			Host.Mouse (Number (w [1]), Number (w [2]), w.Length > 3 ? w [3] == "down" : (bool?)null);
			break;
		case "click":
			Click (w [1], w [2]);
			break;
		case "show":
			Console.Write (Show ());
			break;
		default:
			Console.WriteLine (Usage);
			break;
		}
	}

	/// <summary>A UI button: calls the public method of a script on the named object.</summary>
	static void Click (string objectName, string method)
	{
		GameObject go = GameObject.Find (objectName);
		// Only scripts on the named object itself count, not those on its children; the first with
		// a public parameterless method of that name is the one called.
		MonoBehaviour script = go == null ? null : go.GetComponentsInChildren<MonoBehaviour> ()
			.FirstOrDefault (m => m.gameObject == go && m.GetType ().GetMethod (method, Type.EmptyTypes) != null);
		if (script == null) {
			Console.WriteLine ("no " + objectName + " with " + method);
			return;
		}
		try {
			script.GetType ().GetMethod (method, Type.EmptyTypes).Invoke (script, null);
		} catch (TargetInvocationException e) {
			// Reflection wraps whatever the method throws; the inner message is logged as an error
			// and the session goes on.
			Debug.LogError (e.InnerException.Message);
		}
	}

	/// <summary>
	/// Builds the full path from the root, e.g. GuiCanvas/Play/Hud/ShowTime.
	/// </summary>
	static string PathOf (Transform t) { return t.parent == null ? t.name : PathOf (t.parent) + "/" + t.name; }

	/// <summary>What the player sees: the UI texts, the counts, the player, the time scale.</summary>
	public static string Show ()
	{
		var text = new System.Text.StringBuilder ();
		// Only active objects with a Text are listed; line breaks become " / " so each object
		// stays on one output line.
		foreach (GameObject go in Host.Objects ().Where (g => g.activeInHierarchy && g.GetComponent<Text> () != null))
			text.AppendLine (PathOf (go.transform) + ": " + go.GetComponent<Text> ().text.Replace ("\n", " / "));
		foreach (string tag in new [] { "Player", "Enemy", "Ally", "Ingredient", "Clock" })
			text.Append (tag + " " + GameObject.FindGameObjectsWithTag (tag).Length + "  ");
		text.AppendLine ();
		GameObject player = GameObject.FindGameObjectWithTag ("Player");
		if (player != null)
			text.AppendLine ("player at " + (Vector2)player.transform.position + ", health " + player.GetComponent<Player> ().playerStats.Health
			+ ", pocket " + player.GetComponent<Pocket> ().itemsCount);
		text.AppendLine ("timeScale " + Time.timeScale);
		return text.ToString ();
	}
}
