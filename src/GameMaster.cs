/*
 * Runs one round of a 2D baking game from a shared singleton: a story intro in which the camera
 * follows a marker sliding down, then a timed round, then a results screen. Start caches UI
 * panels, tagged spawn points and audio sources, and Update moves the intro marker, calling
 * GameStart when the marker arrives or Cancel is pressed. GameStart spawns or reuses the player
 * and launches two self-restarting coroutines: one spawns enemies and ingredients, and the other
 * ticks the countdown, which spawns clocks, posts HUD messages and opens the howto. The public
 * methods BakedDonut, BakedEnemy, KillPlayer and KillEnemy update tallies, levels and effects
 * during play. When the countdown drops below zero, OnStopGameTimer scores the round, shows the
 * results and sets the time scale to zero.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class GameMaster : MonoBehaviour
{
    /// <summary>
    /// Shared entry point set in Awake. Methods such as ShowHowto and ShowMessage reach the panels
    /// through it.
    /// </summary>
    public static GameMaster instance = null;
    /// <summary>
    /// Round tallies of baked donuts and baked enemies. The win, draw and lose verdict and the high
    /// score compare these two.
    /// </summary>
    [HideInInspector] public int bakedDonuts = 0;
    [HideInInspector] public int bakedEnemies = 0;
    /// <summary>
    /// Length of a round in seconds, because the timer subtracts one per second. It also scales the
    /// sunrise offset.
    /// </summary>
    public int gameCountdown = 240;
    /// <summary>
    /// Total distance the sunrise background sinks over a full round.
    /// </summary>
    float sunriseBackgroundMaxY = 10;
    public Transform hudMessagePrefab;
    public int playerSpawnDelay = 5;
    public int maxEnemiesOnMap = 3;
    public int maxDonutsOnMap = 5;
    public int maxIngredientsOnMap = 5;
    public Transform playerPrefab;
    public Transform sunriseBackground;
    public AudioClip storyMusic;
    public AudioClip restartWinMusic;
    public AudioClip restartDrawMusic;
    public AudioClip restartLoseMusic;

    public Transform[] Ingredients;
    public Transform[] Enemies;
    public Transform[] Allies;
    public Transform[] Clocks;

    Transform startGamePoint;
    AudioSource cameraAudio;
    AudioSource guiAudio;
    Transform playerSpawnPoint;
    GameObject[] EnemiesSpawnPoints;
    GameObject[] IngredientSpawnPoints;
    GameObject[] AlliesSpawnPoints;
    GameObject[] ClocksSpawnPoints;
    /// <summary>
    /// gameStart is set by GameStart and gameEnd by OnStopGameTimer. gameHowto is true while the
    /// howto pages are open, and Update then ignores Cancel.
    /// </summary>
    bool gameStart, gameEnd, gameHowto;
    GameObject guiCanvas;
    GameObject guiPlay;
    GameObject guiStory;
    GameObject guiRestart;
    GameObject guiHowto;
    GameObject guiRecipeHowto;
    Transform guiHudMessage;
    GameObject gameStartObject;
    GameObject showTime;
    Text showTimer;
    Text hudDonuts;
    Text hudPaczkis;
    Text scorePaczkis;
    Text scoreDonuts;
    int ingredientsOnMap = 0;
    /// <summary>
    /// The intro marker starts at Y 16 and slides to Y 5 at 0.17 units per second, so the story
    /// lasts about 11 / 0.17 ≈ 65 seconds unless it is skipped.
    /// </summary>
    float startGamePointBeginY = 16;
    float startGamePointEndY = 5;
    int spawnedIngredients = 0;
    int donutsOnMap = 0;
    int enemiesOnMap = 0;
    /// <summary>
    /// Seconds left, shown on the HUD. TimeBonus raises it, so it can go above gameCountdown.
    /// </summary>
    int countdown = 0;
    /// <summary>
    /// Seconds since the round began. A clock bonus does not change it.
    /// </summary>
    int elapsed = 0;
    /// <summary>
    /// Upgrade level from 0 to 4. BakedDonut raises it one step at a time.
    /// </summary>
    int playerLevel = 0;
    Menu mainMenu;
    GameObject bakeryInfo;
    /// <summary>
    /// Starts as null, so the first ShowBakeryInfo call always switches the icons.
    /// </summary>
    string previousIngredientType;
    GameObject joystickCamera;
    Text guiGameEnemiesStatsText;
    Text guiGameDonutsStatsText;
    CameraEffects cameraEffects;
    Vector3 sunriseBgOriginalPosition;

    void Awake()
    {
        // The first GameMaster keeps the slot. Any later one destroys its own game object, so only
        // one stays.
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        joystickCamera = GameObject.Find("CNControlCamera");
        JoystickCameraInactive();
        cameraEffects = GetComponent<CameraEffects>();
        if (cameraEffects == null)
        {
            Debug.LogError("GameMaster need CameraEffects Component");
        }

        // The stats texts are optional, so each is looked up only if it exists, and GameTimer
        // writes to them only when they were found.
        if (GameObject.Find("GuiCanvas/EnemiesStats"))
        {
            guiGameEnemiesStatsText = GameObject.Find("GuiCanvas/EnemiesStats").GetComponent<Text>();
        }

        if (GameObject.Find("GuiCanvas/DonutsStats"))
        {
            guiGameDonutsStatsText = GameObject.Find("GuiCanvas/DonutsStats").GetComponent<Text>();
        }

        // These lookups run before the panels are deactivated below, because GameObject.Find does
        // not return inactive objects.
        guiCanvas = GameObject.Find("GuiCanvas");
        guiPlay = GameObject.Find("GuiCanvas/Play");
        guiStory = GameObject.Find("GuiCanvas/Story");
        guiRestart = GameObject.Find("GuiCanvas/Restart");
        guiHowto = GameObject.Find("GuiCanvas/Howto");
        guiRecipeHowto = guiHowto.transform.FindChild("RecipeHowto").gameObject;
        guiRecipeHowto.SetActive(false);

        guiHudMessage = GameObject.Find("GuiCanvas/Play/Hud/Messages").transform;

        guiPlay.SetActive(false);
        guiStory.SetActive(true);
        guiRestart.SetActive(false);
        guiHowto.SetActive(false);

        // The scene must contain objects tagged PlayerSpawnPoint and StartGamePoint, or these
        // lines throw.
        playerSpawnPoint = GameObject.FindGameObjectWithTag("PlayerSpawnPoint").transform;
        startGamePoint = GameObject.FindGameObjectWithTag("StartGamePoint").transform;

        EnemiesSpawnPoints = GameObject.FindGameObjectsWithTag("EnemySpawnPoint");
        IngredientSpawnPoints = GameObject.FindGameObjectsWithTag("IngredientSpawnPoint");
        AlliesSpawnPoints = GameObject.FindGameObjectsWithTag("AlliesSpawnPoint");
        ClocksSpawnPoints = GameObject.FindGameObjectsWithTag("ClocksSpawnPoint");

        // Moves the intro marker to its start height. Update then slides it down.
        startGamePoint.position = new Vector2(startGamePoint.position.x, startGamePointBeginY);

        cameraAudio = Camera.main.transform.FindChild("AudioSource").GetComponent<AudioSource>();
        guiAudio = guiCanvas.GetComponent<AudioSource>();

        cameraAudio.clip = storyMusic;
        cameraAudio.Play();
        // During the story the camera follows the marker. GameStart later switches the target to
        // the player.
        Camera.main.GetComponent<Camera2DFollow>().target = startGamePoint;
        mainMenu = GetComponent<Menu>();

        if (sunriseBackground != null)
        {
            // The background's start position is the base from which GameTimer subtracts the
            // sunrise offset each tick.
            sunriseBgOriginalPosition = sunriseBackground.position;
        }
        else
        {
            Debug.LogError("Error, please select sunriseBackground!!");
        }
    }

    void Update()
    {
        // Moves the marker down by 0.17 units per second of scaled time until it passes
        // startGamePointEndY.
        if (startGamePoint.position.y > startGamePointEndY)
        {
            startGamePoint.position = new Vector2(startGamePoint.position.x, startGamePoint.position.y - 0.17f * Time.deltaTime);
        }

        // This check comes before the skip check below. A Cancel press that starts the game
        // therefore does not also open the menu in the same frame.
        if (!gameHowto && gameStart && Input.GetButtonDown("Cancel"))
        {
            ResumeGame();
        }

        // Once gameStart is true this block is skipped, so the marker reaching the bottom calls
        // GameStart only once.
        if (!gameStart)
        {
            if (startGamePoint.position.y < startGamePointEndY)
            {
                Debug.Log("End Game Story");
                GameStart();
            }
        }

        if (!gameStart && Input.GetButtonDown("Cancel"))
        {
            GameStart();
        }
    }

    void JoystickCameraActive()
    {
        if (joystickCamera)
        {
            joystickCamera.SetActive(true);
        }
    }

    void JoystickCameraInactive()
    {
        if (joystickCamera)
        {
            joystickCamera.SetActive(false);
        }
    }

    /// <summary>
    /// Opens the first howto page and freezes time. Once the value returned for the showHowto
    /// counter is above 3, it shows nothing and returns false.
    /// </summary>
    bool ShowHowto()
    {
        if (GameStats.instance.Increment("showHowto", 1) > 3)
        {
            return false;
        }

        instance.gameHowto = true;
        Time.timeScale = 0;
        instance.guiHowto.SetActive(true);
        guiRecipeHowto.SetActive(true);
        instance.JoystickCameraInactive();
        return true;
    }

    /// <summary>
    /// Each Hide step closes one howto page and opens the next: recipe, then upgrades, then
    /// achievements.
    /// </summary>
    public void HideHowtoRecipe()
    {
        guiRecipeHowto.SetActive(false);
        UpgradeManager.instance.ShowUpgradesList();
    }

    public void HideHowtoUpgrades()
    {
        UpgradeManager.instance.HideUpgradesList();
        AchievementManager.instance.ShowAchievementsHowto();
    }

    /// <summary>
    /// The last page restores the time scale to 1, clears gameHowto so Cancel toggles the menu
    /// again, and re-enables the camera joystick.
    /// </summary>
    public void HideHowtoAchievements()
    {
        AchievementManager.instance.HideAchievementsHowto();
        instance.guiHowto.SetActive(false);
        Time.timeScale = 1;
        instance.gameHowto = false;
        instance.JoystickCameraActive();
    }

    public void OpenUrl()
    {
        // Runs a JavaScript call in the hosting web page to open the game's page in a new tab.
        Application.ExternalEval("window.open('http://www.social.example/GamePage','_blank')");
    }

    public void ResumeGame()
    {
        // Toggle's result decides the pause state. Time.timeScale 0 also stops the timer and spawn
        // coroutines; after the round has ended, closing the menu leaves them stopped.
        if (mainMenu.Toggle())
        {
            Time.timeScale = 0;
            JoystickCameraInactive();
        }
        else
        {
            JoystickCameraActive();
            Time.timeScale = gameEnd ? 0 : 1;
        }
    }

    public void ExitGame()
    {
        Debug.Log("quit game");
        Application.Quit();
    }

    public void Restart()
    {
        // Time.timeScale carries across scene loads, so it is reset first. Otherwise a restart
        // from the frozen end screen would load a paused scene.
        Time.timeScale = 1;
        Application.LoadLevel(0);
    }

    public void ResetPlayerPrefs()
    {
        // Clears every PlayerPrefs key, then reloads the scene.
        PlayerPrefs.DeleteAll();
        Restart();
    }

    /// <summary>
    /// Reuses an object already tagged Player if one exists. Otherwise it instantiates the prefab
    /// at the player spawn point.
    /// </summary>
    Transform CreatePlayer()
    {
        Transform player = null;
        GameObject p = GameObject.FindGameObjectWithTag("Player");
        if (p)
        {
            player = p.transform;
        }

        if (player == null)
        {
            player = Instantiate(playerPrefab, playerSpawnPoint.position, playerSpawnPoint.rotation) as Transform;
        }

        return player;
    }

    /// <summary>
    /// Called both when the intro ends and when it is skipped. gameStart, set near the end, keeps
    /// Update from calling it again.
    /// </summary>
    public void GameStart()
    {
        Camera.main.GetComponent<Camera2DFollow>().target = CreatePlayer();
        MusicPlayer.instance.PlayRandom();
        guiStory.SetActive(false);
        guiPlay.SetActive(true);
        guiRestart.SetActive(false);

        // The Hud children can be found only now that guiPlay has just been activated. bakeryInfo
        // is cached before it is hidden so ShowBakeryInfo can reactivate it later.
        bakeryInfo = GameObject.Find("Hud/BakeryInfo");
        bakeryInfo.SetActive(false);
        showTime = GameObject.Find("Hud/ShowTime");
        showTimer = showTime.GetComponent<Text>();
        hudDonuts = GameObject.Find("Hud/Donuts").GetComponent<Text>();
        hudPaczkis = GameObject.Find("Hud/Paczkis").GetComponent<Text>();

        StartCoroutine(SpawnEnemyAndIngredient());

        // Resets both counters for the round before the first timer tick starts.
        countdown = gameCountdown;
        elapsed = 0;
        StartCoroutine(GameTimer());
        gameStart = true;
        JoystickCameraActive();
    }

    IEnumerator ShowRestart(string mess, bool newScore)
    {
        // The large damage value is meant to kill the player outright so nobody is left moving
        // behind the end screen; a player who is dead and waiting for his respawn is left alone.
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player)
        {
            player.GetComponent<Player>().DamagePlayer(999999); // kills player
        }

        guiPlay.SetActive(false);
        guiStory.SetActive(false);
        guiRestart.SetActive(true);

        // These Find calls depend on guiRestart having been activated just above. NewHighScore is
        // looked up while visible and only then hidden.
        GameObject.Find("GuiCanvas/Restart/Stats/Paczkis").GetComponent<Text>().text = bakedEnemies.ToString();
        GameObject.Find("GuiCanvas/Restart/Stats/Donuts").GetComponent<Text>().text = bakedDonuts.ToString();

        GameObject highScoreObject = GameObject.Find("GuiCanvas/Restart/Stats/NewHighScore");
        highScoreObject.SetActive(false);
        if (newScore)
        {
            highScoreObject.SetActive(true);
        }

        Transform restartMessage = GameObject.Find("GuiCanvas/Restart/Message").transform;
        GameObject super = restartMessage.FindChild("Super").gameObject;
        GameObject good = restartMessage.FindChild("Good").gameObject;
        GameObject bad = restartMessage.FindChild("Bad").gameObject;

        super.SetActive(false);
        good.SetActive(false);
        bad.SetActive(false);

        // The verdict depends on how bakedDonuts compares with bakedEnemies, and a win on the new
        // high score. Each text comes from an integer Random.Range over the array length, which
        // never selects past the last entry.
        if (bakedDonuts > bakedEnemies && newScore)
        {
            super.SetActive(true);
            string[] sentences = {
                "Donuts race is born again! I feel You are the one!",
                "That`s what I`m talking about! I feel You are the one!"
            };
            super.transform.FindChild("Text").GetComponent<Text>().text = sentences[UnityEngine.Random.Range(0, sentences.Length)];
        }
        else if (bakedDonuts > bakedEnemies && !newScore)
        {
            good.SetActive(true);
            good.transform.FindChild("Text").GetComponent<Text>().text = "Good! Last night we gained advantage, but come on we had a better scores!";
        }
        else if (bakedDonuts > 0 && bakedDonuts == bakedEnemies)
        {
            good.SetActive(true);
            string[] sentences = {
                "There is still a long way to go, but we are on the right track."
            };
            good.transform.FindChild("Text").GetComponent<Text>().text = sentences[UnityEngine.Random.Range(0, sentences.Length)];
        }
        else if (bakedDonuts > 0 && bakedDonuts < bakedEnemies)
        {
            bad.SetActive(true);
            string[] sentences = {
                "Every night the same end... We need progress!",
                "Lost fights are not helping us. We need a victory!"
            };
            bad.transform.FindChild("Text").GetComponent<Text>().text = sentences[UnityEngine.Random.Range(0, sentences.Length)];
        }
        else if (bakedDonuts == 0)
        {
            bad.SetActive(true);
            string[] sentences = {
                "Damn, you don`t know what you`re doing! Just focus and everything will be ok",
                "Please don`t show up here anymore. You bring shame to our sugar brothers!"
            };
            bad.transform.FindChild("Text").GetComponent<Text>().text = sentences[UnityEngine.Random.Range(0, sentences.Length)];
        }

        Transform gameStatus = GameObject.Find("GameStatus").transform;
        gameStatus.GetComponent<Text>().text = mess;
        // animacja mesage
        Transform timesUp = GameObject.Find("TimesUp").transform;
        yield return StartCoroutine(Animations.instance.LerpScale(new Vector3(1, 1, 1), 0.2f, timesUp));
        yield return StartCoroutine(Animations.instance.LerpScale(new Vector3(0.5f, 0.5f, 0.5f), 0.2f, timesUp));
        yield return StartCoroutine(Animations.instance.LerpScale(new Vector3(1, 1, 1), 0.2f, timesUp));
    }

    /// <summary>
    /// Each tick shows the time, waits one scaled second, updates the counters, runs the periodic
    /// checks, and starts a fresh copy of itself for the next second. With a time scale of zero the
    /// wait never ends, so the clock stops.
    /// </summary>
    IEnumerator GameTimer()
    {
        // The division is done on integers before Floor. For example, 125 seconds shows as "2:05
        // till morning".
        showTimer.text = string.Format("{0:0}:{1:00} till morning", Mathf.Floor(countdown / 60), countdown % 60);
        yield return new WaitForSeconds(1);
        countdown--;
        elapsed++;

        // The check uses the round's elapsed seconds, which a clock bonus does not move, so this
        // check and the howto check below match once a round.
        if (gameStart && (elapsed == 1))
        {
            StartCoroutine(ShowMessage("Collect as many Ingredients as you can, before time runs out!"));
        }

        if (gameStart && (elapsed == 5))
        {
            ShowHowto();
        }

        //statistics for game
        if (countdown % 5 == 0)
        {
            GameStats.instance.Increment("playedSeconds", 5);

            if (guiGameDonutsStatsText)
            {
                guiGameDonutsStatsText.text = "bakedDonuts:" + bakedDonuts + "\ndonutsOnMap:" + donutsOnMap;
            }

            if (guiGameEnemiesStatsText)
            {
                guiGameEnemiesStatsText.text = "bakedEnemies:" + bakedEnemies + "\nenemiesOnMap:" + enemiesOnMap;
            }
        }

        // Every 30 seconds left, for example 240, 210 and 180, a clock appears on a random clock
        // spawn point.
        if (countdown % 30 == 0)
        {
            SpawnClock();
        }

        if (countdown % 60 == 0)
        {
            StartCoroutine(ShowMessage("Find a Clock to get time bonus"));
        }

        if ((countdown % 70 == 0) && (bakedDonuts < bakedEnemies))
        {
            StartCoroutine(ShowMessage("You are losing! Collect Ingredients faster then Ponchkis!"));
        }

        if (countdown == 30)
        {
            StartCoroutine(ShowMessage("30 seconds left. Find a clock!"));
        }

        // The last tick that shows a time shows 0:00. The next decrement makes countdown -1, and
        // the chain ends in OnStopGameTimer.
        if (countdown >= 0)
        {
            StartCoroutine(GameTimer());
        }
        else
        {
            OnStopGameTimer();
        }

        // The offset grows from 0 toward 10 as time runs out. With gameCountdown 240, countdown
        // 240 gives 0, countdown 120 gives 5 and countdown 0 gives 10, so the background sinks by
        // that much.
        float countdownSteps = sunriseBackgroundMaxY-(countdown * sunriseBackgroundMaxY / (gameCountdown));
        sunriseBackground.position = new Vector3(sunriseBgOriginalPosition.x, sunriseBgOriginalPosition.y - countdownSteps, sunriseBgOriginalPosition.z);
    }

    void OnStopGameTimer()
    {
        bool newScore = false;
        // gameEnd is set before ShowRestart damages the player. Any RespawnPlayer call, whether
        // already waiting or started later, checks it and spawns nothing.
        gameEnd = true;

        // The comparison is strict, so matching the stored best is not a new high score. For
        // example, with 12 stored and 12 baked, newScore stays false.
        if (GameStats.instance.Get("playerHighScore") < bakedDonuts)
        {
            newScore = true;
            GameStats.instance.Set("playerHighScore", bakedDonuts);
        }

        if (bakedDonuts > bakedEnemies)
        {
            StartCoroutine(ShowRestart("Donuts win!", newScore));
            // The clip is picked after ShowRestart has been started. Background music is stopped
            // and the result clip plays below.
            guiAudio.clip = restartWinMusic;
        }
        else if (bakedDonuts == bakedEnemies)
        {
            StartCoroutine(ShowRestart("Donuts draw!", newScore));
            guiAudio.clip = restartDrawMusic;
        }
        else
        {
            StartCoroutine(ShowRestart("Donuts lose!", newScore));
            guiAudio.clip = restartLoseMusic;
        }

        MusicPlayer.instance.Stop();
        guiAudio.Play();

        // A score is submitted only when at least one donut was baked.
        if (bakedDonuts > 0)
        {
            KongregateAPI.SubmitData("HighScore", bakedDonuts);
        }

        // Freezing time last stops the spawn coroutine and any respawn delays behind the results
        // screen.
        Time.timeScale = 0;
    }

    /// <summary>
    /// The icons are switched only when the ingredient type changes. previousIngredientType is
    /// updated at the end, so the comparisons above see the old value.
    /// </summary>
    public IEnumerator ShowBakeryInfo(string ingredientType, bool baking = false)
    {
        if (!bakeryInfo)
        {
            yield break;
        }

        bakeryInfo.SetActive(true);

        //enable suitable ingredient, disable the rest
        if (previousIngredientType != ingredientType)
        {
            GameObject[] ingrIcons = GameObject.FindGameObjectsWithTag("GuiBakeryInfo");
            foreach (GameObject icon in ingrIcons)
            {
                if (ingredientType == icon.name)
                {
                    icon.GetComponent<Image>().enabled = true;
                }
                else
                {
                    icon.GetComponent<Image>().enabled = false;
                }
            }
        }

        //enable icon and animation for current state: collecting or backing
        GameObject[] stateIcons;
        stateIcons = GameObject.FindGameObjectsWithTag("GuiBakeryState");

        foreach (GameObject icon in stateIcons)
        {
            icon.GetComponent<Image>().enabled = false;
            if (baking && icon.name == "Baking")
            {
                icon.GetComponent<Image>().enabled = true;
            }
            else if (!baking && icon.name == "Collecting")
            {
                icon.GetComponent<Image>().enabled = true;

                //switch only icon to imitate ingredient can repopulate
                if (previousIngredientType != ingredientType)
                {
                    // Turning the Animator off and on again restarts the Collecting animation for
                    // the new ingredient.
                    Animator anim = icon.GetComponent<Animator>();
                    anim.enabled = false;
                    anim.enabled = true;
                }
            }
        }

        previousIngredientType = ingredientType;

        yield return null;
    }

    public IEnumerator ShowMessage(string mess)
    {
        Transform tmessage;
        // Each message is a new HUD entry under the Messages container and removes itself after 7
        // seconds. SetParent with false keeps the prefab's local layout inside the UI.
        tmessage = Instantiate(hudMessagePrefab);
        tmessage.SetParent(instance.guiHudMessage, false);
        tmessage.FindChild("Text").GetComponent<Text>().text = mess;
        Destroy(tmessage.gameObject, 7);
        yield return null;
    }

    public void BakedDonut()
    {
        // The donut total rises by one per call, so each exact threshold below is met once. A
        // level is granted only from the level before it.
        bakedDonuts++;
        GameStats.instance.Increment("bakedDonuts", 1);

        // The thresholds are 3, 10, 16 and 22 donuts for levels 1 to 4. Each raises the enemy cap
        // by one, from 3 up to 7. For example, the 10th donut at level 1 gives level 2 and a cap
        // of 5.
        if ((bakedDonuts == 3) && playerLevel == 0)
        {
            UpgradeManager.instance.UpgradeToLevel(1);
            playerLevel = 1;
            maxEnemiesOnMap = 4;
        }
        if ((bakedDonuts == 10) && playerLevel == 1)
        {
            UpgradeManager.instance.UpgradeToLevel(2);
            playerLevel = 2;
            maxEnemiesOnMap = 5;
        }
        if ((bakedDonuts == 16) && playerLevel == 2)
        {
            UpgradeManager.instance.UpgradeToLevel(3);
            playerLevel = 3;
            maxEnemiesOnMap = 6;
        }
        if ((bakedDonuts == 22) && playerLevel == 3)
        {
            UpgradeManager.instance.UpgradeToLevel(4);
            playerLevel = 4;
            maxEnemiesOnMap = 7;
        }

        // Every baked donut also tries to add an ally, subject to the ally cap.
        SpawnAllies();

        if (hudDonuts)
        {
            hudDonuts.text = bakedDonuts.ToString();
        }
    }

    public void BakedEnemy()
    {
        bakedEnemies++;
        GameStats.instance.Increment("bakedEnemies", 1);

        if (hudPaczkis)
        {
            hudPaczkis.text = bakedEnemies.ToString();
        }
    }

    /// <summary>
    /// Spawns one enemy and one ingredient, each subject to its cap, then waits 5, 6 or 7 seconds,
    /// since the integer Range excludes 8, and starts itself again.
    /// </summary>
    IEnumerator SpawnEnemyAndIngredient()
    {
        SpawnEnemy();
        SpawnIngredient();
        yield return new WaitForSeconds(UnityEngine.Random.Range(5, 8));
        StartCoroutine(SpawnEnemyAndIngredient());
    }

    public void SpawnIngredientOnRandomPoint(string ingredientName = "flour")
    {
        SpawnIngredient(null, ingredientName);
    }

    public void SpawnEnemy(Transform spawnpoint = null)
    {
        // count enemies on map and spawn new one if is enough place
        enemiesOnMap = GameObject.FindGameObjectsWithTag("Enemy").Length;

        if (enemiesOnMap >= maxEnemiesOnMap)
        {
            return;
        }

        if (!spawnpoint)
        {
            spawnpoint = EnemiesSpawnPoints[UnityEngine.Random.Range(0, EnemiesSpawnPoints.Length)].transform;
        }

        // This spawn always uses the first enemy prefab. SpawnLittleEnemy uses the second.
        Instantiate(Enemies[0], spawnpoint.position, Quaternion.identity);
        enemiesOnMap++;
    }

    public void SpawnAllies()
    {
        // count donuts on map and spawn new one if is enough place
        donutsOnMap = GameObject.FindGameObjectsWithTag("Ally").Length;

        // As with enemies, no spawn once the count reaches the cap.
        if (donutsOnMap >= maxDonutsOnMap)
        {
            return;
        }

        // spawn donuts
        Transform donut = Instantiate(Allies[0], AlliesSpawnPoints[UnityEngine.Random.Range(0, AlliesSpawnPoints.Length)].transform.position, Quaternion.identity) as Transform;
        // The ally starts at zero scale and grows to full size over 0.3 seconds.
        donut.localScale = Vector3.zero;
        StartCoroutine(Animations.instance.LerpScale(new Vector3(1, 1, 1), 0.3f, donut));
        donutsOnMap++;
    }

    public void SpawnLittleEnemy(Transform spawnpoint)
    {
        // Range(0, 2) returns 0 or 1, so a little enemy appears on half the calls. It grows from
        // zero scale over 0.4 seconds.
        if (UnityEngine.Random.Range(0, 2) == 1)
        {
            Transform littlePaczek = (Transform)Instantiate(Enemies[1], spawnpoint.position, Quaternion.identity);
            littlePaczek.localScale = Vector3.zero;
            StartCoroutine(Animations.instance.LerpScale(new Vector3(1, 1, 1), 0.4f, littlePaczek));
        }
    }

    public void SpawnIngredient(Transform spawnpoint = null, string ingredientName = null)
    {
        // count ingredients on map and spawn new one if is enough place
        ingredientsOnMap = GameObject.FindGameObjectsWithTag("Ingredient").Length;

        // The same cap rule as allies. The cap is checked only once per call, even when several
        // prefabs match below.
        if (ingredientsOnMap >= maxIngredientsOnMap)
        {
            return;
        }

        if (!spawnpoint)
        {
            spawnpoint = IngredientSpawnPoints[UnityEngine.Random.Range(0, IngredientSpawnPoints.Length)].transform;
        }

        if (ingredientName != null)
        {
            // Every prefab named so, ignoring case, spawns at the same point. A name that
            // matches no prefab spawns nothing.
            foreach (Transform ingredient in Ingredients)
            {
                if (ingredient.name.Equals(ingredientName, StringComparison.OrdinalIgnoreCase))
                {
                    Instantiate(ingredient, spawnpoint.position, Quaternion.identity);
                    spawnedIngredients++;
                }
            }
        }
        else
        {
            // With no name given, one random prefab from Ingredients is spawned.
            Instantiate(Ingredients[UnityEngine.Random.Range(0, Ingredients.Length)], spawnpoint.position, Quaternion.identity);
            spawnedIngredients++;
        }
    }

    /// <summary>
    /// Clocks have no cap. One is added on every call.
    /// </summary>
    void SpawnClock()
    {
        Transform spawnpoint = ClocksSpawnPoints[UnityEngine.Random.Range(0, ClocksSpawnPoints.Length)].transform;
        Instantiate(Clocks[UnityEngine.Random.Range(0, Clocks.Length)], spawnpoint.position, Quaternion.identity);
    }

    public void TimeBonus()
    {
        // Adds 25 seconds. This shifts which future ticks meet the modulo checks in GameTimer, but
        // leaves elapsed untouched.
        countdown += 25;
    }

    IEnumerator PulsAnimation(Transform trans)
    {
        yield return StartCoroutine(Animations.instance.LerpScale(new Vector3(1.7f, 1.7f, 1.7f), 0.3f, trans));
        yield return StartCoroutine(Animations.instance.LerpScale(Vector3.one, 0.5f, trans));
    }

    /// <summary>
    /// A delay of 0 means the default playerSpawnDelay. gameEnd is checked both before and after
    /// the wait, so a round that ends during the delay gets no new player.
    /// </summary>
    public IEnumerator RespawnPlayer(int respawn = 0)
    {
        // no respawn on no end game
        if (gameEnd)
        {
            yield break;
        }

        if (respawn == 0)
        {
            respawn = playerSpawnDelay;
        }

        // The delay runs in scaled seconds, so it stays paused while the time scale is zero.
        yield return new WaitForSeconds(respawn);
        if (gameEnd)
        {
            yield break;
        }

        Instantiate(playerPrefab, playerSpawnPoint.position, playerSpawnPoint.rotation);
    }

    public void KillPlayer(Player player)
    {
        // Effect prefabs are loaded by name from Resources and placed where the player died.
        Instantiate(Resources.Load("DieLiquid"), player.transform.position, player.transform.rotation);
        Instantiate(Resources.Load("DonutCorpses"), player.transform.position, player.transform.rotation);
        // The player shrinks to zero over 0.1 seconds and is destroyed at 0.15 seconds, so the
        // shrink can finish first.
        StartCoroutine(Animations.instance.LerpScale(Vector3.zero, 0.1f, player.transform));
        StartCoroutine(cameraEffects.VignetteIntensity(0.4f, 1.0f));
        Destroy(player.gameObject, 0.15f);
        // The respawn coroutine runs on GameMaster, so destroying the player does not stop it.
        StartCoroutine(RespawnPlayer());
    }

    public void KillEnemy(Enemy enemy)
    {
        // Enemies flagged smallCharacter get an explosion and small corpses. Other enemies get the
        // regular corpses.
        if (enemy.smallCharacter)
        {
            Instantiate(Resources.Load("Explosion"), enemy.transform.position, enemy.transform.rotation);
            Instantiate(Resources.Load("LittlePaczekCorpses"), enemy.transform.position, enemy.transform.rotation);
        }
        else
        {
            Instantiate(Resources.Load("PaczekCorpses"), enemy.transform.position, enemy.transform.rotation);
        }

        // Same shrink-then-destroy timing as KillPlayer, with no respawn.
        StartCoroutine(Animations.instance.LerpScale(Vector3.zero, 0.1f, enemy.transform));
        Destroy(enemy.gameObject, 0.15f);
    }
}
