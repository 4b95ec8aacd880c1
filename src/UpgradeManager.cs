/*
 * Single shared manager for upgrades. UpgradeToLevel shows an animated message for a level, plays
 * a sound and spawns that level's upgrade pickup at a random spawn point. ShowUpgradesList and
 * HideUpgradesList fill and empty a how-to panel with copies of every message. Both paths
 * instantiate the same messages prefab and take children from it. Spawn points are found in Start,
 * so SpawnUpgrade needs Start to have run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UpgradeManager : MonoBehaviour
{
	public static UpgradeManager instance;

	public Transform upgradesMessagesPrefab;
	GameObject guiUpgradesParent;
	private Transform generalGroupUpgrades;
	public Transform[] Upgrades;
	GameObject[] UpgradesSpawnPoints;
	Transform specialMessageCanvas;
	Transform upgradesMessages;
	AudioSource audioSource;
	public AudioClip upgradeSound;
	void Awake ()
	{
		// A second instance destroys its own object, leaving the first one as instance.
		if (instance == null) {
			instance = this;
		} else if (instance != this) {
			Destroy (gameObject);
		}
		guiUpgradesParent = GameObject.Find ("GuiCanvas/Howto/UpgradesHowto");
		guiUpgradesParent.SetActive (false);
		generalGroupUpgrades = guiUpgradesParent.transform.FindChild ("Mask/General");
		specialMessageCanvas = GameObject.Find ("SpecialMessageCanvas").transform;
	}


	void Start ()
	{
		audioSource = GetComponent<AudioSource> ();
		UpgradesSpawnPoints = GameObject.FindGameObjectsWithTag ("UpgradesSpawnPoint");
	}

	void Update ()
	{

	}

	void SpawnUpgrade (int level = 1)
	{		
		// Integer Random.Range excludes its maximum, so every spawn point can be chosen; level 1
		// spawns Upgrades[0].
		Transform point = UpgradesSpawnPoints [UnityEngine.Random.Range (0, UpgradesSpawnPoints.Length)].transform;
		Instantiate (Upgrades [level - 1], point.position, Quaternion.identity);
	}

	IEnumerator LerpRotateAndBack (Transform upgrade)
	{
		yield return StartCoroutine (Animations.instance.LerpRotate (Quaternion.Euler (0, 0, 10), 0.4f, upgrade));
		yield return StartCoroutine (Animations.instance.LerpRotate (Quaternion.Euler (0, 0, -10), 0.4f, upgrade));
		yield return StartCoroutine (Animations.instance.LerpRotate (Quaternion.Euler (0, 0, 2), 0.5f, upgrade));
	}

	public IEnumerator HideUpgradeMessage (Transform upgrade)
	{
		// The message stays for seven seconds, shrinks over 0.3 s and is destroyed at 1 s.
		yield return new WaitForSeconds (7f);
		StartCoroutine (Animations.instance.LerpScale (Vector3.zero, 0.3f, upgrade));
		Destroy (upgrade.gameObject, 1f);
	}

	public void UpgradeToLevel (int level)
	{
		upgradesMessages = Instantiate (upgradesMessagesPrefab);
		// Only child level-1 of the fresh copy is moved to the canvas. The rest go with the
		// instantiated copy.
		Transform messageCube = upgradesMessages.GetChild (level - 1);
		messageCube.gameObject.SetActive (true);
		messageCube.localScale = Vector3.zero;
		// Level 2 moves child index 1; passing false keeps the child's local values instead of its
		// world position.
		messageCube.SetParent (instance.specialMessageCanvas, false);
		Destroy (upgradesMessages.gameObject);
		if (audioSource) {
			audioSource.clip = upgradeSound;
			audioSource.Play ();
		}
		StartCoroutine (Animations.instance.LerpScale (new Vector3 (1, 1, 1), 0.5f, messageCube));
		StartCoroutine (LerpRotateAndBack (messageCube));
		StartCoroutine (HideUpgradeMessage (messageCube));
		SpawnUpgrade (level);
	}

	public void ShowUpgradesList ()
	{
		upgradesMessages = Instantiate (upgradesMessagesPrefab);
		List<Transform> children = new List<Transform> ();
		guiUpgradesParent.SetActive (true);
		// Children are listed first because reparenting while enumerating the transform would
		// change what the loop walks.
		foreach (Transform child in upgradesMessages) {
			children.Add (child);
		}
		children.ForEach (child => {
			child.SetParent (generalGroupUpgrades, false);
			child.gameObject.SetActive (true);
		});
	}

	public void HideUpgradesList ()
	{
		// Removes every message added by ShowUpgradesList, then hides the panel.
		if (instance.generalGroupUpgrades.childCount > 0) {
			List<GameObject> children = new List<GameObject> ();
			foreach (Transform child in instance.generalGroupUpgrades) {
				children.Add (child.gameObject);
			}
			children.ForEach (child => {
				Destroy (child); 
			});
		}
		instance.guiUpgradesParent.SetActive (false);
	}
}
