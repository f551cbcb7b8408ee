/*
 * Runs one match scene from setup through the end screen, with the string field guiMode as the
 * shared state that all the methods read and set. Start finds the tagged player objects, loads a
 * SavedMatchData settings object or builds one from inspector defaults, copies its settings into
 * fields, hides unjoined slots, sets up the objects for the mode (0-3) and fills a pool of 50
 * inactive bullets. LateUpdate runs the opening countdown while guiMode is "GameStarting", then
 * enables the players and switches to "InGame". Update then drives the clock, the per-mode
 * scoring, turn-based firing, powerup spawn timing, pausing and the hold-to-confirm exit.
 * PlayerWin and PlayerLost flash the screen, ramp time to zero and hand stats to
 * MatchEndSequenceController, while SetPauseScreen must be called before any pause path runs.
 */
using InControl;
using Steamworks;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;


public class GameManager : MonoBehaviour
{
	//STUFF FOR INSPECTOR
	[Range(5, 180)]
	public int defaultMatchLength = 180;
	/// <summary>
	/// Like defaultMatchLength, this is used only when Start creates the settings object itself.
	/// </summary>
	[Range(0, 20)]
	public int defaultBounceLimit = 3;
	/// <summary>
	/// Holds the Steam overlay registration; it is created in OnEnable only when
	/// SteamManager.Initialized is true.
	/// </summary>
	protected Callback<GameOverlayActivated_t> m_GameOverlayActivated;

	//VARIABLES
	private GameObject mainCamera;
	/// <summary>
	/// Assigned only through SetPauseScreen, and every pause path in Update and
	/// OnGameOverlayActivated calls into it.
	/// </summary>
	private PauseScreenController pauseScreen;
	public GameObject screenOverlay;
	public GameObject[] playerArrows;
	/// <summary>
	/// When true, Start skips saved data and music, forces a bounce limit of 3 and resets all four
	/// players, and Update only pins guiMode to "InGame".
	/// </summary>
	public bool isMainMenuDemo;

	[Header("Default Testing Settings")]

	[Range(0, 3)]
	public int defaultModeForLevel;
	public SavedMatchData savedDataScript;

	[HideInInspector]
	public int gameMode; //0 - Trials, 1 - Core Collection, 2 - Golden Flag, 3 - Zone Control
	/// <summary>
	/// Device count taken at Start; Update treats any later lower count as an unplugged controller
	/// and pauses.
	/// </summary>
	private int controllerCount;

	/// <summary>
	/// Start sizes this by how many of the tags Player1-Player4 exist, then fills slot n from the
	/// tag Player(n+1).
	/// </summary>
	public GameObject[] Player;
	/// <summary>
	/// Starts at 4 and drops by one per unjoined slot, then is forced to 1 in Trials; it bounds the
	/// random first shooter in the turn-based firing mod.
	/// </summary>
	public int totalPlaying;
	/// <summary>
	/// Pause checks compare Time.timeScale to this exactly, so a pause can only start after a time
	/// ramp has fully finished.
	/// </summary>
	public float defaultTime = 1.0f;
	public bool timeLimitEnabled = false;
	/// <summary>
	/// Restored on scene exit and halved during the end-of-match slow motion.
	/// </summary>
	private float defaultDeltaTime = 0.01f;
	/// <summary>
	/// Seconds left on the clock, counted down only while "InGame" with a limit and outside Trials,
	/// and clamped at 0 so the exact zero check can fire the result.
	/// </summary>
	public float currentTime;
	public TextMeshPro clockObject;
	public float playersLiving;

	//Gamemode Specrific Variables
	public GameObject controlZone;
	public GameObject flag;
	/// <summary>
	/// One-based holder of the control zone: slot plyr scores when this equals plyr+1, so any value
	/// outside 1-4 scores for nobody.
	/// </summary>
	public int heldByPlayer;
	private int lastHeldByPlayer;
	public GameObject[] flagGoals;
	/// <summary>
	/// Index into flagGoals of the goal that Golden Flag currently opens.
	/// </summary>
	public int activeGoal;
	/// <summary>
	/// Goals stay closed until this is true, and Update clears it again once a player reaches the
	/// score limit.
	/// </summary>
	public bool firstFlagGrabDone = false;

	//POWERUPS!
	public GameObject[] powerupSpawns;
	public bool afterYouMod;
	private bool chargeTrig;
	/// <summary>
	/// One-based player allowed to fire next; 0 means nobody while fireDelay is still counting
	/// down.
	/// </summary>
	public int whoCanFire;
	/// <summary>
	/// 0 makes the next shooter random; 1-4 pass the turn to the next number.
	/// </summary>
	public int whoFiredLast;

	private int[] playerChar = new int[] { 0, 1, 2, 3 };

	public bool[] playerPlaying = new bool[4];
	public GameObject[] playerIcon = new GameObject[4];
	public GameObject[] playerIconPics = new GameObject[4];
	public Sprite[] iconCharPics = new Sprite[4];
	public GameObject[] playerPowerupGUIPic = new GameObject[4];
	public GameObject[] playerPowerupGUITimer = new GameObject[4];
	/// <summary>
	/// Indexed by character number minus one, so the four colours match characters 1-4 in saved
	/// data.
	/// </summary>
	private Color[] charColor = new Color[] { new Color(1f, 0.5019608f, 0.1764706f, 1), new Color(1f, 0.32156864f, 0.98039216f, 1), new Color(0.3019608f, 1, 0.39215687f, 1), new Color(0.23529412f, 0.9098039f, 0.95686275f, 1) };

	//MODS
	[Header("MODS")]
	public bool overheatMod;
	public bool weakShield;
	public bool deadlyShield;
	public bool permanentBigShot;
	public bool permanentBurstShot;
	public bool permanentRepulsor;

	public GameObject screenAnimations;
	private Animator screenAnimControl;

	public MatchEndSequenceController matchEndSequence;

	/// <summary>
	/// Hold-to-confirm progress on the win screen; reaching 1 leaves for the menu.
	/// </summary>
	public float confirmButtonTimer;

	//GAMEMODE SCORE BOARDS
	public float[] playerHealth = new float[] { 1f, 5f, 5f, 5f };
	private bool[] playerDeathTrig = new bool[4];

