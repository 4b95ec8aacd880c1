/*
 * Fades the GUIText alpha from 1 at game start to 0 at four seconds, then destroys it.
 */
using UnityEngine;

public class fadingText : MonoBehaviour {
	private const float period = 4.0f;
	
	void Update() {
		if (Time.time > period) {
			Destroy(gameObject);
		}
		Color col = GetComponent<GUIText>().material.color;
		// At two seconds, progress is 0.5.
		float progress = Time.time / period;
		col.a = Mathf.Lerp(1.0f, 0.0f, progress);
		GetComponent<GUIText>().material.color = col;
	}
}
