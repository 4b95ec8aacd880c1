/*
 * Runs a bakery that takes ingredients from carriers standing in its trigger and tries to bake
 * every 5 seconds. OnTriggerStay2D empties a carrier's Pocket into the warehouse counts,
 * BakeOfAvailableIng checks those counts against the recipe and deducts them, and Baking switches
 * smoke, windows and sound and reports each bake to GameMaster by the bakery's tag. Items are
 * counted by name without "(Clone)", so every item name must be a recipe key.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityStandardAssets.ImageEffects;

public class BakerySystem : MonoBehaviour
{
	public AudioClip fryingSound;
	public AudioClip switchSound;

	private AudioSource audioSource;

	private Transform bakeryWarehouse;
	private ParticleSystem houseSmokeParticle;
	private GameObject windows;
	private LayerMask noCollisionLayer;
	private bool enoughToBake;
	private string missingIngredient;

	/// <summary>
	/// Amounts used per bake. Each delivered item adds 1 to its stock, so one flour covers a bake
	/// and leaves 0.7.
	/// </summary>
	private Dictionary<string,float> recipe = new Dictionary<string,float> ();
	private Dictionary<string,float> warehouse = new Dictionary<string,float> ();

	private float nextTimeToDrop;

	private void Awake ()
	{
		recipe.Add ("Flour", 0.3f);
		recipe.Add ("Eggs", 0.1f);
		recipe.Add ("Sugar", 0.3f);
		recipe.Add ("Milk", 0.2f);
		recipe.Add ("Yeast", 0.1f);

		warehouse.Add ("Flour", 0f);
		warehouse.Add ("Eggs", 0f);
		warehouse.Add ("Sugar", 0f);
		warehouse.Add ("Milk", 0f);
		warehouse.Add ("Yeast", 0f);

		// NameToLayer gives a layer index, not a bit mask; it is later assigned straight to
		// gameObject.layer.
		noCollisionLayer = LayerMask.NameToLayer ("NoCollision");
	}

	void Start ()
	{
		audioSource = GetComponent<AudioSource> ();
		audioSource.clip = fryingSound;

		bakeryWarehouse = transform.FindChild ("Warehouse");
		houseSmokeParticle = transform.FindChild ("HouseSmoke").gameObject.GetComponent<ParticleSystem> ();
		windows = transform.FindChild ("Windows").gameObject;

		StartCoroutine (BakeOfAvailableIng ());
		// Called with the default false, so the bakery starts idle with smoke, windows and sound
		// off.
		Baking ();
	}

	IEnumerator BakeOfAvailableIng ()
	{
		// Each check waits 5 s; the coroutine starts a fresh copy of itself at the end rather than
		// looping.
		yield return new WaitForSeconds (5f);
		missingIngredient = null;
		if (warehouse.Count > 0) {
			Dictionary<string,float> warehouseCopy = new Dictionary<string, float> (warehouse);

			enoughToBake = false;
			// The check stops at the first ingredient that falls short and names it in
			// missingIngredient; for example, Flour at 0.2 gives 0.2 - 0.3 = -0.1, so Flour is
			// missing.
			foreach (KeyValuePair<string,float> ingredient in recipe) {
				float diff = warehouseCopy [ingredient.Key] - recipe [ingredient.Key];
				if (diff >= 0) {
					enoughToBake = true;
				} else {
					enoughToBake = false;
					missingIngredient = ingredient.Key;
					break;
				}
			}

			if (enoughToBake) {
				foreach (KeyValuePair<string,float> ingredient in recipe) {
					// Stock is deducted only after every ingredient has passed, so a failed check
					// never removes part of a batch.
					warehouse [ingredient.Key] = warehouseCopy [ingredient.Key] - recipe [ingredient.Key];
				}
				Baking (true);
				if (transform.tag == "DonutsBakery") {
					StartCoroutine (GameMaster.instance.ShowBakeryInfo (missingIngredient, true));
				}
			} else {
				if (transform.tag == "DonutsBakery") {
					StartCoroutine (GameMaster.instance.ShowBakeryInfo (missingIngredient, false));
				}
				// The missing ingredient is reported to GameMaster to spawn.
				GameMaster.instance.SpawnIngredient (null, missingIngredient);
				Baking (false);
			}
		}
		// Starts the next cycle; the current coroutine ends right after.
		StartCoroutine (BakeOfAvailableIng ());
	}

	void Baking (bool make = false)
	{
		// Smoke is emitted only while baking.
		houseSmokeParticle.enableEmission = make;

		if (make) {
			windows.SetActive (true);
			audioSource.Play ();

			if (transform.tag == "DonutsBakery") {
				GameMaster.instance.BakedDonut ();
			}
			if (transform.tag == "PaczkisBakery") {
				GameMaster.instance.BakedEnemy ();
			}
		} else {
			audioSource.Stop ();
			windows.SetActive (false);
		}
	}

	void OnTriggerStay2D (Collider2D coll)
	{
		// Drops are rate limited to one batch per 0.3 s; the wait starts only when a carrier has
		// unloaded something, so an empty one does not hold up the others.
		if (Time.time > nextTimeToDrop) {
			if (coll.tag == "Player" || coll.tag == "Ally" || coll.tag == "Enemy" || coll.name.Contains ("Cart")) {
				Pocket pocket = coll.GetComponent<Pocket> ();
				if (pocket) {
					Transform[] items = pocket.DropItems (0f);
					foreach (Transform item in items) {
						// Children named "Pocket" are skipped.
						if (item.name == "Pocket") {
							continue;			
						}
						nextTimeToDrop = Time.time + 0.3f;
						item.parent = bakeryWarehouse;

						// Removes the "(Clone)" suffix from instantiated items, so "Eggs(Clone)"
						// counts as Eggs; a name not in the warehouse throws KeyNotFoundException
						// on the increment.
						string itemRemoveClone = item.name.Split (new string[]{ "(Clone)" }, System.StringSplitOptions.None) [0];
						warehouse [itemRemoveClone]++;
						// The item is put on the NoCollision layer, faded and destroyed after 2 s.
						item.gameObject.layer = noCollisionLayer;

						StartCoroutine (Animations.instance.FadeSpriteToBlack (0.1f, 0.5f, item));
						Destroy (item.gameObject, 2f);

						if (coll.tag == "Player") {
							GameStats.instance.Increment ("collectedIngredients", 1);
						}
					}
				}
			}
		}
	}


}
