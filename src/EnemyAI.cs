/*
 * Drives a pathfinding enemy from FixedUpdate: every updateRate seconds SearchTarget picks a
 * target and asks the Seeker for a path, and MovePath steers the character along it. The target is
 * the nearest tagged enemy within attackDistance (which also sets attack), else the nearest bakery
 * door if the Pocket child holds something, else the nearest unparented ingredient. The Seeker
 * answers asynchronously through OnPathComplete, which stores the path and resets currentWaypoint
 * to 0. Setting stopMoving clears the path and target until it is unset.
 */
using UnityEngine;
using Pathfinding;
using System;
using System.Collections.Generic;
using System.Linq;

[RequireComponent(typeof(Seeker))]
[RequireComponent(typeof(PlatformerCharacter2D))]
public class EnemyAI : MonoBehaviour {

	public Transform enemyTarget;
	/// <summary>
	/// Seconds between target searches and path requests.
	/// </summary>
	public float updateRate = 1f;

	public Path path;
	[HideInInspector]
	public float nextWaypointDistance = 3f;

	/* Jump */
	public LayerMask jumpOnlyOverLayer;
	/// <summary>
	/// Radius of the circle tested around groundPoint for jumpable ground.
	/// </summary>
	private float jumpPointRadius = .35f;

	/* Query */
	public bool stopMoving;
	public string[] tagsEnemy;

	/* Private variables */
	private Transform currentTarget;
	private Transform lastTarget;

	private Seeker seeker;
	private Rigidbody2D rb;
	private PlatformerCharacter2D character;

	private bool jump;
	public bool attack;

	[HideInInspector]
	public bool pathIsEnded;

	/// <summary>
	/// Index into path.vectorPath; advanced in MovePath once the enemy gets within
	/// nextWaypointDistance.
	/// </summary>
	private int currentWaypoint = 0;
	private bool searchingTarget;

	/* Timing */
	public float attackDistance = 5f;

	private float nextTimeToJump;
	private float nextTimeToCheckJump;
	private float nextTimeToSearchTarget;
	/// <summary>
	/// When the enemy is found standing still, another forced jump is allowed no sooner than 10
	/// seconds later.
	/// </summary>
	private float nextTimeToUnblock;

	public bool allowJump = true;
	public string tagNearestBakery = "PaczkisBakeryDoors";

	private Transform pocket;
	private Vector3 direction;

	private Transform jumpPoint;
	private Transform groundPoint;

	void Awake () {
		character = GetComponent<PlatformerCharacter2D>();

		// groundPoint is used by CheckJumpPoint; if pocket is missing, SearchTarget always falls
		// through to the ingredient branch.
		groundPoint = transform.FindChild("GroundCheck");
		jumpPoint = transform.FindChild("JumpPoint");
		pocket = transform.FindChild("Pocket");
	}

	void Start () {
		seeker = GetComponent<Seeker>();
		rb = GetComponent<Rigidbody2D>();
	}
	
	/// <summary>
	/// The pathIsEnded guard makes the clearing run once; MovePath sets pathIsEnded back to false
	/// only when a new path has waypoints left.
	/// </summary>
	private void StopMoving () {
		if (!pathIsEnded) {
			path = null;
			enemyTarget = null;
			pathIsEnded = true;
			character.StopMoving();
			attack = false;
		}
	}

	void FixedUpdate () {
		if (stopMoving) {
			StopMoving();
			return;
		}
		StartPathToTarget();
		MovePath();
	}

	private void StartPathToTarget () {
		// With updateRate 1 and a search at t=0.02, the next search happens after t=1.02.
		if (Time.time > nextTimeToSearchTarget) {
			SearchTarget();
			nextTimeToSearchTarget = Time.time + updateRate;
		}
	}

	private void SearchTarget () {
		attack = false;

		enemyTarget = FindNearestEnemy();

		// attack a near enemy, else carry ingredient to bakery, else fetch one
		if (enemyTarget && Vector2.Distance(transform.position, enemyTarget.position) <= attackDistance) {
			attack = true;
			currentTarget = enemyTarget;
		} else if (pocket && pocket.childCount >=1) {
			currentTarget = FindNearestBakery();
		} else {
			currentTarget = FindNearestIngredient();
		}

		// set path
		if (currentTarget) {
			// The path arrives later in OnPathComplete, so MovePath keeps following the old path
			// until then.
			seeker.StartPath(transform.position, currentTarget.position, OnPathComplete);
		}
	}

