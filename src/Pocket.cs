/*
 * Holds up to three collected ingredients as children of a Pocket child object. Each new item is
 * chained to an earlier body with a limited hinge joint, so the stack sways. DropItems returns the
 * items to normal physics. Player calls AddItem on collision and DropItems on death.
 */
using UnityEngine;
using System.Collections;

public class Pocket : MonoBehaviour
{
	[HideInInspector]
	public
	Transform pocket;
	HingeJoint2D hj;
	Rigidbody2D rb;
	LayerMask pocketLayer;
	LayerMask defaultLayer;
	LayerMask noCollisionLayer;

	/// <summary>
	/// itemsCount counts the pocket's children, so once there are three children AddItem does
	/// nothing.
	/// </summary>
	int
		maxItems = 3;
	
	void Awake ()
	{
		pocketLayer = LayerMask.NameToLayer ("Pocket");
		defaultLayer = LayerMask.NameToLayer ("Default");
		pocket = transform.FindChild ("Pocket");

		noCollisionLayer = LayerMask.NameToLayer ("NoCollision");
	}

	public int itemsCount { // how many items in bagpack
		get {
			if (pocket == null) { 
				return 0;
			} else {
				return pocket.childCount;
			}
		}
	}

	public void AddItem (Transform item)
	{ // push item to the bagpack
		if (pocket != null && itemsCount < maxItems && item.tag == "Ingredient") {
			item.parent = pocket;
			item.localRotation = Quaternion.identity;
			item.localPosition = new Vector2 (0.1f, .1f);
			item.GetComponent<Collider2D> ().isTrigger = true;
			item.gameObject.layer = pocketLayer;
			
			item.GetComponent<Collider2D> ().isTrigger = false;
			rb = item.GetComponent<Rigidbody2D> ();
			rb.mass = 0;
			// itemsCount already includes this item, so the first item gets gravity 0, the second
			// -3 and the third -4.5, which pulls later items upward.
			rb.gravityScale = itemsCount == 1 ? 0 : -1.5f * itemsCount;
			rb.isKinematic = false;
			
			Rigidbody2D[] rbs = pocket.GetComponentsInChildren<Rigidbody2D> ();
			hj = item.gameObject.AddComponent<HingeJoint2D> ();
			
			// The joint links to entry itemsCount-1 of the pocket's rigidbody list, so the third
			// item links to index 2, with limits of -4 to +4 degrees.
			hj.connectedAnchor = itemsCount == 1 ? new Vector2 (0f, 0f) : new Vector2 (0f, .5f);
			hj.connectedBody = rbs [itemsCount - 1];
			
			JointAngleLimits2D limits = hj.limits;
			limits.min = -4;
			limits.max = +4;
			hj.limits = limits;
		}
	}

	void DropOneItem (Transform item, float cooldown = 0)
	{
		item.parent = null;
		item.GetComponent<Rigidbody2D> ().isKinematic = false;
		Rigidbody2D rb = item.GetComponent<Rigidbody2D> ();
		rb.mass = 1;
		rb.gravityScale = 1;
		item.gameObject.layer = defaultLayer;
		// With a cooldown, the item ignores collisions until Cooldown restores the default layer.
		if (cooldown > 0) {
			item.gameObject.layer = noCollisionLayer;
			StartCoroutine (Cooldown (item, cooldown));
		}
		Destroy (item.GetComponent<HingeJoint2D> ());
	}

	public Transform[] DropItems (float cooldown = 0)
	{
		if (pocket == null) { // nothing to return
			return new Transform[]{ };
		}
		// The pocket and its own items: what hangs on an item goes with that item.
		Transform[] children = new Transform[pocket.childCount + 1];
		// Filling the array before any DropOneItem call detaches a child keeps the GetChild
		// indices from shifting; callers get the pocket back at index 0.
		children [0] = pocket;
		for (int i = 1; i < children.Length; i++)
			children [i] = pocket.GetChild (i - 1);
		
		foreach (Transform t in children) {
			// The array includes the pocket itself.
			if (t.name == "Pocket") { // skipping pocket transform
				continue;
			}// returning item back to the game
			DropOneItem (t, cooldown);
		}
		
		return children; // returing all items
	}

	IEnumerator Cooldown (Transform item, float cooldown = 0)
	{
		yield return new WaitForSeconds (cooldown);
		item.gameObject.layer = defaultLayer;
	}

}
