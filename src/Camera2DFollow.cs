/*
 * Moves the camera smoothly after a target, looking ahead in the direction of horizontal motion.
 * When the target is gone, Update only searches for an object tagged "Player", at most once per
 * second. Start needs a target to be set already.
 */
using UnityEngine;

public class Camera2DFollow : MonoBehaviour
{
	public Transform target;
	public float damping = 1;
	public float lookAheadFactor = 3;
	public float lookAheadReturnSpeed = 0.5f;
	public float lookAheadMoveThreshold = 0.1f;
	public float offsetY;
    
	private float offsetZ;
	private Vector3 lastTargetPosition;
	private Vector3 currentVelocity;
	private Vector3 lookAheadPos;

	private float nextTimeToSearch;

	// Use this for initialization
	void Start ()
	{
		lastTargetPosition = target.position;
		// Keeps the camera's starting depth offset from the target.
		offsetZ = (transform.position - target.position).z;
		// Detaching stops the camera from inheriting the target's motion directly.
		transform.parent = null;
	}

	void FindPlayer ()
	{
		if (nextTimeToSearch <= Time.time) {
			GameObject searchResult = GameObject.FindGameObjectWithTag ("Player");
			if (searchResult != null)
				target = searchResult.transform;
			nextTimeToSearch = Time.time + 1f;
		}
	}


	// Update is called once per frame
	void Update ()
	{
		if (target == null) {
			FindPlayer ();
			return;
		}
		float xMoveDelta = (target.position - lastTargetPosition).x;
		// only update lookahead pos if accelerating or changed direction
		bool updateLookAheadTarget = Mathf.Abs (xMoveDelta) > lookAheadMoveThreshold;
		if (updateLookAheadTarget) {
			// For example, moving right by more than 0.1 units in a frame sets the look-ahead 3
			// units to the right.
			lookAheadPos = lookAheadFactor * Vector3.right * Mathf.Sign (xMoveDelta);
		} else {
			// Otherwise the look-ahead returns toward zero at 0.5 units per second.
			lookAheadPos = Vector3.MoveTowards (lookAheadPos, Vector3.zero, Time.deltaTime * lookAheadReturnSpeed);
		}
		Vector3 aheadTargetPos = target.position + lookAheadPos + Vector3.forward * offsetZ + Vector3.down * offsetY;
		// damping is the approximate time SmoothDamp takes to reach the look-ahead point.
		Vector3 newPos = Vector3.SmoothDamp (transform.position, aheadTargetPos, ref currentVelocity, damping);
		transform.position = newPos;

		lastTargetPosition = target.position;
	}
}
