/*
 * Floating text popup that rises one unit per second and fades itself and its Shadow child to
 * transparent over time seconds, then destroys itself.
 */
using UnityEngine;
using System.Collections;

public class SnapMessage : MonoBehaviour
{
	TextMesh textMesh;
	TextMesh shadowTextMesh;

	public float time = 2;
	void Start ()
	{
		textMesh = GetComponent<TextMesh> ();
		shadowTextMesh = transform.FindChild ("Shadow").GetComponent<TextMesh> ();
		StartCoroutine (LerpAlpha (0, time, 255f, textMesh));
		StartCoroutine (LerpAlpha (0, time, 0f, shadowTextMesh));
		Destroy (this.gameObject, time);
	}

	void Update ()
	{
		transform.Translate (Vector3.up * Time.deltaTime);
	}
	
	IEnumerator LerpAlpha (float targetAlpha, float time, float grayscale, TextMesh textM)
	{
		if (!transform) {
			yield break; // check if transform exists
		}
		float originalAlpha = textM.color.a;
		// t advances by the frame's share of time, so with time 2 the fade takes about two
		// seconds; each color is applied after the frame ends, once the object is known to still
		// exist.
		for (float t = 0f; t < 1; t += Time.deltaTime / time) {
			Color newColor = new Color (grayscale, grayscale, grayscale, Mathf.Lerp (originalAlpha, targetAlpha, t));
			yield return new WaitForEndOfFrame (); // hack - updating in the end of frame 
			if (!transform) {
				yield break; // check again
			}
			textM.color = newColor;
		}		
	}

}
