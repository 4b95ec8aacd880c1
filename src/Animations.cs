/*
 * A singleton of coroutines that animate a Transform's rotation, scale or SpriteRenderer alpha
 * over time. Other scripts start them through Animations.instance. Each step waits for the end of
 * the frame, stops if the transform has been destroyed, and then applies the new value.
 */
using UnityEngine;
using System.Collections;

public class Animations : MonoBehaviour {

	private static Animations _instance;

	/// <summary>
	/// Finds an existing Animations in the scene if one is needed before Awake has set the
	/// instance.
	/// </summary>
	public static Animations instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = GameObject.FindObjectOfType<Animations>();
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}

	// Use this for initialization
	void Awake()
	{
		// The first copy to wake keeps itself across scene loads. Any later copy destroys its own
		// GameObject.
		if(_instance == null)
		{
			_instance = this;
			DontDestroyOnLoad(this);
		}
		else
		{
			if(this != _instance)
				Destroy(this.gameObject);
		}
	}

	public IEnumerator LerpRotate(Quaternion target, float time, Transform trans) {
		Quaternion originalRotation = trans.localRotation;
		float originalTime = time;
		while (time > 0.0f) {
			time -= Time.deltaTime;

			yield return new WaitForEndOfFrame ();
			if (!trans)
				yield break;
			// The time ratio counts down from 1 to 0, so Slerp moves from the original value
			// toward the target. With time 0.3, after 0.15 seconds the ratio is 0.5, which is
			// halfway. Slerp clamps a negative last ratio, so the motion ends on the target.
			trans.localRotation = Quaternion.Slerp (target, originalRotation, time/originalTime);
		}
	}

	public IEnumerator LerpScale(Vector3 target, float time, Transform trans) {
		Vector3 originalScale = trans.localScale;
		float originalTime = time;
		while (time > 0.0f) {
			time -= Time.deltaTime;

			yield return new WaitForEndOfFrame ();
			if (!trans)
				yield break;
			trans.localScale = Vector3.Slerp (target, originalScale, time/originalTime);
		}
	}

	public IEnumerator FadeSpriteToWhite(float targetAlpha, float aTime,Transform trans) {

		if (!trans)
			yield break;
		// The fade starts from the sprite's current alpha and moves toward targetAlpha.
		float originalAlpha = trans.GetComponent<SpriteRenderer>().color.a;

		// Each frame t grows by deltaTime/aTime, so the fade lasts about aTime seconds. For
		// example, with aTime 2 at 60 fps, t rises by about 0.0083 per frame.
		for (float t = 0.0f; t < 1.0f; t += Time.deltaTime/aTime)
		{
			Color newColor = new Color(255, 255, 255, Mathf.Lerp(originalAlpha, targetAlpha, t));

			yield return new WaitForEndOfFrame ();
			if (!trans)
				yield break;
			trans.GetComponent<SpriteRenderer>().color = newColor;        
		}

	}

	public IEnumerator FadeSpriteToBlack(float targetAlpha, float aTime,Transform trans)  {

		if (!trans)
			yield break;
		float originalAlpha = trans.GetComponent<SpriteRenderer>().color.a;

		for (float t = 0.0f; t < 1.0f; t += Time.deltaTime/aTime)
		{
			// Same steps as FadeSpriteToWhite, but with black as the colour.
			Color newColor = new Color(0, 0, 0, Mathf.Lerp(originalAlpha, targetAlpha, t));

			yield return new WaitForEndOfFrame ();
			if (!trans)
				yield break;
			trans.GetComponent<SpriteRenderer>().color = newColor;
		}

	}

}
