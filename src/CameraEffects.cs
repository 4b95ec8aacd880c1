/*
 * Coroutines that animate the vignette and chromatic aberration effect and shake the camera. They
 * use unscaled time, so they keep running when timeScale is 0. Start must run first to cache the
 * camera transform and the original effect values.
 */
using UnityEngine;
using System.Collections;
using UnityStandardAssets.ImageEffects ;

public class CameraEffects : MonoBehaviour {

	public Camera camMain;

	private Transform cameraTransform;
	private VignetteAndChromaticAberration vignette;
	private float originalChromaticAberration;
	private float originalVignetteIntensity;

	void Awake()
	{
		if(null == camMain)
		{
			camMain = Camera.main;		
		}
	}

	void Start () {
		cameraTransform = camMain.transform;
		vignette = camMain.GetComponent<VignetteAndChromaticAberration>();
		originalChromaticAberration = vignette.chromaticAberration;
		originalVignetteIntensity = vignette.intensity;
	}

	public IEnumerator ChromaticAberration(float target, float time)
	{
		while(time > 0.0f)
		{
			time -= Time.unscaledDeltaTime;
			// The remaining time is the lerp factor, so the value starts near target and ends at
			// the original; Lerp clamps to 1, so for times above 1 s the target holds until under
			// 1 s remains.
			vignette.chromaticAberration = Mathf.Lerp(originalChromaticAberration ,target, time);
			yield return null;
		}
	}

	public IEnumerator VignetteIntensity(float target, float time)
	{
		while(time > 0.0f)
		{
			time -= Time.unscaledDeltaTime;
			vignette.intensity = Mathf.Lerp(originalVignetteIntensity, target, time);
			yield return null;
		}
	}

	public IEnumerator Shake(float duration, float magnitude) 
	{
		float elapsed = 0.0f;
		Vector3 originalCamPos = cameraTransform.position;
		while (elapsed < duration) 
		{
			elapsed += Time.unscaledDeltaTime;
			
			float percentComplete = elapsed / duration;         
			// Damper stays 1 for the first 75% of the shake, then falls to 0; at 87.5%, 4 * 0.875
			// - 3 = 0.5, so damper is 0.5.
			float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);
			
			// map value to [-1, 1]
			float x = Random.value * 2.0f - 1.0f;
			float y = Random.value * 2.0f - 1.0f;
			x *= magnitude * damper;
			y *= magnitude * damper;
			
			cameraTransform.position = originalCamPos + new Vector3(x, y, 0.0f);
			
			yield return null;
		}
		// Restores the position held when the shake began.
		cameraTransform.position = originalCamPos;
	}
}