	private void MovePath () {
		// A velocity of exactly zero is treated as being stuck, so a jump is requested.
		if (Time.time > nextTimeToUnblock && rb.velocity == Vector2.zero) {
			jump = true;
			nextTimeToUnblock = Time.time + 10;
		}
		if (path == null) {
			return;
		}

		// Current waypoint is the path end
		if (currentWaypoint >= path.vectorPath.Count) {
			if (pathIsEnded) {
				return;
			}
			PathEnded();
			pathIsEnded = true;
			return;
		}

		pathIsEnded = false;

		direction = (path.vectorPath[currentWaypoint] - transform.position).normalized;
		// With a physics step of 0.02 the direction has length 1.
		direction *= 50f * Time.deltaTime;

		// Ground is only checked for jumps while the waypoint lies above the enemy.
		if(allowJump && direction.y > 0) CheckJumpPoint();

		// Paths shorter than 3 points hold the enemy in place, but it can still jump and attack.
		if (path.vectorPath.Count >= 3) {
			character.Move(new Vector2(direction.x, direction.y), false, jump, true, attack);
		} else {
			character.Move(Vector2.zero, false, jump, true, attack);
		}
		// A jump request lasts for one step only.
		jump = false;

		// Check if we are close enough to the next waypoint and skip to the next one
		float dist = Vector2.Distance(transform.position, path.vectorPath[currentWaypoint]);
		if (dist < nextWaypointDistance) {
			currentWaypoint++;
			return;
		}
	}

	/// <summary>
	/// Paths that failed are dropped, and the previous path stays in use.
	/// </summary>
	public void OnPathComplete (Path p) {
		if (!p.error) {
			path = p;
			currentWaypoint = 0;
		}
	}
	
	private void PathEnded () {
	}

	/* ALL COLLS */
	private GameObject[] FindGameObjectsWithTags(string[] tags){
		List <GameObject> list = new List<GameObject>();
		foreach(var tag in tags){
			list.AddRange(GameObject.FindGameObjectsWithTag(tag));
		}
		return list.ToArray();
    }

	/* FIND NEAREST */
	private Transform FindNearestEnemy () {
		return searchNearestWithGameobject(FindGameObjectsWithTags(tagsEnemy));
	}

	private Transform FindNearestIngredient () {
		return searchNearestWithTag("Ingredient", true);
	}

	private Transform FindNearestBakery () {
		return searchNearestWithTag(tagNearestBakery);
	}

	private Transform searchNearestWithTag (string tag, bool checkIfHaveParent=false) {
		return searchNearestWithGameobject(GameObject.FindGameObjectsWithTag(tag), checkIfHaveParent);
	}

	/// <summary>
	/// Returns null for an empty array. Squared distances order objects the same way as real
	/// distances without a square root, and on a tie the first object found wins.
	/// </summary>
	private Transform searchNearestWithGameobject (GameObject[] foundObjects, bool checkIfHaveParent=false) {
		float nearestDistanceSqr = Mathf.Infinity;
        Transform transformToReturn = null;

        foreach (GameObject tagged in foundObjects) {
            // Only used for ingredients, so an ingredient that is already parented to something,
            // such as a pocket, is not chosen.
            if (checkIfHaveParent && tagged.transform.parent != null) continue;
            
            Vector3 objectPos = tagged.transform.position;
            float distanceSqr = (objectPos - transform.position).sqrMagnitude;

            if (nearestDistanceSqr > distanceSqr) {
                transformToReturn = tagged.transform;
                nearestDistanceSqr = distanceSqr;
            }
        }

        return transformToReturn;
	}
	/* END FIND NEAREST*/

	/* Check jump */
	private void CheckJumpPoint () {
		if (Time.time > nextTimeToCheckJump) {
            // Checked at most once a second. Between checks, jump keeps whatever value it had.
            jump = Physics2D.OverlapCircle(groundPoint.position, jumpPointRadius, jumpOnlyOverLayer);
			nextTimeToCheckJump = Time.time + 1f;
		}
	}
}
