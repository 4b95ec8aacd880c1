/*
 * Debug toggles read every frame. F1 turns camera following on or off, F2 switches the time scale
 * between 1 and 0.5, F3 toggles the camera's PointLight child, and F4 hides or shows the HUD. Each
 * key flips its own bool, which records the current state. The attribute class only accepts a type
 * in its constructor and stores nothing.
 */
using UnityEngine;
 
public sealed class MonoPInvokeCallbackAttribute : System.Attribute {
    public MonoPInvokeCallbackAttribute(System.Type type) {}
}
 
public class SceneMaster : MonoBehaviour
{
    private bool f1;
    private bool f2;
    private bool f3;
    private bool f4;
    bool playerFollowing = true;
    bool timeScaled = false;
    bool pointLightActive = true;
    bool hudActive = true;
	GameObject playerObject;
	GameObject pointLight;
	GameObject hud;
	RectTransform hudRectTransform;

    Camera2DFollow cameraFollow;
    
    void Awake ()
    {
		hud = GameObject.Find ("GuiCanvas/Play/Hud");
    }

	void Start() {
		// The main camera must carry a Camera2DFollow and have a child named PointLight.
		cameraFollow = Camera.main.GetComponent<Camera2DFollow> ();
		pointLight = Camera.main.transform.FindChild ("PointLight").gameObject;
		playerObject = GameObject.FindGameObjectWithTag ("Player");
		hudRectTransform = hud.GetComponent<RectTransform> ();
	}
    void Update()
    {	
        // GetKeyDown is true only in the frame the key goes down, so holding a key toggles just
        // once.
        f1 = Input.GetKeyDown(KeyCode.F1);
        f2 = Input.GetKeyDown(KeyCode.F2);
        f3 = Input.GetKeyDown(KeyCode.F3);
        f4 = Input.GetKeyDown(KeyCode.F4);
   

        if (f1 && playerFollowing)
        {
            cameraFollow.enabled = false;
            playerFollowing = false;
        }
        else if (f1 && !playerFollowing)
        {
            cameraFollow.enabled = true;
            playerFollowing = true;
        }
        if (f2 && timeScaled)
        {  
            Time.timeScale = 1;
            timeScaled = false;
        }
        else if (f2 && !timeScaled)
        {           
            Time.timeScale = 0.5f;
            timeScaled = true;
        }
        if (f3 && pointLightActive)
        {
            pointLight.SetActive(false);
            pointLightActive = false;
        }
		else if (f3 && !pointLightActive)
		{

            pointLight.SetActive(true);
            pointLightActive = true;
		}
		if (f4 && hudActive)
		{
			// Scaling to zero hides the HUD while leaving it active.
			hudRectTransform.localScale = Vector3.zero;
			hudActive = false;
		}
        else if (f4 && !hudActive)
		{

			hudRectTransform.localScale = Vector3.one;
			hudActive = true;
		}
    }
}
