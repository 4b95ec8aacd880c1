using UnityEngine;

/// <summary>
/// Runs and jumps a character. The player's arm mirrors itself (ArmRotation), so only AI
/// characters turn their body to face the way they move.
/// </summary>
public class PlatformerCharacter2D : MonoBehaviour
{
	public float maxSpeed = 5f;
	public float jumpForce = 400f;
	public LayerMask whatIsGround;

	const float groundedRadius = .1f;
	Transform groundCheck;
	Rigidbody2D rb;
	bool facingRight = true;
	bool stopped;

	void Awake ()
	{
		groundCheck = transform.FindChild ("GroundCheck");
		rb = GetComponent<Rigidbody2D> ();
	}

	/// <summary>
	/// Returns true when the character jumps.
	/// </summary>
	public bool Move (Vector2 move, bool crouch, bool jump, bool faceMoveDirection, bool attack)
	{
		if (stopped) {
			return false;
		}
		rb.velocity = new Vector2 (move.x * maxSpeed, rb.velocity.y);

		if (faceMoveDirection && (move.x > 0 && !facingRight || move.x < 0 && facingRight)) {
			Flip ();
		}

		// A jump only starts from the ground.
		if (jump && Physics2D.OverlapCircle (groundCheck.position, groundedRadius, whatIsGround)) {
			rb.AddForce (new Vector2 (0f, jumpForce));
			return true;
		}
		return false;
	}

	/// <summary>
	/// Halts the character for good.
	/// </summary>
	public void StopMoving ()
	{
		stopped = true;
		rb.velocity = new Vector2 (0, rb.velocity.y);
	}

	void Flip ()
	{
		facingRight = !facingRight;
		Vector3 scale = transform.localScale;
		scale.x *= -1;
		transform.localScale = scale;
	}
}
