using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Counters kept in PlayerPrefs under their own key, so they outlast a restart and a new run. It is
/// the one place that earns achievements: a counter that reaches an achievement's goal earns it.
/// </summary>
public class GameStats : MonoBehaviour
{
	public static GameStats instance;

	// Goals from the achievements' texts. Nothing counts cart use, so Carter has no goal.
	static readonly Dictionary<string, KeyValuePair<string, int>> goals = new Dictionary<string, KeyValuePair<string, int>> {
		{ "distanceTravelled", new KeyValuePair<string, int> ("Runner", 5000) },
		{ "jumps", new KeyValuePair<string, int> ("Jumper", 1000) },
		{ "brokenBottles", new KeyValuePair<string, int> ("Glazier", 100) },
		{ "playedSeconds", new KeyValuePair<string, int> ("Volunteer", 72000) },
		{ "bakedDonuts", new KeyValuePair<string, int> ("Baker", 100) },
		{ "collectedClocks", new KeyValuePair<string, int> ("Clockwiser", 100) },
		{ "collectedIngredients", new KeyValuePair<string, int> ("Collecter", 500) },
		{ "bakedEnemies", new KeyValuePair<string, int> ("FairDonut", 100) }
	};

	void Awake ()
	{
		if (instance == null) {
			instance = this;
		} else if (instance != this) {
			Destroy (gameObject);
		}
	}

	/// <summary>
	/// Returns the new value.
	/// </summary>
	public int Increment (string key, int amount = 1)
	{
		int value = Get (key) + amount;
		Set (key, value);
		return value;
	}

	public int Get (string key)
	{
		return PlayerPrefs.GetInt (key);
	}

	public void Set (string key, int value)
	{
		PlayerPrefs.SetInt (key, value);
		KeyValuePair<string, int> goal;
		// EarnAchievement shows the popup only on the first unlock.
		if (goals.TryGetValue (key, out goal) && value >= goal.Value) {
			AchievementManager.instance.EarnAchievement (goal.Key);
		}
	}
}