	public HealthTabArray[] healthTabs = new HealthTabArray[4];

	/// <summary>
	/// Seconds each player has held the control zone toward the next point.
	/// </summary>
	private float[] scoreDelay = new float[4];
	public float[] playerScore = new float[4];
	/// <summary>
	/// Trails playerScore by one step per frame in Core Collection, and each step plays the score
	/// animation, so a jump of three cores plays three animations over three frames.
	/// </summary>
	private float[] previousScore = new float[4];
	public float scoreLimit = 100f;
	public TextMeshPro[] playerScoreBoards = new TextMeshPro[4];
	public Animator[] pointScoreAnim = new Animator[4];
	/// <summary>
	/// Update consumes each true flag by adding a point, clearing the flag and asking for a new
	/// goal.
	/// </summary>
	public bool[] plyrAtGoal = new bool[4];
	/// <summary>
	/// Starts true so the first Golden Flag Update picks a goal.
	/// </summary>
	private bool selectNewGoal = true;

	public bool powerupsEnabled = true;
	/// <summary>
	/// Starting at 10 against the default 25-second limit puts the first spawn 15 seconds of scaled
	/// time into the match.
	/// </summary>
	private float powerupTimer = 10f;
	/// <summary>
	/// Replaced by powerupRapidTimeLimit (10 seconds) when saved data enables extraPowerups.
	/// </summary>
	private float powerupTimeLimit = 25f;
	private float powerupRapidTimeLimit = 10f;
	private bool powerupTriggerReady = true;
	public int bulletBounceLimit = 3;
	public float fireDelay = 1f;
	public bool friendlyFire = true;
	public bool bigShotSpawnOn = true;
	public bool burstShotSpawnOn = true;
	public bool repulsorSpawnOn = true;
	public bool beamCannonSpawnOn = true;

	//MUSIC AND SFX

	public AudioManager audioManager;
	// music & vca
	AudioSource gManSFX;
	public AudioClip countdown;
	public AudioClip startMatch;
	public AudioClip death;
	public AudioClip confirm;
	public AudioClip gunCharged;
	public AudioClip matchOver;

	/// <summary>
	/// String state machine: "GameStarting", "InGame", "Paused", "MatchOver", then "WinScreen" or
	/// "GameOver", and "Exiting"; the checks are exact string compares, so a misspelled value
	/// matches no branch.
	/// </summary>
	public string guiMode = "GameStarting";
	/// <summary>
	/// LateUpdate counts this down to start the match, then counts it back up to 6 to slide the
	/// mode banner away.
	/// </summary>
	private float startCountdown = 8f;
	private bool firstFlashDone = false;
	private bool threeTrig = false;
	private bool twoTrig = false;
	private bool oneTrig = false;
	/// <summary>
	/// The end checks run every frame, so this flag keeps PlayerWin or PlayerLost from being
	/// started more than once.
	/// </summary>
	private bool winnerDeclared = false;
	private bool finalFlashDone = false;

	public GameObject bullet;
	public List<GameObject> bulletPool;
	private int pooledAmount = 50;

	public bool forcePSIcons = false;

	//STATS TRACKING
	public int[] numShotsFired = new int[4];
	public int[] numShotsHitOthers = new int[4];
	public int[] numShotsHitSelf = new int[4];

	public GameObject savedDataPrefab;

	/// <summary>
	/// Registers for overlay events only when Steam is initialized, so without Steam the overlay
	/// never pauses the game.
	/// </summary>
	private void OnEnable() {
		if (SteamManager.Initialized) {
			m_GameOverlayActivated = Callback<GameOverlayActivated_t>.Create(OnGameOverlayActivated);
		}
	}

	private void OnGameOverlayActivated(GameOverlayActivated_t pCallback) {
		// A nonzero m_bActive means the overlay opened; closing it does nothing here, so the game
		// stays paused until UnpauseGame runs.
		if (pCallback.m_bActive != 0) {
			if (!isMainMenuDemo) {
				if (guiMode == "InGame") {
					pauseScreen.ActivatePauseScreen(0, false, false);
					guiMode = "Paused";
					audioManager.Lowpass(true);
					// Ramps time scale from defaultTime to 0 over 0.1 unscaled seconds.
					StartCoroutine(ChangeTime(.1f, defaultTime, 0));
				}
			}
		}
	}

