using UnityEngine;

/// <summary>
/// The pause menu panel GuiCanvas/Menu.
/// </summary>
public class Menu : MonoBehaviour
{
	GameObject menu;

	void Start ()
	{
		// Hidden in Start, not Awake: AchievementManager looks up GuiCanvas/Menu/Achievements in Awake.
		menu = GameObject.Find ("GuiCanvas/Menu");
		menu.SetActive (false);
	}

	/// <summary>
	/// Shows the panel when hidden and hides it when shown; true when it is now shown.
	/// </summary>
	public bool Toggle ()
	{
		menu.SetActive (!menu.activeSelf);
		return menu.activeSelf;
	}
}
