using UnityEngine;

[RequireComponent (typeof(PlatformerCharacter2D))]
public class Platformer2DUserControl : MonoBehaviour
{
	PlatformerCharacter2D character;
	bool jump;

	void Awake ()
	{
		character = GetComponent<PlatformerCharacter2D> ();
	}

	void Update ()
	{
		// Read in Update so a press between two physics steps is not lost.
		if (!jump) {
			jump = Input.GetButtonDown ("Jump");
		}
	}

	void FixedUpdate ()
	{
		if (character.Move (new Vector2 (Input.GetAxis ("Horizontal"), 0), false, jump, false, false)) {
			GameStats.instance.Increment ("jumps");
		}
		jump = false;
	}
}