	// Use this for initialization
	void Start()
	{
		mainCamera = GameObject.Find("Main Camera");

		gManSFX = this.gameObject.GetComponent<AudioSource>();
		gManSFX.ignoreListenerPause = true;
		matchEndSequence.gameObject.SetActive(false);
		//Players Setup
		int plyrNum = 0;
		// Counts the player tags first so the array can be sized before it is filled.
		if (GameObject.FindGameObjectWithTag("Player1") != null)
			plyrNum++;
		if (GameObject.FindGameObjectWithTag("Player2") != null)
			plyrNum++;
		if (GameObject.FindGameObjectWithTag("Player3") != null)
			plyrNum++;
		if (GameObject.FindGameObjectWithTag("Player4") != null)
			plyrNum++;

		Player = new GameObject[plyrNum];

		if (plyrNum >= 1) {
			Player[0] = GameObject.FindGameObjectWithTag("Player1");
		}
		if (plyrNum >= 2) {
			Player[1] = GameObject.FindGameObjectWithTag("Player2");
		}
		if (plyrNum >= 3) {
			Player[2] = GameObject.FindGameObjectWithTag("Player3");
		}
		if (plyrNum >= 4) {
			Player[3] = GameObject.FindGameObjectWithTag("Player4");
		}

		// Looks for a settings object carried into the scene; outside the demo, if none is found,
		// one is built from inspector values so the level can run on its own.
		if (GameObject.FindWithTag("SavedData") != null)
		{
			savedDataScript = GameObject.FindWithTag("SavedData").GetComponent<SavedMatchData>();
		}
		if (savedDataScript == null && !isMainMenuDemo) {
			GameObject myData = Instantiate(savedDataPrefab);
			savedDataScript = myData.GetComponent<SavedMatchData>();
			savedDataScript.gameMode = defaultModeForLevel;
			savedDataScript.bulletBounceLimit = defaultBounceLimit;
			savedDataScript.timeLimitEnabled = false;
			savedDataScript.matchTimeLimit = defaultMatchLength;
			savedDataScript.scoreLimit = 5;
			savedDataScript.afterYou = false;
			savedDataScript.friendlyFire = friendlyFire;
			savedDataScript.weakShields = weakShield;
			savedDataScript.powerupsEnabled = powerupsEnabled;
			savedDataScript.bigShotSpawnOn = bigShotSpawnOn;
			savedDataScript.permanentBigShot = permanentBigShot;
			savedDataScript.burstShotSpawnOn = burstShotSpawnOn;
			savedDataScript.permanentBurstShot = permanentBurstShot;
			savedDataScript.repulsorSpawnOn = repulsorSpawnOn;
			savedDataScript.permanentRepulsor = permanentRepulsor;
			savedDataScript.beamCannonSpawnOn = beamCannonSpawnOn;

			// Outside Trials slot 0 always joins and slot n joins when at least n+1 InControl
			// devices exist, so two devices join slots 0 and 1; characters are saved one-based,
			// hence chosenCharacter + 1.
			if (savedDataScript.gameMode != 0) {
				for (int plyr = 0; plyr < 4; plyr++) {
					if (InputManager.Devices.Count >= plyr + 1 || plyr == 0) {
						savedDataScript.playerHasJoined[plyr] = true;
						savedDataScript.playerCharacter[plyr] = Player[plyr].GetComponent<PlayerController>().chosenCharacter + 1;
					} else {
						savedDataScript.playerHasJoined[plyr] = false;
					}
				}
			} else {
				// Trials only ever joins player one.
				savedDataScript.playerHasJoined[0] = true;
				savedDataScript.playerCharacter[0] = Player[0].GetComponent<PlayerController>().chosenCharacter + 1;
			}
		}

		if (savedDataScript != null && !isMainMenuDemo) {
			gameMode = savedDataScript.gameMode;
			for (int plyr = 0; plyr < 4; plyr++) {
				// Lives are copied into all four slots, joined or not.
				playerHealth[plyr] = savedDataScript.lives;
				playerPlaying[plyr] = savedDataScript.playerHasJoined[plyr];
				if (playerPlaying[plyr]) {
					// Saved character numbers run 1-4, so character 3 selects iconCharPics[2] and
					// charColor[2].
					playerIconPics[plyr].GetComponent<SpriteRenderer>().sprite = iconCharPics[savedDataScript.playerCharacter[plyr] - 1];
					matchEndSequence.playerChar[plyr] = savedDataScript.playerCharacter[plyr] - 1;
					playerIcon[plyr].GetComponent<SpriteRenderer>().color = charColor[savedDataScript.playerCharacter[plyr] - 1];
				}
			}
			bulletBounceLimit = savedDataScript.bulletBounceLimit;
			timeLimitEnabled = savedDataScript.timeLimitEnabled;
			currentTime = savedDataScript.matchTimeLimit;
			scoreLimit = savedDataScript.scoreLimit;
			friendlyFire = savedDataScript.friendlyFire;
			overheatMod = savedDataScript.overheat;
			weakShield = savedDataScript.weakShields;
			powerupsEnabled = savedDataScript.powerupsEnabled;
			// extraPowerups swaps the spawn interval from the 25-second default to 10 seconds.
			powerupTimeLimit = savedDataScript.extraPowerups ? powerupRapidTimeLimit : powerupTimeLimit;
			bigShotSpawnOn = savedDataScript.bigShotSpawnOn;
			burstShotSpawnOn = savedDataScript.burstShotSpawnOn;
			repulsorSpawnOn = savedDataScript.repulsorSpawnOn;
			beamCannonSpawnOn = savedDataScript.beamCannonSpawnOn;
			permanentBigShot = savedDataScript.permanentBigShot;
			permanentBurstShot = savedDataScript.permanentBurstShot;
			permanentRepulsor = savedDataScript.permanentRepulsor;
			forcePSIcons = savedDataScript.forcePSIcons;
		}

		for (int plyr = 0; plyr < 4; plyr++) {
			matchEndSequence.playerPlaying[plyr] = playerPlaying[plyr];
			matchEndSequence.forcePSIcons = forcePSIcons;
		}

		screenAnimControl = screenAnimations.GetComponent<Animator>();

		//assign audioManager
		if (!isMainMenuDemo) {
			// Outside the demo this needs an object tagged Music that carries an AudioManager.
			audioManager = GameObject.FindGameObjectWithTag ("Music").GetComponent<AudioManager> ();
			audioManager.musicState = 2;
			audioManager.StartBattleMusic(1);
		}

		if (isMainMenuDemo) {
			bulletBounceLimit = 3;
		}

		//MANIPULATES POWERUP SPAWNERS DEPENDING ON MOD SETTINGS
		powerupSpawns = GameObject.FindGameObjectsWithTag("PowerupSpawner");
		for (int i = 0; i < powerupSpawns.Length; i++) {
			powerupSpawns[i].GetComponent<PowerupSpawnpointController>().gMan = this;
		}

		// Example: with four player objects and only slots 0 and 2 joined, slots 1 and 3 are
		// deactivated and totalPlaying becomes 2.
		totalPlaying = 4; //Changes if not all 4 are playing;
		for (int plyr = 0; plyr < Player.Length; plyr++) {
			if (!playerPlaying[plyr]) {
				Player[plyr].SetActive(false);
				totalPlaying--;
			}
		}
		if (gameMode == 0) {
			totalPlaying = 1;
		}
		// playersLiving starts out equal to the number of players taking part.
		playersLiving = totalPlaying;

		controllerCount = InputManager.Devices.Count;

		// The overlay starts solid black, and LateUpdate fades it during the countdown.
		screenOverlay.SetActive(true);
		screenOverlay.GetComponent<Renderer>().material.color = Color.black;

		for (int plyr = 0; plyr < 4; plyr++) {
			if (playerPlaying[plyr]) {
				playerIcon[plyr].SetActive(true);
				if (!isMainMenuDemo) {
					playerArrows[plyr].SetActive(true);
					playerArrows[plyr].GetComponent<PlayerNamePointerController>().plyrCharacter = savedDataScript.playerCharacter[plyr] - 1;
				}
			} else {
				playerIcon[plyr].SetActive(false);
				playerArrows[plyr].SetActive(false);
			}
		}

		//Scoreboard stuff here
		if (gameMode == 1 || gameMode == 2 || gameMode == 3) {
			for (int plyr = 0; plyr < 4; plyr++) {
				if (playerPlaying[plyr]) {
					for (int health = 0; health < 5; health++) {
						healthTabs[plyr].numTabs[health].SetActive(false);
					}
				}
			}
		}

		if (gameMode == 0) {
			controlZone.SetActive (false);
			flag.SetActive (false);
			clockObject.enabled = false;
		}
		// Core Collection is always timed whatever the saved setting; "2:00" shows only until the
		// first "InGame" Update writes currentTime.
		if (gameMode == 1) //Core Collection
		{
			flag.SetActive(false);
			controlZone.SetActive(false);

			for (int flags = 0; flags < flagGoals.Length; flags++) {
				flagGoals[flags].SetActive(false);
			}
			timeLimitEnabled = true;
			clockObject.enabled = true;
			clockObject.text = "2:00";
		}
		// In Golden Flag the clock object stays disabled, though timeLimitEnabled can still come
		// from saved data.
		if (gameMode == 2) //Golden Flag
		{
			controlZone.SetActive(false);

			clockObject.enabled = false;
		}
		if (gameMode == 3) //Zone Control
		{
			flag.SetActive(false);
		}

		// The pool is filled after bulletBounceLimit is final, because each bullet gets the bounce
		// limit value and the Player array when it is created.
		bulletPool = new List<GameObject>();
		for (int i = 0; i < pooledAmount; i++) {
			GameObject obj = Instantiate(bullet);
			obj.GetComponent<BulletController>().PlayerObjects = Player;
			obj.GetComponent<BulletController>().bounceLimit = bulletBounceLimit;
			obj.SetActive(false);
			bulletPool.Add(obj);
		}

		// 10 is MainMenuReset's code for all four players.
		if (isMainMenuDemo) {
			MainMenuReset(10);
		} else {
			Cursor.lockState = CursorLockMode.Confined;
		}
	}

