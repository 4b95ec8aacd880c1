using UnityEngine;

/// <summary>
/// Hands stats to the web page that hosts the game.
/// </summary>
public class KongregateAPI
{
	public static void SubmitData (string name, int value)
	{
		Application.ExternalCall ("kongregate.stats.submit", name, value);
	}
}
