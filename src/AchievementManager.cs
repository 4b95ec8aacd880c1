/*
 * Registers nine achievements in Awake, keyed by title, and gives each a PlayerPrefs key built
 * from this object's name. EarnAchievement unlocks one by title. Only the first time, it pops up a
 * message under SpecialMessageCanvas that scales in, plays the sound and is removed about seven
 * seconds later. ShowAchievements and ShowAchievementsHowto rebuild a row of prefab entries in
 * their panel's General group, and each first calls its matching Hide method to clear old rows.
 * Awake finds both panels by path, so they must exist in the scene when this wakes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class AchievementManager : MonoBehaviour {

	/// <summary>
	/// Set by the first manager to run Awake. The Show and Hide methods reach the panels through
	/// it.
	/// </summary>
	public static AchievementManager instance;
	public GameObject achievementPrefab;
	public Sprite[] sprites;
	public GameObject achievementMessage;
	public AudioClip achievementSound;
	/// <summary>
	/// Keyed by the plain title, while each Achievement stores the prefixed PlayerPrefs key. Adding
	/// a title twice throws from Dictionary.Add.
	/// </summary>
	public Dictionary<string,Achievement> achievements =  new Dictionary<string,Achievement>();
	GameObject guiAchievementsParent;
	GameObject guiAchievementsParentHowto;
	Transform generalGroup;
	Transform generalGroupHowto;
	AudioSource audioSource;
	public Sprite unlockedSprite;

	void Awake() {        

		if (instance == null){
			instance = this;
		}      
			
		else if(instance != this){
			Destroy(gameObject);
		}

		guiAchievementsParent = GameObject.Find ("GuiCanvas/Menu/Achievements");

		generalGroup = guiAchievementsParent.transform.FindChild("Mask/General");

        guiAchievementsParentHowto = GameObject.Find("GuiCanvas/Howto/AchievementsHowto");

        generalGroupHowto = guiAchievementsParentHowto.transform.FindChild("Mask/General");

        // The howto panel starts hidden until ShowAchievementsHowto activates it.
        guiAchievementsParentHowto.SetActive (false);

		// Every achievement uses sprite index 0, so all locked rows show sprites[0].
		CreateAchievement ("Runner","Run 5000 meters here and there",0);
		CreateAchievement ("Jumper","Jump 1000 times somewhere, on something",0);
		CreateAchievement ("Glazier","Break 100 bottles, whisky, wodka, doesn`t matter",0);
		CreateAchievement ("Volunteer","Collecting Ingredients for 20 hours",0);
		CreateAchievement ("Baker","Bake 100 Donuts",0);
		CreateAchievement ("Carter","Use cart to transport necessary Ingredients",0);
		CreateAchievement ("Clockwiser","Collect 100 clocks to save night time",0);
		CreateAchievement ("Collecter","Take 500 Ingredients to the Bakery",0);
		CreateAchievement ("FairDonut","Let enemy bake 100 Ponchkis!",0);
	}

	void Start () {
		audioSource = GetComponent<AudioSource> ();
	}

	void Update () {
	
	}

	public void EarnAchievement(string title) {
		// An unknown title throws KeyNotFoundException. An already unlocked title returns false
		// here, so no message is shown.
		if (achievements [title].EarnAchievement ()) {

			GameObject message = Instantiate (achievementMessage);
			// Starts at zero scale so that LerpScale grows it to full size over 0.3 seconds.
			message.transform.localScale = Vector3.zero;
			message.transform.SetParent (GameObject.Find ("SpecialMessageCanvas").transform, false);

			// The message prefab needs its children in this order: title Text, description Text,
			// then Image.
			message.transform.GetChild (0).GetComponent<Text> ().text = title;
			message.transform.GetChild (1).GetComponent<Text> ().text = achievements [title].description;
			message.transform.GetChild (2).GetComponent<Image> ().sprite = unlockedSprite;
			// Stays null if the object has no AudioSource or if Start has not run yet. In either
			// case the sound is skipped.
			if (audioSource) {
				audioSource.clip = achievementSound;
				audioSource.Play ();
			}
			StartCoroutine(Animations.instance.LerpScale (new Vector3 (1f, 1f, 1f), 0.3f, message.transform));
			StartCoroutine (HideAchievement (message));
		}
	}

	public IEnumerator HideAchievement(GameObject achievement) {
		// After 7 seconds the message shrinks over 0.3 seconds. The one-second delay on Destroy
		// leaves time for that shrink to finish.
		yield return new WaitForSeconds(7);
		StartCoroutine(Animations.instance.LerpScale (Vector3.zero, 0.3f, achievement.transform));
		Destroy (achievement,1);	
	}

	public void CreateAchievement(string title, string description, int spriteIndex) {
		// For example, a manager object named "Manager" with the title "Runner" saves under the
		// key "Manager_Runner".
		Achievement value = new Achievement (gameObject.name + "_" + title, description, spriteIndex);
		achievements.Add (title, value);
	}

    public void ShowAchievements()
    {

		// Clearing first stops repeated calls from stacking duplicate rows. HideAchievements also
		// deactivates the panel, so the next line turns it back on.
		HideAchievements ();
        instance.guiAchievementsParent.SetActive(true);

		if (generalGroup) {
			foreach(KeyValuePair<string,Achievement> ach in achievements) {
				GameObject obj = Instantiate(achievementPrefab);
				SetAchievementInfo (obj, generalGroup, ach.Key, achievements [ach.Key].unlocked);
			}
		}
    }

	public void HideAchievements ()
	{
		if (instance.generalGroup.childCount > 0) {
			// Children are gathered into a list and then destroyed. Destroy is deferred to the end
			// of the frame, so the rows vanish then.
			List<GameObject> children = new List<GameObject> ();
			foreach (Transform child in instance.generalGroup) {
				children.Add (child.gameObject);
			}
			children.ForEach (child => Destroy (child));
		}
		instance.guiAchievementsParent.SetActive(false);
	}

    /// <summary>
    /// Works the same way as ShowAchievements, but targets the howto panel and its General group.
    /// </summary>
    public void ShowAchievementsHowto()
    {

        HideAchievementsHowto();
        instance.guiAchievementsParentHowto.SetActive(true);

        if (generalGroupHowto)
        {
            foreach (KeyValuePair<string, Achievement> ach in achievements)
            {
                GameObject obj = Instantiate(achievementPrefab);
                SetAchievementInfo(obj, generalGroupHowto, ach.Key, achievements[ach.Key].unlocked);
                
            }
        }
    }

    public void HideAchievementsHowto()
    {
        if (instance.generalGroupHowto.childCount > 0)
        {
            List<GameObject> children = new List<GameObject>();
            foreach (Transform child in instance.generalGroupHowto)
            {
                children.Add(child.gameObject);
            }
            children.ForEach(child => Destroy(child));
        }
        instance.guiAchievementsParentHowto.SetActive(false);
    }

	/// <summary>
	/// The generalGroup parameter hides the field of the same name, so the row goes under whichever
	/// group the caller passes.
	/// </summary>
	public void SetAchievementInfo(GameObject achievement, Transform generalGroup, string title, bool unlocked) {
		achievement.transform.SetParent (generalGroup, false);
		achievement.transform.localScale = new Vector3 (1f, 1f, 1f);
		achievement.transform.GetChild (0).GetComponent<Text> ().text = title;
		achievement.transform.GetChild (1).GetComponent<Text> ().text = achievements [title].description;
		// Unlocked rows share unlockedSprite. Locked rows index sprites by spriteIndex, which must
		// be within the array.
		achievement.transform.GetChild (2).GetComponent<Image> ().sprite = unlocked ? unlockedSprite : sprites[achievements [title].spriteIndex];
	}
}