	/// <summary>
	/// 10 resets every slot 0-3, so it needs four player objects; any other value resets that one
	/// slot.
	/// </summary>
	public void MainMenuReset(int plyr) {
		if (plyr == 10) {
			for (int i = 0; i < 4; i++) {
				Player[i].GetComponent<PlayerController>().MainMenuResetState();
			}
		} else {
			Player[plyr].GetComponent<PlayerController>().MainMenuResetState();
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		if (!isMainMenuDemo) {
			// The clock runs only while "InGame" with a limit and never in Trials, so pauses and
			// the countdown freeze it.
			if (timeLimitEnabled && guiMode == "InGame" && gameMode != 0) {
				currentTime -= Time.deltaTime;
				if (currentTime < 0) {
					currentTime = 0;
				}
				// Time display setup
				int minutes = Mathf.FloorToInt (currentTime / 60F);
				int seconds = Mathf.FloorToInt (currentTime - minutes * 60);
				string formattedTime = string.Format ("{0:0}:{1:00}", minutes, seconds);

		  
				clockObject.text = formattedTime;
				if (currentTime == 0 && !winnerDeclared) {
					bool [] inFirstPlace = new bool[4];
					int firstPlaceCount = 0;
					for (int i = 0; i < 4; i++) {
						// Cores are recorded for the end screen before the hit bonus is added.
						matchEndSequence.numCoresCollected[i] = (int)playerScore[i];
						// Hits on others are added only to rank the players: scores 4 and 3 with
						// hits 0 and 2 become 4 and 5, so the second player wins; the bonus is
						// removed again after the tie check.
						playerScore [i] += numShotsHitOthers [i];
					}
					//Check if there's a tie
					for (int i = 0; i < 4; i++) {
						if (playerScore [i] == Mathf.Max (playerScore)) {
							inFirstPlace [i] = true;
							firstPlaceCount++;
						}
					}
					for (int i = 0; i < 4; i++) {
						playerScore [i] -= numShotsHitOthers [i];
					}

					//If there's a tie, skip the numbers
					if (firstPlaceCount > 1) {
						StartCoroutine (PlayerWin (10));
					} else {
						for (int i = 0; i < 4; i++) {
							if (inFirstPlace [i] == true) {
								StartCoroutine (PlayerWin (i));
							}
						}
					}
					mainCamera.GetComponent<ScreenShake>().magnitude = 0.8f;
					mainCamera.GetComponent<ScreenShake>().duration = 0.8f;
					mainCamera.GetComponent<ScreenShake>().ShakeStart();
				}
			}

			//Gamemode behaviors

			//TRIALS
			if (gameMode == 0) {
				// Tab i is on while lives are at least i+1 and at most 5: 3 lives lights tabs 0-2,
				// while 7 lives hides every tab and shows "x7" instead.
				for (int health = 0; health < 5; health++) {
					if (playerHealth[0] >= health + 1 && playerHealth[0] <= 5) {
						healthTabs[0].numTabs[health].SetActive(true);
					} else if (playerHealth[0] < health + 1 || playerHealth[0] > 5) {
						healthTabs[0].numTabs[health].SetActive(false);
					}
				}
				if (playerHealth[0] > 5) {
					playerScoreBoards[0].enabled = true;
					playerScoreBoards[0].fontSize = 5f;
					playerScoreBoards[0].text = "x" + playerHealth[0];
				}
				if (playerHealth[0] <= 5) {
					playerScoreBoards[0].enabled = false;
				}
				// Losing needs lives to be exactly 0.
				if (playerHealth[0] == 0 && !winnerDeclared) {
					StartCoroutine(PlayerLost());
				}
			}

			//CORE COLLECTION
			if (gameMode == 1) {
				//Manage Scoreboards
				for (int plyr = 0; plyr < 4; plyr++) {
					// Catches the displayed score up by one point per frame and animates each
					// point.
					if (previousScore [plyr] < playerScore [plyr]) {
						previousScore [plyr]++;
						ScoreAnimations (plyr);
					}
					// The score limit ends the match only when untimed, and the score is clamped
					// to the limit before the win starts.
					if (playerScore [plyr] >= scoreLimit && !winnerDeclared && !timeLimitEnabled) {
						playerScore [plyr] = scoreLimit;
						StartCoroutine (PlayerWin (plyr));
					}
					playerScoreBoards[plyr].fontSize = 5f;
					// A timed match shows only the player label, such as "P1", never the score.
					if (timeLimitEnabled) {
						playerScoreBoards [plyr].text = "P" + (plyr + 1);
					} else {
						playerScoreBoards [plyr].text = (int)(playerScore [plyr]) + "/" + scoreLimit;
					}
				}
			}

			//===GOLDEN FLAG=== 
			if (gameMode == 2) {
				// The flag and scoreboards are switched on again every frame in this mode.
				flag.SetActive (true);
				for (int plyr = 0; plyr < 4; plyr++) {
					playerScoreBoards [plyr].enabled = true;
				}

				for (int plyr = 0; plyr < 4; plyr++) {
					if (plyrAtGoal [plyr] == true) {
						playerScore [plyr]++;
						selectNewGoal = true;
						plyrAtGoal [plyr] = false;
						ScoreAnimations (plyr);
					}
					// Reaching the limit clears firstFlagGrabDone, which closes all goals.
					if (playerScore [plyr] >= scoreLimit && !timeLimitEnabled) {
						firstFlagGrabDone = false;
						if (!winnerDeclared) {
							playerScore [plyr] = scoreLimit;
							StartCoroutine (PlayerWin (plyr));
						}
					}
					playerScoreBoards[plyr].fontSize = 5f;
					if (timeLimitEnabled) {
						playerScoreBoards [plyr].text = "-" + ((int)playerScore [plyr]) + "-";
					} else {
						playerScoreBoards [plyr].text = (int)playerScore [plyr] + "/" + scoreLimit;
					}
				}

				// Picks a random goal and steps forward if it matches the current one, wrapping at
				// the end: with 3 goals, active 2 and a roll of 2, the result is 3, which wraps to
				// 0.
				if (selectNewGoal) {
					int newGoal = Random.Range (0, flagGoals.Length);
					if (newGoal == activeGoal) {
						newGoal++;
					}
					if (newGoal == flagGoals.Length) {
						newGoal = 0;
					}
					activeGoal = newGoal;
					selectNewGoal = false;
				}

				
				// Only the active goal animates and has its collider on, and only after the first
				// flag grab.
				for (int i = 0; i < flagGoals.Length; i++) {				
					if ((i == activeGoal) && (firstFlagGrabDone == true)) {
						flagGoals [i].GetComponent<Animator> ().SetBool ("GoalActive", true);
						flagGoals[i].GetComponent<CircleCollider2D>().enabled = true;
					} else {
						flagGoals [i].GetComponent<Animator> ().SetBool ("GoalActive", false);
						flagGoals[i].GetComponent<CircleCollider2D>().enabled = false;
					}
				}					
			}
				
			//===ZONE CONTROL===
			if (gameMode == 3) {
				controlZone.SetActive(true);
				for (int plyr = 0; plyr < 4; plyr++) {
					playerScoreBoards[plyr].enabled = true;
				}

				for (int plyr = 0; plyr < 4; plyr++) {
					// Holders are one-based, so slot 0 scores when heldByPlayer is 1.
					if (heldByPlayer == plyr + 1) {
						// scoreDelay is not reset when a player loses the zone, so partial
						// progress carries over to the next hold.
						scoreDelay [plyr] += Time.deltaTime;
						if (scoreDelay [plyr] >= 6f) { //Every 6 seconds, score point
							playerScore [plyr]++;
							scoreDelay [plyr] = 0;
							ScoreAnimations(plyr);
						}
					}
					if ((playerScore[plyr] >= scoreLimit) && (!winnerDeclared) && !timeLimitEnabled) {
						playerScore [plyr] = scoreLimit;
						StartCoroutine (PlayerWin (plyr));
					}
					playerScoreBoards[plyr].fontSize = 5f;
					if (timeLimitEnabled) {
						playerScoreBoards [plyr].text = "-" + ((int)playerScore [plyr]) + "-";
					} else {
						playerScoreBoards [plyr].text = (int)playerScore [plyr] + "/" + scoreLimit;
					}
				}

			

			}

			// fireDelay counts down in scaled time and keeps whoCanFire at 0; once it is spent a
			// shooter is chosen, random in 1..totalPlaying if nobody has fired yet (Random.Range
			// excludes its int maximum), otherwise the number after whoFiredLast, with 4 wrapping
			// to 1.
			if (afterYouMod) {
				if (fireDelay > 0) {
					fireDelay -= Time.deltaTime;
					whoCanFire = 0;
					chargeTrig = false;
				} else if (fireDelay <= 0 && whoCanFire == 0) {
					// chargeTrig makes the charged sound play once per charge.
					if (!chargeTrig) {
						chargeTrig = true;
						gManSFX.clip = gunCharged;
						gManSFX.Play();
					}
					if (whoFiredLast == 0) {
						whoCanFire = Random.Range (1, totalPlaying + 1);
					} else if (whoFiredLast == 1) {
						whoCanFire = 2;
					} else if (whoFiredLast == 2) {
						whoCanFire = 3;
					} else if (whoFiredLast == 3) {
						whoCanFire = 4;
					} else if (whoFiredLast == 4) {
						whoCanFire = 1;
					}
					// Each check hands the turn to the next slot if the chosen one is not playing
					// or has no lives, in order 1 to 4; for example, 2 with slot 1 out becomes 3.
					if (playerPlaying [0] == false || playerHealth [0] == 0) {
						if (whoCanFire == 1) {
							whoCanFire = 2;
						}
					}
					if (playerPlaying [1] == false || playerHealth [1] == 0) {
						if (whoCanFire == 2) {
							whoCanFire = 3;
						}
					}
					if (playerPlaying [2] == false || playerHealth [2] == 0) {
						if (whoCanFire == 3) {
							whoCanFire = 4;
						}
					}
					if (playerPlaying [3] == false || playerHealth [3] == 0) {
						if (whoCanFire == 4) {
							whoCanFire = 1;
						}
					}
				}
			}

			//Power ups
			if (powerupsEnabled) {
				// Spawning needs at least one powerup type enabled.
				if (burstShotSpawnOn || bigShotSpawnOn || repulsorSpawnOn || beamCannonSpawnOn) {
					powerupTriggerReady = true;
					// A single blocked spawner holds back the whole round.
					for (int i = 0; i < powerupSpawns.Length; i++) {
						if (powerupSpawns [i].GetComponent<PowerupSpawnpointController> ().blocked == true) {
							powerupTriggerReady = false;
							break;
						}
					}

					powerupTimer += Time.deltaTime;
					// A round due while blocked rewinds the timer to 3 seconds before the limit,
					// so with a limit of 25 it retries from 22.
					if (powerupTimer >= powerupTimeLimit && powerupTriggerReady == false) {
						powerupTimer = powerupTimeLimit - 3;
					}
					if (powerupTimer >= powerupTimeLimit && powerupTriggerReady == true) {
						// All platforms are activated together and the timer restarts from 0.
						for (int i = 0; i < powerupSpawns.Length; i++) {
							powerupSpawns [i].GetComponent<PowerupSpawnpointController> ().platformActive = true;
						}
						powerupTimer = 0;
					}
				}
			}
			//Pause Game

			for (int plyr = 0; plyr < 4; plyr++) {
				// Device index equals player slot, and slots without a device are skipped.
				if (InputManager.Devices.Count >= plyr + 1) {
					if (playerPlaying[plyr]) {
						// The exact timeScale check blocks a new pause while an unpause ramp is
						// still running.
						if (InputManager.Devices[plyr].CommandWasPressed && guiMode == "InGame" && Time.timeScale == defaultTime) {
							pauseScreen.ActivatePauseScreen(plyr, false, false);
							guiMode = "Paused";
							audioManager.Lowpass(true);
							StartCoroutine(ChangeTime(.1f, defaultTime, 0));
						}
					}
				}
			}

			// The keyboard pauses on behalf of slot 0.
			if (Input.GetKeyDown("escape") && guiMode == "InGame" && Time.timeScale == defaultTime) {
				pauseScreen.ActivatePauseScreen(0, false, false);
				guiMode = "Paused";
				audioManager.Lowpass(true);
				StartCoroutine(ChangeTime(.1f, defaultTime, 0));
			}

			//CONTROLLER UNPLUGGED
			if (InputManager.Devices.Count < controllerCount && guiMode == "InGame" && Time.timeScale == defaultTime) {
				pauseScreen.ActivatePauseScreen(0, false, true);
				guiMode = "Paused";
				audioManager.Lowpass(true);
				StartCoroutine(ChangeTime(.1f, defaultTime, 0));
			}

			if (guiMode == "MatchOver") {
				
			}

			// Time scale is 0 here, so the fade uses unscaled delta time.
			if (guiMode == "GameOver") {
				screenOverlay.GetComponent<Renderer>().material.color = Color.Lerp(screenOverlay.GetComponent<Renderer>().material.color, new Color(0f, 0f, 0f, 0f), 0.5f * Time.unscaledDeltaTime);
			}

			// While confirm is held the timer rises by matchEndSequence.myDelta, otherwise it
			// falls, and it never drops below 0; at 1 BackToMenu sets "Exiting" at once, so it
			// starts only once.
			if (guiMode == "WinScreen" && matchEndSequence.readyToQuit) {
				if (InputManager.ActiveDevice.Action1.IsPressed || Input.GetKey(KeyCode.X) || Input.GetKey(KeyCode.Return)) {
					confirmButtonTimer += matchEndSequence.myDelta;
				} else {
					confirmButtonTimer -= matchEndSequence.myDelta;
				}
				if (confirmButtonTimer < 0) {
					confirmButtonTimer = 0;
				}

				if (confirmButtonTimer >= 1) {
					StartCoroutine(BackToMenu());
				}
			}

			// The first frame clears the overlay if the countdown flash had run, then a lerp
			// factor of 300 × deltaTime, above 1 at normal frame rates, turns it black almost at
			// once.
			if (guiMode == "Exiting") { //Transition to next scene
				if (firstFlashDone) {
					firstFlashDone = false;
					screenOverlay.GetComponent<Renderer>().material.color = new Color(0f, 0f, 0f, 0f);
				}
				screenOverlay.GetComponent<Renderer>().material.color = Color.Lerp(screenOverlay.GetComponent<Renderer>().material.color, Color.black, 300 * Time.deltaTime);
			}
		} else if (isMainMenuDemo) {
			// The demo has no countdown, so it stays in "InGame".
			guiMode = "InGame"; //Demo Mode - All players need to be in "InGame" for GUIMode in this case.
		}
	}

	/// <summary>
	/// Pitch rises as a player nears the limit: more than 3 points left gives 0.9, then 1.0, 1.1
	/// and 1.2, and 1.3 at the limit; the camera shake adds 0.1 magnitude and 0.2 duration per
	/// call, so rapid scores stack.
	/// </summary>
	private void ScoreAnimations (int plyr) {
		pointScoreAnim [plyr].SetTrigger ("playScoreAnim");
		playerIcon [plyr].GetComponent<Animator> ().SetTrigger ("playScoreAnim");
		pointScoreAnim [plyr].gameObject.transform.localScale = new Vector3 (2, 2, 2);
		// The z offset of -19 places the popup in front of the player.
		pointScoreAnim [plyr].gameObject.transform.position = Player [plyr].transform.position + new Vector3 (0, 0, -19);
		if (scoreLimit - playerScore [plyr] > 3) {
			pointScoreAnim [plyr].gameObject.GetComponent<AudioSource> ().pitch = 0.9f;
		}
		if (scoreLimit - playerScore [plyr] == 3) {
			pointScoreAnim [plyr].gameObject.GetComponent<AudioSource> ().pitch = 1f;
		}
		if (scoreLimit - playerScore [plyr] == 2) {
			pointScoreAnim [plyr].gameObject.GetComponent<AudioSource> ().pitch = 1.1f;
		}
		if (scoreLimit - playerScore [plyr] == 1) {
			pointScoreAnim [plyr].gameObject.GetComponent<AudioSource> ().pitch = 1.2f;
		}
		if (scoreLimit - playerScore [plyr] == 0) {
			pointScoreAnim [plyr].gameObject.GetComponent<AudioSource> ().pitch = 1.3f;
		}
		pointScoreAnim [plyr].gameObject.GetComponent<AudioSource> ().volume = 0.4f;
		pointScoreAnim [plyr].gameObject.GetComponent<AudioSource> ().Play ();
		playerIcon [plyr].GetComponent<ScreenShake>().magnitude = 0.3f;
		playerIcon [plyr].GetComponent<ScreenShake>().duration = 0.6f;
		playerIcon [plyr].GetComponent<ScreenShake>().ShakeStart();
		mainCamera.GetComponent<ScreenShake>().magnitude += 0.1f;
		mainCamera.GetComponent<ScreenShake>().duration += 0.2f;
		mainCamera.GetComponent<ScreenShake>().ShakeStart();
	}

	/// <summary>
	/// These public wrappers let UI code start the coroutines.
	/// </summary>
	public void RestartTheLevel()
	{
		StartCoroutine(RestartLevel());
	}

	public void ExitToMenu() {
		StartCoroutine(BackToMenu());
	}

	/// <summary>
	/// The second argument true opens the pause screen in its lose form.
	/// </summary>
	public void InitiateLoseMenu() {
		pauseScreen.ActivatePauseScreen(0, true, false);
	}

	/// <summary>
	/// Time scale 0.01 with a scaled 0.01-second wait takes about one real second; time scale and
	/// fixedDeltaTime are static, so they are restored before the reload.
	/// </summary>
	private IEnumerator RestartLevel()
	{
		if (audioManager != null && audioManager.musicState == 3)
			audioManager.musicState = 2;
		UnityEngine.Time.timeScale = 0.01f;
		yield return new WaitForSeconds (.01f);
		UnityEngine.Time.timeScale = 1f;
		audioManager.Lowpass(false);
		UnityEngine.Time.fixedDeltaTime = defaultDeltaTime;
		guiMode = "GameStarting";
		startCountdown = 12f;
		// Reloads the current scene by its build index.
		Application.LoadLevel(Application.loadedLevel);
	}

	/// <summary>
	/// Sets "Exiting" first so Update fades to black, moves music from state 2 to 1, restores time
	/// and loads scene 0.
	/// </summary>
	private IEnumerator BackToMenu()
	{
		guiMode = "Exiting";
		if (audioManager != null && audioManager.musicState == 2)
			audioManager.musicState = 1;
		UnityEngine.Time.timeScale = 0.01f;
		yield return new WaitForSeconds (.01f);
		UnityEngine.Time.timeScale = 1f;
		audioManager.Lowpass(false);
		UnityEngine.Time.fixedDeltaTime = defaultDeltaTime;
		guiMode = "GameStarting";
		startCountdown = 12f;
		Application.LoadLevel(0);
	}


	/// <summary>
	/// guiMode becomes "InGame" at once, but time returns from 0 to defaultTime over one unscaled
	/// second, and pausing waits until it gets there.
	/// </summary>
	public void UnpauseGame() {
		guiMode = "InGame";
		audioManager.Lowpass(false);
		StartCoroutine(ChangeTime(1f, 0, defaultTime));
	}
		
	/// <summary>
	/// Uses unscaled time so it still advances when timeScale is 0; example: from 1 to 0 over 0.1
	/// seconds gives 0.5 after 0.05 seconds, and the last line snaps to endSpeed exactly.
	/// </summary>
	IEnumerator ChangeTime(float duration, float startSpeed, float endSpeed) {
		float timer = 0.0f;
		while (timer < duration) {
			timer += Time.unscaledDeltaTime;
			UnityEngine.Time.timeScale = Mathf.Lerp(startSpeed, endSpeed, timer / duration);
			yield return null;
		}
		UnityEngine.Time.timeScale = endSpeed;
	}

	void LateUpdate()
	{
		if (guiMode == "GameStarting") {
			for (int i = 0; i < Player.Length; i++) {
				// Players are disabled every frame of the countdown, so nothing can turn them on
				// early.
				Player [i].GetComponent<PlayerController> ().enabled = false; //disables players until countdown is finished			
			}
			// The overlay is set black once, then fades toward transparent each frame.
			if (!firstFlashDone) {
				firstFlashDone = true;
				screenOverlay.GetComponent<Renderer>().material.color = Color.black;
			}
			screenOverlay.GetComponent<Renderer>().material.color = Color.Lerp(screenOverlay.GetComponent<Renderer>().material.color, new Color(0f, 0f, 0f, 0f), 1f * Time.deltaTime);
			startCountdown -= Time.deltaTime;
			gManSFX.clip = countdown;
			// Between 6 and 4 the mode banner is triggered and slides down with t = 6 −
			// startCountdown: at 5.5 it is halfway from y 40 to y 0.
			if (startCountdown <= 6 && startCountdown > 4) {
				if (gameMode == 0) {
					screenAnimControl.SetTrigger ("Start_Destroy");
				}
				if (gameMode == 1) {
					screenAnimControl.SetTrigger ("Start_CC");
				}
				if (gameMode == 2) {
					screenAnimControl.SetTrigger ("Start_GTF");
				}
				if (gameMode == 3) {
					screenAnimControl.SetTrigger ("Start_ZC");
				}

				screenAnimations.transform.localPosition = Vector3.Lerp (new Vector3 (0, 40, -20), new Vector3 (0, 0, -20), (startCountdown * (-1)) + 6);
			}
			// The first beep plays once; snapping to 5 fixes the time from the start at 3 seconds
			// whatever the frame timing.
			if (startCountdown <= 5 && startCountdown > 4 && twoTrig == false) {
				twoTrig = true;
				gManSFX.Play ();
				startCountdown = 5;
			}
			if (startCountdown <= 3.5f) {
				screenAnimControl.SetTrigger ("Step_2");
			}
			// The second beep plays once at a slightly higher pitch, snapping to 2.5.
			if (startCountdown <= 2.5f && startCountdown > 2 && oneTrig == false) {
				oneTrig = true;
				gManSFX.pitch = 1.05f;
				gManSFX.Play ();
				startCountdown = 2.5f;
			}
			if (startCountdown <= 1f) {
				screenAnimControl.SetTrigger ("Step_3");
			}
			// At zero the start sound plays, players are enabled and the match goes live; Trials
			// also asks the TrialsGameManager on this object to open the first room.
			if (startCountdown <= 0) {
				gManSFX.pitch = 1f;
				gManSFX.clip = startMatch;
				gManSFX.Play ();
				for (int i = 0; i < Player.Length; i++) {
					Player [i].GetComponent<PlayerController> ().enabled = true; //enables players once countdown is finished		
				}
				guiMode = "InGame";
				if (gameMode == 0) {
					GetComponent<TrialsGameManager>().ActivateFirstRoom();
				}
			}
		}

		if (guiMode == "InGame") {
			// After the start startCountdown climbs back from about 0 to 6, and from 2 to 3
			// seconds the banner slides back up (lerp t = startCountdown − 2).
			if (startCountdown < 6f) {
				startCountdown += Time.deltaTime;
			}
			if (startCountdown > 2f && startCountdown < 6f) {
				screenAnimations.transform.localPosition = Vector3.Lerp(new Vector3(0, 0, -20), new Vector3(0, 40, -20), startCountdown - 2);
			}

		}
	}

	/// <summary>
	/// Clearing Trials counts as a win for slot 0.
	/// </summary>
	public void TrialsLevelCleared() {
		StartCoroutine(PlayerWin (0));
	}

	/// <summary>
	/// Halves time and physics step, then ramps time to 0 over one real second; the white flash
	/// lasts 0.3 unscaled seconds, audio pauses and the overlay fades over 1 second (halfway, rate
	/// is 0.5), then the Trials end sequence starts in "GameOver".
	/// </summary>
	private IEnumerator PlayerLost() {
		guiMode = "MatchOver";
		winnerDeclared = true;
		UnityEngine.Time.timeScale = 0.5f;
		UnityEngine.Time.fixedDeltaTime = .5f * defaultDeltaTime;
		if (audioManager != null) {
			audioManager.musicState = 3;
		}
		StartCoroutine (ChangeTime (1f, UnityEngine.Time.timeScale, 0));
		screenOverlay.GetComponent<Renderer> ().material.color = Color.white;
		gManSFX.clip = matchOver;
		gManSFX.volume = 0.2f;
		gManSFX.Play ();

		float timeout = Time.unscaledTime + 0.3f;
		while (Time.unscaledTime < timeout) {
			screenOverlay.GetComponent<Renderer> ().material.color = Color.white;
			yield return null;
		}
		AudioListener.pause = true;
		timeout = Time.unscaledTime + 1.0f;
		while (Time.unscaledTime < timeout) {
			float rate = 1f - (timeout - Time.unscaledTime) / (1.0f);
			screenOverlay.GetComponent<Renderer> ().material.color = Color.Lerp (Color.white, new Color (0f, 0f, 0f, 0f), rate);
			yield return null;
		}

		//Activate endsequence only
		matchEndSequence.gameObject.SetActive (true);

		matchEndSequence.gameOver = true;
		matchEndSequence.startTrialsEndSeq = true;
		if (audioManager != null) 
			audioManager.musicState = 1;
		guiMode = "GameOver";
		UnityEngine.Time.timeScale = 0.0f;
	}

	/// <summary>
	/// Same slow-down and flash as PlayerLost but with a 1.9-second fade and a 0.8-second realtime
	/// wait, since scaled waits would stall at timeScale 0; it then copies stats and sets the
	/// mode's end flags, and Zone Control sets no start flag.
	/// </summary>
	IEnumerator PlayerWin(int winner) {
		guiMode = "MatchOver";
		winnerDeclared = true;
		UnityEngine.Time.timeScale = 0.5f;
		UnityEngine.Time.fixedDeltaTime = .5f * defaultDeltaTime;
		if (audioManager != null) {
			audioManager.musicState = 3;
		}
		StartCoroutine (ChangeTime (1f, UnityEngine.Time.timeScale, 0));
		finalFlashDone = true;
		gManSFX.clip = matchOver;
		gManSFX.volume = 0.3f;
		gManSFX.Play();

		float timeout = Time.unscaledTime + 0.3f;
		while (Time.unscaledTime < timeout) {
			screenOverlay.GetComponent<Renderer>().material.color = Color.white;
			yield return null;
		}
		// Lowers the flag's sorting order so the end sequence draws above it.
		flag.GetComponentInChildren<SpriteRenderer>().sortingOrder = 0;
		AudioListener.pause = true;
		timeout = Time.unscaledTime + 1.9f;
		while (Time.unscaledTime < timeout) {
			float rate = 1f - (timeout - Time.unscaledTime) / (1.9f);
			screenOverlay.GetComponent<Renderer>().material.color = Color.Lerp(Color.white, new Color(0f, 0f, 0f, 0f), rate);
			yield return null;
		}
		screenOverlay.GetComponent<Renderer>().material.color = new Color(0f, 0f, 0f, 0f);
		if (audioManager != null) {
			if (gameMode == 2 || gameMode == 0) {
				audioManager.musicState = 4;
			}
		}
		yield return new WaitForSecondsRealtime (.8f);
		matchEndSequence.gameObject.SetActive (true);
		for (int i = 0; i < 4; i++) {
			matchEndSequence.numShotsFired[i] = numShotsFired[i];
			matchEndSequence.numShotsHitOthers[i] = numShotsHitOthers[i];
			matchEndSequence.numShotsHitSelf[i] = numShotsHitSelf[i];
		}
		if (gameMode == 0) {
			matchEndSequence.levelCleared = true;
			matchEndSequence.startTrialsEndSeq = true;
		} else if (gameMode == 1) {
			matchEndSequence.startCoreEndSeq = true;
			matchEndSequence.StartCoreEnd();
		} else if (gameMode == 2) {
			matchEndSequence.startFlagEndSeq = true;
		}
		// 10 marks a tie instead of a winning slot.
		if (winner == 10) {
			matchEndSequence.tieGame = true;
		} else {
			matchEndSequence.winningPlayer = winner;
		}
		guiMode = "WinScreen";
		UnityEngine.Time.timeScale = 0.0f;
		// Core Collection holds music state 4 until the end sequence reports readyForMusic.
		if ((audioManager != null) && (gameMode == 1)) {
			while (!matchEndSequence.readyForMusic) {
				yield return null;
			}
			audioManager.musicState = 4;
		}
	}

	/// <summary>
	/// Must be called before any pause can happen, since every pause path calls pauseScreen.
	/// </summary>
	public void SetPauseScreen(PauseScreenController pScreen) {
		pauseScreen = pScreen;
	}
}
