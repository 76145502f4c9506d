/*
 * Runs one level at a time from the children of `levels`: it activates the child for currentLevel,
 * counts down that level's timer, holds its scan charges and plays hint text and voice lines.
 * Start takes the level from PlayerPrefs: the "loading" key written by the level selector, or else
 * the saved highest "level". NextLevel, ResetLevel and LoadLevel then reload the timers and
 * charges entries for a level index. Each calls ResetFloor, which hides and recolors tagged scene
 * objects and then has the scanner fire again. Progress is written to PlayerPrefs: level reached,
 * stars per level, total time saved and player stats. When the timer runs out the player dies with
 * reason "notime".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelManager : MonoBehaviour {

    /// <summary>
    /// Seconds allowed per level, indexed by level number. Like charges and stars, it needs an
    /// entry for every level index that can be reached.
    /// </summary>
    [SerializeField] private float[] timers;
    public int currentLevel;
    public int nextLevel;
    private String levelkey;
	private float timeleft;
	/// <summary>
	/// Set to 0 in Start. Update redraws the timer text whenever this differs from timeleft.
	/// </summary>
	public float timerChanged;
    private int interfaceLevel;
    public Text timerText;
    public Text levelText;
    public Text tutorialText;
    public String tutorialString;
    public bool pause;
    private bool show_text;
    /// <summary>
    /// Scan charges granted per level, indexed like timers. Its Length is also shown as the total
    /// level count in the level label.
    /// </summary>
    public int[] charges;
    /// <summary>
    /// Per-level time thresholds for SetFills. More time left than the value earns three stars,
    /// more than half of it earns two, and half or less earns one.
    /// </summary>
    public float[] stars;
    private float totaltimeSaved;
    public GameObject levels;
    public PlayerMovement player;
    public DeathMenu deathMenu;
    public GameObject starsImage;
    public GameObject gameFinished;
    public bool exited;
    [SerializeField] private LevelsEnabler levelEnabler;
    private string result;
    [SerializeField] private ScannerEffectDemo scanner;
    /// <summary>
    /// Charges left in the current level. It is refilled from charges on every start or retry, and
    /// ResetLevel adds 2 when the "bonus" key exists.
    /// </summary>
    public int chargesLeft;
    [SerializeField] private GameObject GameCanvas;
    [SerializeField] private GameObject JoysticCanvas;
    [SerializeField] private GameObject LevelsCanvas;
    [SerializeField] private GameObject showInfo;
    /// <summary>
    /// Index of the last level, set to 24 in Start. Leaving it through the exit ends the game
    /// instead of advancing.
    /// </summary>
    private int levelMax;
    private int sumStars;
    public Text pointsText;
    public GoogleAnalyticsV4 googleAnalytics;
    [SerializeField] private Button ShrinkButtonTime;
    [SerializeField] private Button ShrinkButtonPW;
    [SerializeField] private Button ScanButtonSprite;
    [SerializeField] private GameObject JoysticBase;
    private Color joystick_initialColor;
    public GameObject JoysticButton;
    public GameObject ScanButtonTime;
    [SerializeField] private GameObject tutorialArrow;
    [SerializeField] private GameObject tutorialArrow2;
    public SoundManager soundManager;
    public Text sumStarsText;
    
    //tutorial 
    public bool ispressed;
    /// <summary>
    /// The three-step level 0 tutorial is driven by ispressed, tutorialsecondStep and
    /// tutorialsthirdStep. Update advances the steps, and tutorialFinalstep keeps the last step
    /// from repeating.
    /// </summary>
    public bool tutorialsecondStep;
    public bool tutorialsthirdStep;
    private bool tutorialFinalstep;
    private int colormin;
    private int colormax = 255;
    public bool level_loading;
    private float colortime;
    /// <summary>
    /// Handle of the running PlayText typing coroutine, kept so Tutorial can stop it before typing
    /// a new hint.
    /// </summary>
    private Coroutine tutorialCoroutine;

    // Use this for initialization
    void Start () {
        
        sumStars = 0;
        levelMax = 24;
        
        joystick_initialColor = JoysticBase.GetComponent<Image>().color;
        tutorialText.enabled = false;
       
        
        gameFinished.SetActive(false);
        
        tutorialArrow.SetActive(false);
        tutorialArrow2.SetActive(false);
        
        currentLevel = 0;
        // The "loading" key is deleted once read, so a later load of the scene falls back to the
        // saved level.
        if (PlayerPrefs.HasKey("loading")) {
            currentLevel = PlayerPrefs.GetInt("loading");
            levels.transform.GetChild(currentLevel).gameObject.SetActive(true);
            PlayerPrefs.DeleteKey("loading");
        }
        else {
            // GetInt returns 0 when "level" is missing, so a new game starts at child 0. Otherwise
            // child 0 is switched off before the saved level's child is switched on.
            if (PlayerPrefs.GetInt("level") > 0) {
                levels.transform.GetChild(currentLevel).gameObject.SetActive(false);
                currentLevel = PlayerPrefs.GetInt("level");
                levels.transform.GetChild(currentLevel).gameObject.SetActive(true);
            }
            else {
                levels.transform.GetChild(currentLevel).gameObject.SetActive(true);
            }
        }

        // Example: currentLevel 3 shows "LEVEL: 4 of N", where N is charges.Length.
        interfaceLevel = currentLevel + 1; //interface levels show (current level + 1)
        timeleft = timers[currentLevel]; //set time timeleft variable to desired level
        chargesLeft = charges[currentLevel]; //set charges variable to desured level
        levelText.text = "LEVEL: " + interfaceLevel + " of " + charges.Length;
        Tutorial(currentLevel); //show text hints
        ResetFloor(); //how unchecked sphere size, activate needed objects for corteen world
        nextLevel = currentLevel + 1; 
        timerChanged = 0;
        
        
        // The total time saved carries across sessions and starts at 0 only when the key has never
        // been written.
        if (!PlayerPrefs.HasKey("totaltimesaved")) {
            totaltimeSaved = 0;
        }
        else {
            totaltimeSaved = PlayerPrefs.GetFloat("totaltimesaved");
        }
    }
	
	// Update is called once per frame
	void Update () {
        
        // While paused the countdown stops and nothing below runs, including the level 0 button
        // blink.
        if (pause) return;
        
		if (timeleft >= 0 && !pause) {
			timeleft -= Time.deltaTime;
		}
		else {
            // Once timeleft drops below zero this branch runs every frame, so the isDead check is
            // what keeps PlayerDeath from repeating.
            if(!player.isDead)
                player.PlayerDeath("notime"); //executes only once due to playerisdead check
            
        }

		if (timerChanged != timeleft) { //show timer(one decimal place)
			// "F2" gives two decimals, so 12.3456 shows as "12.35".
			timerText.text = timeleft.ToString ("F2");
		}

	    // The level 0 tutorial works as a small state machine. Until ispressed becomes true the
	    // scan button blinks. Once it is pressed, step two starts a single time. When
	    // tutorialsthirdStep is set, the last step starts a single time.
	    if (currentLevel == 0) {
	        if (!ispressed) {
	            // colortime grows by 0.025 plus the frame time each frame. Lerp clamps its t to
	            // 0..1, so Lerp(255, 0, 0.5) gives 127.5, and past t = 1 the value stays at
	            // colormin until colortime passes 2.5 and resets to 0.
	            colortime += 0.025f + Time.deltaTime;
	            if (colortime < 2.5) {
                    ScanButtonSprite.GetComponent<Image>().color = new Color(255, Mathf.Lerp(colormax, colormin, colortime), Mathf.Lerp(colormax, colormin, colortime), 255);
	            }
	            else {
	                ScanButtonSprite.GetComponent<Image>().color = Color.white;
	                colortime = 0;
                }

	        }
	        else if (!tutorialsecondStep) {
                ScanButtonSprite.GetComponent<Image>().color = new Color(255, 255, 255, 255);
	            tutorialsecondStep = true;
                Tutorial(0);

	        }
	        else if (tutorialsthirdStep && !tutorialFinalstep) {
                Tutorial(0);
	            tutorialFinalstep = true;
            }
        }
	}

	/// <summary>
	/// Clears the hint text and stops any earlier typing, then plays the hint for the given level.
	/// Some levels type a line through PlayText and play a voice clip, some only play a clip, and
	/// levels with no branch, such as 13 to 15, get neither. tutorialText.enabled is left as it was
	/// in those cases.
	/// </summary>
	public void Tutorial(int level) {

        tutorialString = String.Empty;
        tutorialText.text = String.Empty;
    
	    if (tutorialCoroutine != null) {
	        StopCoroutine(tutorialCoroutine);
	    }
        
		if (level == 0) {
            tutorialText.enabled = true;
			// On the first step the scan-time and joystick buttons are hidden, so scan is the only
			// control left. If no step condition matches, the PlayText call below still runs with
			// an empty string.
			if (!ispressed && !tutorialsthirdStep && !tutorialsecondStep) {
				ScanButtonTime.SetActive(false);
				JoysticButton.SetActive(false);
				tutorialString = "Press Scan to activate Scanner and see surrounding world";
                // This greeting clip runs as a coroutine hosted on the sound manager's object,
                // while the other clips are started on this object.
                soundManager.StartCoroutine(soundManager.HiAnna(soundManager.anna_hi));
			}
            if (tutorialsecondStep && !tutorialsthirdStep) {
                JoysticButton.SetActive(true);
                tutorialString = "Use joystick to move";
                StartCoroutine(soundManager.PlayTutorial(soundManager.anna_move));
            }
            if (tutorialsthirdStep) {
                tutorialString = "Now use scan and joystick to move to portal";
                StartCoroutine(soundManager.PlayTutorial(soundManager.anna_portal));
            }
	        tutorialCoroutine= StartCoroutine(PlayText (tutorialString));
		}
        
		if (level == 1) {
            tutorialArrow2.SetActive(false);
            tutorialArrow.SetActive(false);
            tutorialText.enabled = true;
            tutorialString = "Scan charges are limited per world";
		    tutorialCoroutine = StartCoroutine(PlayText (tutorialString));
		    StartCoroutine(soundManager.PlayTutorial(soundManager.anna_scancharges));
		}

		if (level == 2) {
            tutorialText.enabled = true;
			tutorialString = "You could sense and see moving obstacles all time.";
            tutorialCoroutine = StartCoroutine(PlayText (tutorialString));
		    StartCoroutine(soundManager.PlayTutorial(soundManager.anna_sensemoving));
		}

		if (level == 3) {
            tutorialText.enabled = true;
			tutorialString = "Dark zones will slow you";
		    tutorialCoroutine =StartCoroutine(PlayText (tutorialString));
		    StartCoroutine(soundManager.PlayTutorial(soundManager.anna_darkzones));
		}
        
        if(level == 4)
            StartCoroutine(soundManager.PlayTutorial(soundManager.anna_beleive));

        if (level == 5) 
            StartCoroutine(soundManager.PlayTutorial(soundManager.anna_supportive));
        
		if (level == 6) 
		    StartCoroutine(soundManager.PlayTutorial(soundManager.anna_movingspheres));
        
		if (level == 7) 
            StartCoroutine(soundManager.PlayTutorial(soundManager.anna_balance));
        
		if (level == 8) {
            tutorialText.enabled = true;
            tutorialString = "Yellow zones activate portals";
            tutorialCoroutine = StartCoroutine(PlayText (tutorialString));
            StartCoroutine(soundManager.PlayTutorial(soundManager.anna_portaldisabled));
		}

		if (level == 9) 
		    StartCoroutine(soundManager.PlayTutorial(soundManager.anna_music));

		if (level == 10) 
		    StartCoroutine(soundManager.PlayTutorial(soundManager.anna_sing));

		if (level == 11) 
		    StartCoroutine(soundManager.PlayTutorial(soundManager.anna_haha));

		if (level == 12) 
		    StartCoroutine(soundManager.PlayTutorial(soundManager.anna_recharge));
        
        if (level == 16) {
            tutorialText.enabled = true;
		    tutorialString = "Purple zones will reduce your scanner range";
            tutorialCoroutine = StartCoroutine(PlayText (tutorialString));
		    StartCoroutine(soundManager.PlayTutorial(soundManager.anna_purple));
        }

        if (level == 17) {
            tutorialText.enabled = true;
            tutorialString = "Blue buttons open closed doors";
            tutorialCoroutine = StartCoroutine(PlayText (tutorialString));
		    StartCoroutine(soundManager.PlayTutorial(soundManager.anna_blue));
        }

        if (level == 18) 
            StartCoroutine(soundManager.PlayTutorial(soundManager.anna_nodata));
            
		if (level == 19) 
            StartCoroutine(soundManager.PlayTutorial(soundManager.anna_engeneers));
		
        if (level == 20) 
            StartCoroutine(soundManager.PlayTutorial(soundManager.anna_great));
        
        if (level == 21) 
            StartCoroutine(soundManager.PlayTutorial(soundManager.anna_time));
        
        if (level == 22) 
            StartCoroutine(soundManager.PlayTutorial(soundManager.anna_chill));
        
        if (level == 23) 
            StartCoroutine(soundManager.PlayTutorial(soundManager.anna_tested));
        
        if (level == 24) 
            StartCoroutine(soundManager.PlayTutorial(soundManager.anna_final));
    }

    /// <summary>
    /// When exited is set it advances, or on the last level ends the game. If not, it replays the
    /// same level with a fresh timer and charges.
    /// </summary>
    public void NextLevel() {
        // Clearing "loading" means a later reload of the scene uses the saved "level" instead of
        // this pick.
        if (PlayerPrefs.HasKey("loading")) {
            PlayerPrefs.DeleteKey("loading");
        }

        // The first branch is taken unless the player exited the last level. Inside it, exited
        // decides between advancing and replaying.
        if (currentLevel != levelMax || !exited) {
            if (exited) { //player got exit node

                pause = false;
                // The seconds left are added to the running total and saved; finishing with 7.5
                // seconds left adds 7.5.
                totaltimeSaved += timeleft;
                PlayerPrefs.SetFloat("totaltimesaved", totaltimeSaved);

                levels.transform.GetChild(currentLevel).gameObject.SetActive(false);
                nextLevel = currentLevel + 1;
                // nextLevel indexes charges and timers directly. Because currentLevel is below
                // levelMax here, index 24 is the highest read.
                chargesLeft = charges[nextLevel];

                timeleft = timers[nextLevel];

                levels.transform.GetChild(nextLevel).gameObject.SetActive(true);
                currentLevel = nextLevel;
                interfaceLevel = currentLevel + 1;
                tutorialText.enabled = false;
                levelText.text = "LEVEL: " + interfaceLevel + " OF " + charges.Length;
                player.deathCount = 0;
                ResetFloor();

                player.ResetPose();

                Tutorial(currentLevel);

                showInfo.SetActive(false);
                PlayerPrefs.SetFloat("shrink_pw", player.shrink_power);
                PlayerPrefs.SetFloat("shrink_tm", player.shrink_time);
                PlayerPrefs.SetFloat("scan_tm", player.scan_time);
                PlayerPrefs.SetInt("points", player.points);
                PlayerPrefs.SetInt("robot", player.activerobot);
                // The saved "level" only grows, so replaying an earlier level never lowers it. A
                // new maximum also enables that level's button in the level selection.
                if (PlayerPrefs.GetInt("level") < currentLevel) {
                    PlayerPrefs.SetInt("level", currentLevel);

                    levelEnabler.EnableButton(currentLevel);
                }
                // Clearing exited means the next call without a new exit replays the level instead
                // of advancing.
                exited = false;

                googleAnalytics.LogEvent("Levels", "NewLevel", currentLevel.ToString(),
                    currentLevel);
            }
            else {
                // The replay path keeps the level and tutorial state and only restores the timer,
                // charges, floor and pose.
                chargesLeft = charges[currentLevel];
                timeleft = timers[currentLevel];
                player.deathCount = 0;
                ResetFloor();
                player.ResetPose();
                showInfo.SetActive(false);
            }
        }
        else {
            // The last level was exited. The same stats as an advance are saved, pause stops
            // Update's countdown, and the star total is shown on the finish panel.
            PlayerPrefs.SetFloat("totaltimesaved", totaltimeSaved);
            PlayerPrefs.SetFloat("shrink_pw", player.shrink_power);
            PlayerPrefs.SetFloat("shrink_tm", player.shrink_time);
            PlayerPrefs.SetFloat("scan_tm", player.scan_time);
            PlayerPrefs.SetInt("points", player.points);
            PlayerPrefs.SetInt("robot", player.activerobot);
            if (PlayerPrefs.GetInt("level") < currentLevel) {
                PlayerPrefs.SetInt("level", currentLevel);
                levelEnabler.EnableButton(currentLevel);
            }

            googleAnalytics.LogEvent("Levels", "NewLevel", currentLevel.ToString(), currentLevel);

            pause = true;
            showInfo.SetActive(false);

            sumStars = 0;
            // Adds the stored star counts under keys "level0" to "level24", which SetFills writes;
            // missing keys add nothing. The maximum shown is (24 + 1) * 3 = 75.
            for (int level = 0; level <= levelMax; level++) {
                string starsKey = "level" + level;

                if (PlayerPrefs.HasKey(starsKey)) {
                    sumStars += PlayerPrefs.GetInt(starsKey);
                }
            }

            sumStarsText.text = "GAME FINISHED" + "\n" + sumStars + " of " + (levelMax + 1) * 3 + " STARS";
            gameFinished.SetActive(true);
        }
    }

    /// <summary>
    /// Unpauses, hides the renderers of enemies, floors, voids, exit activators and openers so the
    /// level starts unseen, and resets colors and doors. It then calls the first scan after 0.2
    /// seconds through ShowLevel. FindGameObjectsWithTag returns only active objects, so every
    /// caller switches the level child on before calling this.
    /// </summary>
    private void ResetFloor() {
        pause = false;
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
        GameObject[] floors = GameObject.FindGameObjectsWithTag("Floor");
        GameObject[] gatesDisabled = GameObject.FindGameObjectsWithTag("GateDisabled");
        GameObject[] voids = GameObject.FindGameObjectsWithTag("Void");
        GameObject[] exits = GameObject.FindGameObjectsWithTag("ExitActivator");

        GameObject[] closedDoors = GameObject.FindGameObjectsWithTag("DoorClosed");
        GameObject[] openers = GameObject.FindGameObjectsWithTag("Opener");

        foreach (var currentEnemy in enemies) {
            currentEnemy.GetComponent<MeshRenderer>().enabled = false;
        }

        foreach (var floor in floors) {
            floor.GetComponent<MeshRenderer>().enabled = false;
        }

        foreach (var voidZone in voids) {
            voidZone.GetComponent<MeshRenderer>().enabled = false;
        }

        foreach (var gatedisabled in gatesDisabled) {
            // Each disabled gate gets child 0's collider off and child 1 hidden, and children 0
            // and 2 are painted grey (150, 150, 150).
            gatedisabled.transform.GetChild(0).GetComponent<BoxCollider>().enabled = false;
            gatedisabled.transform.GetChild(1).gameObject.SetActive(false);
            gatedisabled.transform.GetChild(0).gameObject.GetComponent<MeshRenderer>().material.color =
                new Color32(150, 150, 150, 255);
            gatedisabled.transform.GetChild(2).gameObject.GetComponent<MeshRenderer>().material.color =
                new Color32(150, 150, 150, 255);
        }

        foreach (var exit in exits) {
            exit.GetComponent<MeshRenderer>().enabled = false;
            exit.GetComponent<MeshRenderer>().material.color = new Color32(252, 255, 71, 255);
        }

        foreach (var opener in openers) {
            opener.GetComponent<MeshRenderer>().enabled = false;
            opener.GetComponent<MeshRenderer>().material.color = new Color32(135, 166, 255, 255);
        }

        // Closed doors are put back at height 1, keeping their x and z.
        foreach (var closedDoor in closedDoors) {
            closedDoor.transform.position = new Vector3(closedDoor.transform.position.x, 1,
                closedDoor.transform.position.z);
        }

        StartCoroutine(ShowLevel());
        // UpdateCharges runs now, before ShowLevel's delayed scan.
        scanner.UpdateCharges();
    }

    /// <summary>
    /// Restarts the current level from the death menu. It resets the pose, floor, timer and charges
    /// and hides all three star images.
    /// </summary>
    public void ResetLevel()
 {
     if (PlayerPrefs.HasKey("loading")) {
         PlayerPrefs.DeleteKey("loading");
     }

     player.ResetPose();
     ResetFloor();
     chargesLeft = charges[currentLevel];
     timeleft = timers[currentLevel];
     interfaceLevel = currentLevel + 1;
     levelText.text = "LEVEL: " + interfaceLevel + " of " + charges.Length;
     starsImage.transform.GetChild(0).gameObject.SetActive(false);
     starsImage.transform.GetChild(1).gameObject.SetActive(false);
     starsImage.transform.GetChild(2).gameObject.SetActive(false);
     googleAnalytics.LogEvent("Levels", "ResetLevel", currentLevel.ToString(),currentLevel);
     // The "bonus" key gives one restart 2 extra charges and 5 extra seconds, then is deleted so
     // it applies only once. UpdateCharges runs again after this so the added charges are counted.
     if (PlayerPrefs.HasKey("bonus")) {
         chargesLeft += 2;
         timeleft += 5;
         PlayerPrefs.DeleteKey("bonus");
     }
     scanner.UpdateCharges();
    }
    
/// <summary>
/// Waits 0.2 seconds after ResetFloor before the scanner's first scan.
/// </summary>
IEnumerator ShowLevel() {
    yield return new WaitForSeconds(.2f);
    scanner.LaunchFirstScan();
}

     /// <summary>
     /// Appends one character every 0.025 seconds, so a 40-character hint takes about one second.
     /// Tutorial empties the text first so two hints never mix.
     /// </summary>
     private IEnumerator PlayText(string story) {
         foreach (char letter in story.ToCharArray()) {
             tutorialText.text += letter;
             yield return new WaitForSeconds (0.025f);
         }
     }
    
    /// <summary>
    /// Called by the level selector once the scene has loaded. It swaps the level selection canvas
    /// for the game and joystick canvases and switches from the current level's child to the chosen
    /// one. Unlike NextLevel it saves no progress.
    /// </summary>
    public void LoadLevel(int level) {
        player.ResetPose();
        levels.transform.GetChild(currentLevel).gameObject.SetActive(false);
        currentLevel = level;
        interfaceLevel = currentLevel + 1;
        chargesLeft = charges[level];
        timeleft = timers[level];
        LevelsCanvas.SetActive(false);
        GameCanvas.SetActive(true);
        JoysticCanvas.SetActive(true);
        levels.transform.GetChild(level).gameObject.SetActive(true);
        show_text = false;
        player.deathCount = 0;
        ResetFloor();
        Tutorial(currentLevel);
        PlayerPrefs.DeleteKey("loading");
        levelText.text = "LEVEL: " + interfaceLevel + " of " + charges.Length;
        
        scanner.UpdateCharges();
        googleAnalytics.LogEvent("Levels", "LoadLevel", level.ToString(),
            level);
    }

    /// <summary>
    /// Hides the death menu, shows the info panel and awards the stars for the run.
    /// </summary>
    public void ShowInfo() {
        deathMenu.gameObject.SetActive(false);
        showInfo.SetActive(true);
        SetFills();
    }

    /// <summary>
    /// Does nothing unless the level was exited. The result is stored under "level" plus the index,
    /// which the star total in NextLevel reads. Example: with a threshold of 20, 25 seconds left
    /// gives 3 stars, 15 gives 2 and 8 gives 1.
    /// </summary>
    public void SetFills() {
        if (exited) {
            float starstime = stars[currentLevel];
            float halfofstarstime = starstime / 2;
            levelkey = "level" + currentLevel;
            if (timeleft <= halfofstarstime) {
                starsImage.transform.GetChild(0).gameObject.SetActive(true);
                starsImage.transform.GetChild(1).gameObject.SetActive(false);
                starsImage.transform.GetChild(2).gameObject.SetActive(false);
                PlayerPrefs.SetInt(levelkey, 1);
            }

            if (timeleft < starstime && timeleft > halfofstarstime) {
                starsImage.transform.GetChild(0).gameObject.SetActive(true);
                starsImage.transform.GetChild(1).gameObject.SetActive(true);
                starsImage.transform.GetChild(2).gameObject.SetActive(false);
                PlayerPrefs.SetInt(levelkey, 2);
            }

            if (timeleft > starstime) {
                starsImage.transform.GetChild(0).gameObject.SetActive(true);
                starsImage.transform.GetChild(1).gameObject.SetActive(true);
                starsImage.transform.GetChild(2).gameObject.SetActive(true);
                PlayerPrefs.SetInt(levelkey, 3);
            }
        }
    }
}
