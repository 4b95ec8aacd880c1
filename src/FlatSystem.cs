/*
 * Switches a flat between occupied and unoccupied through 2D trigger events. When a player enters,
 * the flat moves to z 0.5, its lamp turns on and the switch sound plays. When the player leaves,
 * it returns to z -2.1 with the lamp off. Enemies or allies entering a flat that is not occupied
 * show the Windows object until one of them leaves.
 */
using UnityEngine;
using System.Collections;

public class FlatSystem : MonoBehaviour {
	private Transform fog;
	private Light lamp;
	private Transform windows;

	private bool occupied;
	private bool markOccupied;

	public AudioClip switchSound;
	private AudioSource audioSource;

	void Awake () {
		
	}
	
	// Use this for initialization
	void Start () {

		audioSource = GetComponent<AudioSource>();

		fog = transform.FindChild("Fog");
		lamp = transform.FindChild("Lamp").FindChild("Lamp").FindChild("LampLight").GetComponent<Light>();
		windows = transform.FindChild("Windows");

		// Every flat starts unoccupied, with its lamp off.
		Unoccupied();
	}

	/// <summary>
	/// The delay is in whole seconds, and with 0 the flat becomes unoccupied at once without
	/// yielding.
	/// </summary>
	IEnumerator DelayUnoccupied(int delay=0){
		if(delay > 0) yield return new WaitForSeconds(delay);

		Unoccupied();
	}

	private void Occupied(){
		transform.localPosition = new Vector3(
			transform.localPosition.x,
			transform.localPosition.y,
			0.5f
		);

		lamp.enabled = true;
		occupied = true;

		switchOnSound();
	}

	private void Unoccupied(){
		transform.localPosition = new Vector3(
			transform.localPosition.x,
			transform.localPosition.y,
			-2.1f
		);

		lamp.enabled = false;
		occupied = false;
	}

	private void MarkOccupied(){
		windows.gameObject.SetActive(true);
		markOccupied = true;
	}

	private void MarkUnoccupied(){
		windows.gameObject.SetActive(false);
		markOccupied = false;
	}

	private void switchOnSound(){
		if(audioSource){
			audioSource.clip = switchSound;
			// A high pitch between 1.2 and 1.3 marks switching on.
			audioSource.pitch = Random.Range(1.2f, 1.3f);
			audioSource.Play();
		}
	}

	private void switchOffSound(){
		if(audioSource){
			audioSource.clip = switchSound;
			audioSource.pitch = Random.Range(0.7f, 0.8f);
			audioSource.Play();
		}
	}

	void OnTriggerEnter2D (Collider2D item) {
		if (!occupied && item.tag=="Player") {
			Occupied();
		} else if(!markOccupied && !occupied) {
			if (item.tag=="Enemy" || item.tag=="Ally") {
				MarkOccupied();
			}
		}
	}

	void OnTriggerExit2D (Collider2D item) {
		if (occupied && item.tag=="Player") {
			// Called with the default delay of 0, so the flat becomes unoccupied immediately.
			StartCoroutine(DelayUnoccupied());
		} else if(markOccupied){
			if (item.tag=="Enemy" || item.tag=="Ally") {
				MarkUnoccupied();
			}
		}
	}
}
