/*
 * Holds one achievement's description, sprite index and unlocked flag. The flag is saved in
 * PlayerPrefs under its name as 1 or 0, and the constructor reloads it.
 */
using UnityEngine;

public class Achievement {

	public string name;
	public string description;
	public bool unlocked;
	public int spriteIndex;

	public Achievement(string name, string description, int spriteIndex) {
		this.name = name;
		this.description = description;
		this.unlocked = false;
		this.spriteIndex = spriteIndex;
		GetAchievement ();
	}

	/// <summary>
	/// Returns true only when this call unlocks it, and false if it was already unlocked.
	/// </summary>
	public bool EarnAchievement() {
		if (!unlocked) {
			SetAchievement (true);
			return true;
		} else {
			return false;
		}
	}

	public void SetAchievement(bool value) {
		unlocked = value;
		PlayerPrefs.SetInt (name, value ? 1 : 0);
		PlayerPrefs.Save();
	}

	public void GetAchievement() {
		unlocked = PlayerPrefs.GetInt (name) == 1;
	}


}
