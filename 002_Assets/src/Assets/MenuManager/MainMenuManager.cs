/*
 * Runs the whole front-end menu as one per-frame state machine keyed by the guiMode string,
 * covering title, main menu, options, credits, trials, player join, match settings, modifications,
 * level select and the starting-match fade. Start rebuilds the resolution list and finds or
 * creates the persistent SavedMatchData object. When the scene is reached from a finished match or
 * trial, Start also restores the previous players and settings from that object. Each Update first
 * merges per-device InControl input and keyboard keys into pressed and held flags, then runs the
 * branch for the current guiMode. That branch moves the camera, selection icon and text, and
 * writes the chosen settings into SavedMatchData. Once a match or trial is confirmed, StartGame
 * loads its scene asynchronously and lets it activate only after a fixed delay.
 */
using UnityEngine;
using InControl;
using System.Collections;
using System.Collections.Generic;
using TMPro;

/// <summary>
/// A MonoBehaviour that Start expects to share its object with an AudioSource, which every menu
/// sound plays through. All menu state lives in the fields below, and anything a match needs is
/// copied into SavedMatchData before the scene load starts.
/// </summary>
public class MainMenuManager : MonoBehaviour
{

    /// <summary>
    /// When setTitleScreenForTrailer is true, the title branch leaves its confirm-button icons
    /// hidden. It has no other effect.
    /// </summary>
    [Header("Trailer Setting")]
    public bool setTitleScreenForTrailer = false;
    /// <summary>
    /// Seconds the back input has been held, shared by every screen's hold-to-go-back logic. The
    /// logic fires at 1 second, and on release the timer decays at the same rate rather than
    /// dropping to zero at once.
    /// </summary>
    public float backButtonTimer = 0f;
    /// <summary>
    /// The same kind of hold timer for confirming. PlayerJoin feeds it from Action4 or Return, and
    /// LevelSelect feeds it from Action1 or Return.
    /// </summary>
    public float confirmButtonTimer = 0f;
    /// <summary>
    /// Forces the PS_Controller icon set on every prompt whatever the device names are. It is
    /// copied into SavedMatchData when a match or trial starts.
    /// </summary>
    public bool forcePSIcons = false;


    /// <summary>
    /// Set when a scene load begins. It suppresses padBackHeld and padSelectHeld, all trials-menu
    /// input and level changes, so the menu cannot be driven while loading.
    /// </summary>
    private bool loadingInProgress = false;
    /// <summary>
    /// One latch per device slot. A press of Action1 or Action2 is accepted only while the latch is
    /// true, and accepting it clears the latch; releasing either button sets it again, so holding a
    /// button gives a single press. Both buttons share the latch, so if both go down on one frame
    /// only the select press counts.
    /// </summary>
    [Space(20f)]
    public bool[] buttonReady = { true, true, true, true };
    /// <summary>
    /// Per-device repeat counter for directions, growing by 100 per second. A direction registers
    /// only at 20 or above and resets the counter to 0, giving one repeat per 0.2 s while held
    /// (about 12 frames at 60 fps). Centring the stick sets it straight to 20, so the next tap
    /// registers at once.
    /// </summary>
    public float[] selectionDelay = new float[4];

    public GameObject mainCamera;
    public SpriteRenderer screenOverlay;

    public Transform camPos_Title;
    public Transform camPos_MainMenu;
    public Transform camPos_OptionsScreen;
    public Transform camPos_Trials;
    public Transform camPos_PlayerJoin;
    public Transform camPos_MatchSettings;
    public Transform camPos_Modifications;
    public Transform camPos_LevelSelect;
    public Transform camPos_Credits;

    public GameObject menuBox;

    public TextMeshPro versusText;
    public TextMeshPro trialsText;
    public TextMeshPro optionsText;
    public TextMeshPro quitText;

    public Material menuTextBase;
    public Material menuTextGlow;
    public Material menuTextOff;

    /// <summary>
    /// Current screen of the state machine. Update compares it against fixed strings, so a value
    /// that matches no branch leaves only the shared per-frame code running.
    /// </summary>
    public string guiMode = "Title";

    public GameObject gameManager;

    public Sprite[] CharPortraits;

    public Animator[] charSelectArrowForward;
    public Animator[] charSelectArrowBack;

    /// <summary>
    /// Per-slot join flags, where slot i is driven by InControl device i. A slot that has joined
    /// but has not locked a character is browsing characters.
    /// </summary>
    [Header("Player Select Variables")]
    public bool[] playerHasJoined = { false, false, false, false };
    /// <summary>
    /// Number of joined slots. It is raised and lowered alongside playerHasJoined, and zeroed
    /// whenever the join state is cleared.
    /// </summary>
    public int totalPlayers = 0;
    /// <summary>
    /// Character each slot is browsing or has locked, numbered 1 to 4. Subtracting one gives the
    /// index into charAvailable, CharPortraits and the colour arrays. The initial values give each
    /// slot a different number.
    /// </summary>
    private int[] currentSelectedCharacter = { 1, 2, 3, 4 };
    /// <summary>
    /// charAvailable[c - 1] is false while some slot has locked character c. This keeps two players
    /// from locking the same character and is what playersAllReady counts.
    /// </summary>
    private bool[] charAvailable = { true, true, true, true };
    /// <summary>
    /// Number of connected InControl devices this frame. The input loop reads device i only when
    /// this is at least i + 1.
    /// </summary>
    private float availableControllers = 0;

    /// <summary>
    /// Border tints per character, indexed by character number minus one. The bright set is used
    /// while browsing and the dark set once the character is locked in.
    /// </summary>
    private Color[] charColorBright = { new Color(1f, 0.5019608f, 0.1764706f, 1f), new Color(1f, 0.3215686f, 0.9803922f, 1f), new Color(0.3019608f, 1f, 0.3921569f, 1f), new Color(0.2352941f, 0.9098039f, 0.9568627f, 1f) };
    private Color[] charColorDark = { new Color(0.4901961f, 0.2666667f, 0.09803922f, 1f), new Color(0.4901961f, 0.1647059f, 0.4705882f, 1f), new Color(0.1450981f, 0.4901961f, 0.1960784f, 1f), new Color(0.1176471f, 0.4392157f, 0.4862745f, 1f) };

    /// <summary>
    /// Seconds into a 2-second cycle, used to blink the PRESS prompt on unjoined boxes.
    /// </summary>
    private float textFlash;
    public GameObject playerSelectConfirm;
    /// <summary>
    /// Player-select box positions captured in Start. A ready slot's box slides 10 units from its
    /// start: up for slots 0 and 1, down for slots 2 and 3.
    /// </summary>
    private Vector3[] pSBStartPos = new Vector3[4];
    private Vector3[] pSBEndPos = new Vector3[4];
    /// <summary>
    /// Control-hint positions. A hint sits at its start only for a ready slot; otherwise it slides
    /// 20 units sideways to its end position (left for slots 0 and 2, right for 1 and 3).
    /// </summary>
    private Vector3[] controlsStartPos = new Vector3[4];
    private Vector3[] controlsEndPos = new Vector3[4];

    public GameObject[] pSelectBox = new GameObject[4];
    public GameObject[] pSelectBorder = new GameObject[4];
    public GameObject[] pSelectPortrait = new GameObject[4];
    public TextMeshPro[] pSelectText = new TextMeshPro[4];

    public GameObject[] controls = new GameObject[4];
    public GameObject[] ps4Controls = new GameObject[4];
    public GameObject[] xBoxControls = new GameObject[4];
    public Animator[] confButPSelect = new Animator[4];

    [Header("Mode Select Variables")]
    public int selectedLevel = 1;
    /// <summary>
    /// The match settings arrows step this between 1 and 2. Value 1 turns on the time limit at
    /// match start and shows the core object, while 2 shows the flag and activates the goal
    /// animation.
    /// </summary>
    public int selectedMode = 1;
    /// <summary>
    /// Bullet bounce limit, which the arrows step only through 5, 10 and 20.
    /// </summary>
    public int selectedBounces = 5;
    public int selectedLives = 10;
    public int selectedScore = 15;
    public bool afterYouMod = false;
    /// <summary>
    /// Highlighted item within the current screen, matched as a string by Update. On the options
    /// and modification screens it is set to the first option's name when the screen opens.
    /// </summary>
    private string currentSelection = "Mode";

    public TextMeshPro levelSelectText;
    public TextMeshPro modeSelectText;
    public TextMeshPro bulletBounceText;
    public TextMeshPro modificationsText;
    public TextMeshPro confirmText;

    public Transform selectionIcon;

    [Header("Modifications Menu")]
    public List<ModOption> modOptions = new List<ModOption>();
    private int selectedModOption = 0;

    [Header("Option Screen Variables")]
    public List<MainMenuOption> mainMenuOptions = new List<MainMenuOption>();
    private int selectedMainOption = 0;

    // ResolutionMenu
    public TextMeshPro resLabel;
    public TextMeshPro selectedResolutionText;
    public Animator resArrowForward, resArrowBack;
    private bool applyReady = false;
    /// <summary>
    /// currentRes is the resOptions index of the resolution in use, found in Start. selectedRes is
    /// copied from it each time the options screen opens.
    /// </summary>
    public int selectedRes, currentRes;
    /// <summary>
    /// Distinct width and height pairs from Screen.resolutions. That list can hold the same size
    /// several times, once per refresh rate.
    /// </summary>
    public List<Vector2> resOptions = new List<Vector2>();
    public Resolution[] resolutions;

    // Music Volume
    public TextMeshPro musicVolLabel;
    public GameObject musicVolIndicator;
    public Animator musicVolArrowForward, musicVolArrowBack;
    private float volX = 5f, volIndicatorMaxX = 5f, volMinX;

    public TextMeshPro applyLabel;

    private Color whiteText = new Color(1f, 1f, 1f);
    private Color yellowText = new Color(1f, 1f, 0.5f);

    [Header("Select Points")]
    public Transform currentSelectPoint;
    public Transform selectPointVersus;
    public Transform selectPointTrials;
    public Transform selectPointOptions;
    public Transform selectPointQuit;
    public Transform selectPointTrLevel1;
    public Transform selectPointTrLevel2;
    public Transform selectPointRes;
    public Transform selectPointMusicVol;
    public Transform selectPointApplyChanges;
    public Transform selectPointLevel;
    public Transform selectPointMode;
    public Transform selectPointConfirm;
    public Transform selectPointBulletBounce;
    public Transform selectPointModifications;
    public Transform selectPointFriendlyFire;

    [Header("Other")]
    public Animator levelSelectArrowBack;
    public Animator levelSelectArrowForward;
    public Animator modeSelectArrowBack;
    public Animator modeSelectArrowForward;
    public Animator bulletBounceArrowBack;
    public Animator bulletBounceArrowForward;
    public TextMeshPro explanationText;
    public GameObject loadingText;

    public GameObject savedDataPrefab;
    /// <summary>
    /// Persistent SavedMatchData found by its SavedData tag. It carries settings from the menu into
    /// a match and back again.
    /// </summary>
    public SavedMatchData savedDataScript;

    public GameObject audioManager;
    /// <summary>
    /// Pending scene load created by StartGame. It is held until activation is allowed.
    /// </summary>
    private AsyncOperation loadingNextLevel;

    public GameObject[] levelPics;
    public TextMeshPro levelDescription;

    public GameObject flag;
    public GameObject flagGoal;
    public GameObject playerCore;

    public Animator confButTitle;
    public Animator confButPSelFinal;

    [Header("Audio Variables")]

    AudioSource menuSFX;
    public AudioClip confirmSFX;
    public AudioClip Blip1SFX;
    public AudioClip Blip2SFX;
    public AudioClip gameStartSFX;
    public float confirmSFXVolume;
    public float BlipSFXVolume;
    public float gameStartSFXVolume;

    // Use this for initialization
    void Start()
    {

        // Build resOptions from the system list, skipping repeated width and height pairs, and
        // record which entry equals the current screen size. Example: 1280x720 at two refresh
        // rates plus 1920x1080, on a 1920x1080 screen, gives two options and currentRes 1.
        resolutions = Screen.resolutions;

        // -1 marks the current size as not found yet.
        currentRes = -1;

        // create new resolution menu options with the same X and Y values and old options
        for (int i = 0; i < resolutions.Length; i++)
        {
            Vector2 newRes = new Vector2(resolutions[i].width, resolutions[i].height);
            if (!resOptions.Contains(newRes))
            {
                resOptions.Add(newRes);

                // The size comparison runs only when a pair is first added, which is enough
                // because its duplicates have the same width and height.
                if (resolutions[i].width == Screen.currentResolution.width) // if current width is same as resOption option
                {
                    if (resolutions[i].height == Screen.currentResolution.height) // if current height is same as resOption option
                    {
                        currentRes = resOptions.Count - 1;
                    }
                }
            }
        }


        // If the current size is not among the listed sizes, take the last entry and switch to it
        // full-screen, so the stored index matches the actual screen.
        if (currentRes == -1) // if unable to find the current resolution in list, manually set it
        {
            currentRes = resOptions.Count - 1;
            Screen.SetResolution((int)resOptions[currentRes].x, (int)resOptions[currentRes].y, true);

        }

        // Hide the cursor, fetch the AudioSource that SFX plays through, and clear
        // AudioListener.pause so menu sounds play even if a previous scene left audio paused.
        Cursor.visible = false;
        menuSFX = gameObject.GetComponent<AudioSource>();
        AudioListener.pause = false;

        // cam fade
        screenOverlay.enabled = true;
        // The overlay starts fully black, and Update fades it toward transparent.
        screenOverlay.material.color = new Color(0, 0, 0, 1);

        // Restore normal time and re-arm all four button latches, so the first press in the menu
        // is accepted.
        Time.timeScale = 1f;
        buttonReady[0] = true;
        buttonReady[1] = true;
        buttonReady[2] = true;
        buttonReady[3] = true;

        // Create the persistent data object only when none exists, then look it up by tag. The
        // lookup therefore relies on the prefab carrying the SavedData tag.
        if (GameObject.FindGameObjectWithTag("SavedData") == null)
        {
            Instantiate(savedDataPrefab);
        }
        savedDataScript = GameObject.FindWithTag("SavedData").GetComponent<SavedMatchData>();
        audioManager = GameObject.FindWithTag("Music");

        // A firstLoad value of true starts the menu on the title. Otherwise the scene was reached
        // after a match or trial, and the menu reopens on the screen that started it.
        if (savedDataScript.firstLoad)
        {
            guiMode = "Title";
            mainCamera.transform.position = camPos_Title.position;
        }
        else if (!savedDataScript.firstLoad)
        {
            // MainMenuReset is called with 10 here and wherever the menu is reset as a whole, and
            // with a single slot index when one player backs out of a locked character.
            gameManager.GetComponent<GameManager>().MainMenuReset(10);

            if (savedDataScript.gameMode != 0) // standard match mode (no trials)
            {
                guiMode = "MatchSettings";
                mainCamera.transform.position = camPos_MatchSettings.position;

                // Rebuild join state from the last match: mark each joined slot, count it, restore
                // its character and mark that character as taken. This keeps totalPlayers and
                // charAvailable consistent with playerHasJoined.
                for (int i = 0; i < 4; i++)
                {
                    playerHasJoined[i] = savedDataScript.playerHasJoined[i];
                    if (playerHasJoined[i])
                    {
                        totalPlayers++;
                        currentSelectedCharacter[i] = savedDataScript.playerCharacter[i];
                        charAvailable[currentSelectedCharacter[i] - 1] = false;
                    }
                }

                selectedMode = savedDataScript.gameMode;
                selectedLevel = savedDataScript.matchSelectedLevel;
                selectedLives = savedDataScript.lives;
                selectedScore = savedDataScript.scoreLimit;
                afterYouMod = savedDataScript.afterYou;
                selectedBounces = savedDataScript.bulletBounceLimit;
                // Rebuild modification states as the inverse of the mapping used at match start.
                // For three-state rows the second line of each pair overrides the first. Example:
                // powerupsEnabled true with extraPowerups true gives state 2, which saving turns
                // back into the same two flags. The beam cannon row is restored only as state 0 or
                // 1.
                modOptions[0].currentModState = savedDataScript.friendlyFire ? 0 : 1;
                modOptions[1].currentModState = savedDataScript.weakShields ? 1 : 0;
                modOptions[2].currentModState = savedDataScript.powerupsEnabled ? 0 : 1;
                modOptions[2].currentModState = savedDataScript.extraPowerups ? 2 : modOptions[2].currentModState;
                modOptions[3].currentModState = savedDataScript.bigShotSpawnOn ? 0 : 1;
                modOptions[3].currentModState = savedDataScript.permanentBigShot ? 2 : modOptions[3].currentModState;
                modOptions[4].currentModState = savedDataScript.burstShotSpawnOn ? 0 : 1;
                modOptions[4].currentModState = savedDataScript.permanentBurstShot ? 2 : modOptions[4].currentModState;
                modOptions[5].currentModState = savedDataScript.repulsorSpawnOn ? 0 : 1;
                modOptions[5].currentModState = savedDataScript.permanentRepulsor ? 2 : modOptions[5].currentModState;
                modOptions[6].currentModState = savedDataScript.beamCannonSpawnOn ? 0 : 1;
            }
            else if (savedDataScript.gameMode == 0) // trials mode
            {
                // Returning from a trial reopens the trials list on its first level and clears
                // player 0's character.
                guiMode = "TrialsMenu";
                currentSelection = "TrialsLevel1";
                selectionIcon.position = selectPointTrLevel1.position;
                mainCamera.transform.position = camPos_Trials.position;
                savedDataScript.playerCharacter[0] = 0;

            }
            // Release assets that the previous scene left unreferenced.
            Resources.UnloadUnusedAssets();
        }

        // Record where each of the four boxes and control hints starts, so the per-frame loop can
        // slide them between fixed start and end points.
        for (int i = 0; i < 4; i++)
        {

            pSBStartPos[i] = pSelectBox[i].transform.position;
            controlsStartPos[i] = controls[i].transform.position;

        }

        // End positions for ready boxes: slots 0 and 1 move up 10 units, slots 2 and 3 move down
        // 10 units.
        pSBEndPos[0] = pSBStartPos[0] + new Vector3(0f, 10f, 0f);
        pSBEndPos[1] = pSBStartPos[1] + new Vector3(0f, 10f, 0f);
        pSBEndPos[2] = pSBStartPos[2] + new Vector3(0f, -10f, 0f);
        pSBEndPos[3] = pSBStartPos[3] + new Vector3(0f, -10f, 0f);

        // End positions for hidden control hints: slots 0 and 2 move left 20 units, slots 1 and 3
        // move right 20 units.
        controlsEndPos[0] = controlsStartPos[0] + new Vector3(-20f, 0f, 0f);
        controlsEndPos[1] = controlsStartPos[1] + new Vector3(20f, 0f, 0f);
        controlsEndPos[2] = controlsStartPos[2] + new Vector3(-20f, 0f, 0f);
        controlsEndPos[3] = controlsStartPos[3] + new Vector3(20f, 0f, 0f);

        // The icon starts on the Versus point, which is the first item the title leads to.
        currentSelectPoint = selectPointVersus;

    }

    void Update()
    {

        // Fade the overlay slowly toward transparent, or toward black while a match is starting. A
        // Lerp with rate times deltaTime closes that fraction of the remaining gap each frame, so
        // the fade eases out rather than ending at a fixed time.
        if (guiMode != "StartingMatch")
        {
            screenOverlay.material.color = Color.Lerp(screenOverlay.material.color, new Color(0, 0, 0, 0), 0.5f * Time.deltaTime);
        }

        else if (guiMode == "StartingMatch")
        {
            screenOverlay.material.color = Color.Lerp(screenOverlay.material.color, new Color(0, 0, 0, 1), 1f * Time.deltaTime);
        }

        // Hide every prompt icon each frame. The screen branches and the player box loop below
        // turn on only the icons that apply, so an icon shows only on frames where some code asks
        // for it.
        confButTitle.SetInteger("ButtonNum", 2);
        confButTitle.SetBool("IconsVisible", false);

        for (int i = 0; i < 4; i++)
        {
            confButPSelect[i].SetInteger("ButtonNum", 2);
            confButPSelect[i].SetBool("IconsVisible", false);
        }

        confButPSelFinal.SetInteger("ButtonNum", 2);
        confButPSelFinal.SetBool("IconsVisible", false);

        // Device 0 decides the icon set for the title and final confirm prompts and sets the
        // default for every slot prompt. forcePSIcons picks the PS set regardless of the device.
        if (InputManager.Devices.Count >= 1)
        {
            if (InputManager.Devices[0].Name == "PlayStation 4 Controller" || forcePSIcons)
            {
                confButTitle.SetBool("PS_Controller", true);
                confButTitle.SetBool("XB_Controller", false);
                confButPSelFinal.SetBool("PS_Controller", true);
                confButPSelFinal.SetBool("XB_Controller", false);

                for (int i = 0; i < 4; i++)
                {
                    confButPSelect[i].SetBool("PS_Controller", true);
                    confButPSelect[i].SetBool("XB_Controller", false);
                }
            }
            else
            {
                confButTitle.SetBool("PS_Controller", false);
                confButTitle.SetBool("XB_Controller", true);
                confButPSelFinal.SetBool("PS_Controller", false);
                confButPSelFinal.SetBool("XB_Controller", true);

                for (int i = 0; i < 4; i++)
                {
                    confButPSelect[i].SetBool("PS_Controller", false);
                    confButPSelect[i].SetBool("XB_Controller", true);
                }

            }

            // Each connected device, up to four, then overrides its own slot's prompt and shows
            // the matching control hints. Slots without a device keep device 0's choice.
            for (int i = 0; i < InputManager.Devices.Count && i < 4; i++)
            {
                if (InputManager.Devices[i].Name == "PlayStation 4 Controller" || forcePSIcons)
                {
                    confButPSelect[i].SetBool("PS_Controller", true);
                    confButPSelect[i].SetBool("XB_Controller", false);
                    ps4Controls[i].SetActive(true);
                    xBoxControls[i].SetActive(false);
                }
                else
                {
                    confButPSelect[i].SetBool("PS_Controller", false);
                    confButPSelect[i].SetBool("XB_Controller", true);
                    ps4Controls[i].SetActive(false);
                    xBoxControls[i].SetActive(true);
                }
            }
        }
        else
        {
            // With no devices, the title and final prompts fall back to the Enter icon, and the
            // slot prompts get neither pad flag.
            confButTitle.SetBool("PS_Controller", false);
            confButTitle.SetBool("XB_Controller", false);
            confButTitle.SetBool("EnterIcon", true);

            for (int i = 0; i < 4; i++)
            {
                confButPSelect[i].SetBool("PS_Controller", false);
                confButPSelect[i].SetBool("XB_Controller", false);
            }

            confButPSelFinal.SetBool("PS_Controller", false);
            confButPSelFinal.SetBool("XB_Controller", false);
            confButPSelFinal.SetBool("EnterIcon", true);
        }



        // Device count is read once per frame here, before the input loop uses it to skip
        // unconnected slots.
        availableControllers = InputManager.Devices.Count;

        // Pressed flags for this frame, combined across all devices and the keyboard. The Indiv
        // arrays record which device produced each press, so PlayerJoin can act per slot.
        bool padSelectPressed = false;
        bool padBackPressed = false;
        bool padUpPressed = false;
        bool padDownPressed = false;
        bool padRightPressed = false;
        bool padLeftPressed = false;

        // The arrays are recreated every frame, so per-slot presses never carry over to the next
        // frame.
        bool[] padSelectPressedIndiv = new bool[4];
        bool[] padBackPressedIndiv = new bool[4];
        bool[] padUpPressedIndiv = new bool[4];
        bool[] padDownPressedIndiv = new bool[4];
        bool[] padRightPressedIndiv = new bool[4];
        bool[] padLeftPressedIndiv = new bool[4];

        // Held flags feed the 1-second hold timers.
        bool padSelectHeld = false;

        bool padBackHeld = false;
        bool padConfirmHeld = false;

        for (int i = 0; i < 4; i++) // check all active devices
        {

            if (availableControllers >= i + 1)
            {
                // Releasing either face button re-arms this device's latch.
                if (InputManager.Devices[i].Action1.WasReleased || InputManager.Devices[i].Action2.WasReleased)
                {
                    buttonReady[i] = true;
                }

                // Advance the repeat counter. A centred stick overrides it to 20 so the next push
                // registers immediately.
                selectionDelay[i] += Time.deltaTime * 100f;

                    // if direction is released then reset the direction delay interval and mark it as ready to push direction
                    if (InputManager.Devices[i].Direction.X == 0f && InputManager.Devices[i].Direction.Y == 0f)
                    {
                        selectionDelay[i] = 20f;
                    }


                // Select is tested before back, and either press consumes the shared latch.
                if (buttonReady[i] && InputManager.Devices[i].Action1.WasPressed)
                {
                    padSelectPressed = true;
                    padSelectPressedIndiv[i] = true;
                    buttonReady[i] = false;
                }

                if (buttonReady[i] && InputManager.Devices[i].Action2.WasPressed)
                {
                    padBackPressed = true;
                    padBackPressedIndiv[i] = true;
                    buttonReady[i] = false;
                }

                // Directions use a 0.5 dead zone. Each hit zeroes selectionDelay, so later checks
                // on the same frame fail: a diagonal registers one direction only, in the order
                // up, down, right, left.
                if (selectionDelay[i] >= 20f && InputManager.Devices[i].Direction.Y > 0.5f)
                {
                    padUpPressed = true;
                    padUpPressedIndiv[i] = true;
                    selectionDelay[i] = 0f;
                }

                if (selectionDelay[i] >= 20f && InputManager.Devices[i].Direction.Y < -0.5f)
                {
                    padDownPressed = true;
                    padDownPressedIndiv[i] = true;
                    selectionDelay[i] = 0f;
                }

                if (selectionDelay[i] >= 20f && InputManager.Devices[i].Direction.X > 0.5f)
                {
                    padRightPressed = true;
                    padRightPressedIndiv[i] = true;
                    selectionDelay[i] = 0f;
                }

                if (selectionDelay[i] >= 20f && InputManager.Devices[i].Direction.X < -0.5f)
                {
                    padLeftPressed = true;
                    padLeftPressedIndiv[i] = true;
                    selectionDelay[i] = 0f;
                }

                // Unlike a press, a held button is read without the latch, so it stays true every
                // frame the button is down.
                if (InputManager.Devices[i].Action2.IsPressed && !loadingInProgress)
                {
                    padBackHeld = true;
                }

                // Action4 is the pad's hold-to-confirm button on the player join screen, and it is
                // read even while loading.
                if (InputManager.Devices[i].Action4.IsPressed)
                {
                    padConfirmHeld = true;
                }

                if (InputManager.Devices[i].Action1.IsPressed && !loadingInProgress)
                {
                    padSelectHeld = true;
                }
            }

        }


        // Keyboard input: Return or X selects, Escape goes back, and the arrows or WASD navigate.
        // These keys set only the combined flags, not the Indiv arrays, so the keyboard cannot
        // join a slot or pick a character.
        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.X))
        {
            padSelectPressed = true;
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            padBackPressed = true;
        }

        if (Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.W))
        {
            padUpPressed = true;
        }

        if (Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.S))
        {
            padDownPressed = true;
        }

        if (Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.D))
        {
            padRightPressed = true;
        }

        if (Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.A))
        {
            padLeftPressed = true;
        }

        if (Input.GetKey(KeyCode.Escape) && !loadingInProgress)
        {
            padBackHeld = true;
        }

        // Holding Return counts as both confirm-held and select-held, so it drives both hold
        // timers.
        if (Input.GetKey(KeyCode.Return) && !loadingInProgress)
        {
            padConfirmHeld = true;
            padSelectHeld = true;
        }

        // The icon eases toward the current select point on every screen, and some transitions
        // snap its position first so it does not glide across the screen.
        selectionIcon.position = Vector3.Lerp(selectionIcon.position, currentSelectPoint.position, 10f * Time.deltaTime);

        // Title: the camera eases to 3 units above its title point and zooms to size 21, and the
        // menu box is moved out to x 100. Any select press opens the main menu on Versus.
        if (guiMode == "Title")
        {
            if (!setTitleScreenForTrailer)
            {
                confButTitle.SetBool("IconsVisible", true);
            }
            mainCamera.transform.position = Vector3.Lerp(mainCamera.transform.position, camPos_Title.position + new Vector3(0f, 3f, 0f), 15f * Time.deltaTime);
            mainCamera.GetComponent<Camera>().orthographicSize = Mathf.Lerp(mainCamera.GetComponent<Camera>().orthographicSize, 21f, 5f * Time.deltaTime);

            menuBox.transform.position = Vector3.Lerp(menuBox.transform.position, new Vector3(100f, -7f, 1.55f), 15f * Time.deltaTime);

            if (padSelectPressed)
            {
                padSelectPressed = false;
                guiMode = "MainMenu";
                currentSelection = "Versus";
                currentSelectPoint = selectPointVersus;
                SFX(1);
            }
        }
        else if (guiMode == "MainMenu")
        {
            // The selection icon is scaled per screen, 1.5 here and 0.5 or 1 elsewhere.
            selectionIcon.localScale = new Vector3(1.5f, 1.5f, 1.5f);

            // The camera stops being moved once it sits exactly on the target, and the other
            // screens use the same check.
            if (mainCamera.transform.position != camPos_MainMenu.position)
            {
                mainCamera.transform.position = Vector3.Lerp(mainCamera.transform.position, camPos_MainMenu.position, 15f * Time.deltaTime);
            }

            mainCamera.GetComponent<Camera>().orthographicSize = Mathf.Lerp(mainCamera.GetComponent<Camera>().orthographicSize, 18f, 15f * Time.deltaTime);

            menuBox.transform.position = Vector3.Lerp(menuBox.transform.position, new Vector3(20f, -8.7f, 1.55f), 15f * Time.deltaTime);

            // Dim all four items, then re-highlight only the current one below. Versus is greyed
            // out after dimming when fewer than two devices are connected.
            ButtonSwap(versusText, false);
            ButtonSwap(trialsText, false);
            ButtonSwap(optionsText, false);
            ButtonSwap(quitText, false);

            if (InputManager.Devices.Count < 2)
            {
                versusText.color = Color.grey;
                versusText.fontMaterial = menuTextOff;
            }


            // Down walks Versus, Trials, Options, Quit and stops at Quit, while up walks back and
            // stops at Versus.
            if (padDownPressed && currentSelection != "Quit")
            {
                padDownPressed = false;
                if (currentSelection == "Versus")
                {
                    currentSelection = "Trials";
                    SFX(2);
                }
                else if (currentSelection == "Trials")
                {
                    currentSelection = "Options";
                    SFX(2);
                }
                else if (currentSelection == "Options")
                {
                    currentSelection = "Quit";
                    SFX(2);
                }
            }
            if (padUpPressed && currentSelection != "Versus")
            {
                padUpPressed = false;
                if (currentSelection == "Quit")
                {
                    currentSelection = "Options";
                    SFX(2);
                }
                else if (currentSelection == "Options")
                {
                    currentSelection = "Trials";
                    SFX(2);
                }
                else if (currentSelection == "Trials")
                {
                    currentSelection = "Versus";
                    SFX(2);
                }
            }

            if (currentSelection == "Versus")
            {
                currentSelectPoint = selectPointVersus;

                // Versus can be highlighted with one device but opens player join only with two or
                // more.
                if (padSelectPressed && InputManager.Devices.Count >= 2)
                {
                    padSelectPressed = false;
                    guiMode = "PlayerJoin";
                    SFX(1);
                }
                if (InputManager.Devices.Count >= 2)
                {
                    ButtonSwap(versusText, true);
                }

            }
            else if (currentSelection == "Trials")
            {
                currentSelectPoint = selectPointTrials;

                // Opening trials snaps the icon to the first trial level.
                if (padSelectPressed)
                {
                    padSelectPressed = false;
                    guiMode = "TrialsMenu";
                    currentSelection = "TrialsLevel1";
                    selectionIcon.position = selectPointTrLevel1.position;
                    SFX(1);
                }
                ButtonSwap(trialsText, true);
            }
            else if (currentSelection == "Options")
            {
                currentSelectPoint = selectPointOptions;

                if (padSelectPressed)
                {
                    // Open options on row 0 and load each row's value from saved data before
                    // showing it. The resolution row's maximum is the last resOptions index, so
                    // its value is an index into resOptions.
                    padSelectPressed = false;
                    guiMode = "OptionsScreen";
                    SFX(1);
                    currentSelection = mainMenuOptions[0].name;
                    selectedMainOption = 0;
                    selectionIcon.position = mainMenuOptions[0].selectPoint.position;
                    mainMenuOptions[0].selected = true;




                    // Handle options menu display
                    mainMenuOptions[0].selectionCurrent = savedDataScript.musicVolume; //set music volume
                    mainMenuOptions[0].UpdateSelection();

                    mainMenuOptions[1].selectionCurrent = savedDataScript.sfxVolume; //set sfx volume
                    mainMenuOptions[1].UpdateSelection();

                    selectedRes = currentRes;
                    mainMenuOptions[2].selectionMax = resOptions.Count - 1;
                    mainMenuOptions[2].selectionCurrent = currentRes;
                    mainMenuOptions[2].UpdateSelection();

                }
                ButtonSwap(optionsText, true);
            }

            else if (currentSelection == "Quit")
            {
                currentSelectPoint = selectPointQuit;

                if (padSelectPressed)
                {
                    padSelectPressed = false;
                    SFX(1);
                    Application.Quit();
                }
                ButtonSwap(quitText, true);
            }
            // A single back press returns to the title, whereas the deeper screens need a 1-second
            // hold.
            if (padBackPressed)
            {
                padBackPressed = false;
                guiMode = "Title";
            }
        }

        else if (guiMode == "OptionsScreen")
        {
            // The options screen uses a smaller icon and a closer zoom of size 10.
            selectionIcon.localScale = new Vector3(0.5f, 0.5f, 0.5f);

            if (mainCamera.transform.position != camPos_OptionsScreen.position)
            {
                mainCamera.transform.position = Vector3.Lerp(mainCamera.transform.position, camPos_OptionsScreen.position, 15f * Time.deltaTime);
            }

            mainCamera.GetComponent<Camera>().orthographicSize = Mathf.Lerp(mainCamera.GetComponent<Camera>().orthographicSize, 10f, 15f * Time.deltaTime);

            //---------------------------------------------  INPUTS -----------------------------------------------------

            // Change Selected Option
            currentSelectPoint = mainMenuOptions[selectedMainOption].selectPoint;

            // Up and down move the selected flag from one row to its neighbour, clamped at both
            // ends of the list, keeping the flag on the row that selectedMainOption points to.
            if (padUpPressed)
            {
                if (selectedMainOption != 0) // limit to top of list
                {
                    // enable current as deselected and set as new option, then set that as selected
                    mainMenuOptions[selectedMainOption].selected = false;
                    selectedMainOption--;
                    mainMenuOptions[selectedMainOption].selected = true;
                    SFX(2);
                }
            }
            else if (padDownPressed)
            {
                if (selectedMainOption != mainMenuOptions.Count - 1) // limit to bottom of list
                {
                    // same as above but with a count addition
                    mainMenuOptions[selectedMainOption].selected = false;
                    selectedMainOption++;
                    mainMenuOptions[selectedMainOption].selected = true;
                    SFX(2);

                }
            }

            // Change Selection / Interact With Selection
            if (mainMenuOptions[selectedMainOption].interactionType == MainMenuOption.Interaction.ChangeSelection)
            {

                // ChangeSelection rows step selectionCurrent by one within selectionMin and
                // selectionMax, pulse the arrow and call UpdateSelection after each step. Button
                // rows call InteractWithSelection on a select press instead.
                if (padRightPressed)
                {
                    if (mainMenuOptions[selectedMainOption].selectionCurrent != mainMenuOptions[selectedMainOption].selectionMax)
                    {
                        mainMenuOptions[selectedMainOption].arrowForward.SetTrigger("Pulse");
                        mainMenuOptions[selectedMainOption].selectionCurrent++;

                        mainMenuOptions[selectedMainOption].UpdateSelection();
                        SFX(3);
                    }
                }

                else if (padLeftPressed)
                {
                    if (mainMenuOptions[selectedMainOption].selectionCurrent != mainMenuOptions[selectedMainOption].selectionMin)
                    {
                        mainMenuOptions[selectedMainOption].arrowBack.SetTrigger("Pulse");
                        mainMenuOptions[selectedMainOption].selectionCurrent--;

                        mainMenuOptions[selectedMainOption].UpdateSelection();
                        SFX(3);
                    }
                }
            }

            else if (mainMenuOptions[selectedMainOption].interactionType == MainMenuOption.Interaction.Button && padSelectPressed)
            {
                mainMenuOptions[selectedMainOption].InteractWithSelection();
            }


            // timed back button
            if (padBackHeld && backButtonTimer < 1f) // back button hold
            {
                // Hold-to-go-back: each frame held adds deltaTime, and reaching 1 second leaves
                // the screen. Releasing subtracts deltaTime until the timer reaches or passes
                // zero, where it is clamped. Example: hold 0.6 s, release for 0.3 s, and another
                // 0.7 s of holding is needed.
                backButtonTimer += Time.deltaTime;
            }
            else if (padBackHeld && backButtonTimer >= 1f)
            {
                // Leaving options returns to the main menu with Options highlighted and the icon
                // snapped there.
                backButtonTimer = 0f;
                guiMode = "MainMenu";
                currentSelection = "Options";
                selectionIcon.position = selectPointOptions.position;
            }
            else if (!padBackHeld && backButtonTimer > 0f) // back button release && not yet held full duration
            {
                backButtonTimer -= Time.deltaTime;
            }
            else if (backButtonTimer < 0f)
            {
                backButtonTimer = 0f;
            }
        }

        else if (guiMode == "Credits")
        {
            // Credits only move the camera and wait for the same back hold, which returns to the
            // options screen.
            if (mainCamera.transform.position != camPos_Credits.position)
            {
                mainCamera.transform.position = Vector3.Lerp(mainCamera.transform.position, camPos_Credits.position, 15f * Time.deltaTime);
            }

            // timed back button
            if (padBackHeld && backButtonTimer < 1f) // back button hold
            {
                backButtonTimer += Time.deltaTime;
            }
            else if (padBackHeld && backButtonTimer >= 1f)
            {
                backButtonTimer = 0f;
                guiMode = "OptionsScreen";
            }
            else if (!padBackHeld && backButtonTimer > 0f) // back button release && not yet held full duration
            {
                backButtonTimer -= Time.deltaTime;
            }
            else if (backButtonTimer < 0f)
            {
                backButtonTimer = 0f;
            }
        }

        else if (guiMode == "TrialsMenu")
        {
            // The trials list has two rows, and the icon follows whichever is current.
            if (mainCamera.transform.position != camPos_Trials.position)
            {
                mainCamera.transform.position = Vector3.Lerp(mainCamera.transform.position, camPos_Trials.position, 15f * Time.deltaTime);
            }
            selectionIcon.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            mainCamera.GetComponent<Camera>().orthographicSize = Mathf.Lerp(mainCamera.GetComponent<Camera>().orthographicSize, 10f, 15f * Time.deltaTime);

            if (currentSelection == "TrialsLevel1")
            {
                currentSelectPoint = selectPointTrLevel1;
            }
            else if (currentSelection == "TrialsLevel2")
            {
                currentSelectPoint = selectPointTrLevel2;
            }

            // All trials input, including the back hold, is ignored once loading has started.
            if (!loadingInProgress)
            {
                // timed back button
                if (padBackHeld && backButtonTimer < 1f) // back button hold
                {
                    backButtonTimer += Time.deltaTime;
                }
                else if (padBackHeld && backButtonTimer >= 1f)
                {
                    backButtonTimer = 0f;
                    guiMode = "MainMenu";
                    currentSelection = "Trials";
                    selectionIcon.position = selectPointTrials.position;
                }
                else if (!padBackHeld && backButtonTimer > 0f) // back button release && not yet held full duration
                {
                    backButtonTimer -= Time.deltaTime;
                }
                else if (backButtonTimer < 0f)
                {
                    backButtonTimer = 0f;
                }

                // Up and down toggle between the two trial levels and stop at either end.
                if (padDownPressed && currentSelection != "TrialsLevel2")
                {
                    padDownPressed = false;
                    if (currentSelection == "TrialsLevel1")
                    {
                        currentSelection = "TrialsLevel2";
                        SFX(2);
                    }
                }
                else if (padUpPressed && currentSelection != "TrialsLevel1")
                {
                    padUpPressed = false;
                    if (currentSelection == "TrialsLevel2")
                    {
                        currentSelection = "TrialsLevel1";
                        SFX(2);
                    }
                }

                // Starting a trial writes a fixed single-player setup into SavedMatchData. Slot 0
                // joins as character 1, gameMode 0 is what Start treats as trials on return, and
                // the level is 101 or 102 with a bounce limit of 1 or 3.
                if (padSelectPressed)
                {
                    loadingInProgress = true;
                    loadingText.SetActive(true);

                    if (savedDataScript != null)
                    {
                        if (currentSelection == "TrialsLevel1")
                        {
                            selectedLevel = 101;
                            savedDataScript.matchSelectedLevel = 101;
                            savedDataScript.bulletBounceLimit = 1;
                        }

                        else if (currentSelection == "TrialsLevel2")
                        {
                            selectedLevel = 102;
                            savedDataScript.matchSelectedLevel = 102;
                            savedDataScript.bulletBounceLimit = 3;
                        }

                        // Setting firstLoad to false makes Start restore this state when the menu
                        // scene loads again.
                        savedDataScript.firstLoad = false;
                        savedDataScript.playerHasJoined[0] = true;
                        savedDataScript.playerHasJoined[1] = false;
                        savedDataScript.playerHasJoined[2] = false;
                        savedDataScript.playerHasJoined[3] = false;
                        savedDataScript.playerCharacter[0] = 1;
                        savedDataScript.gameMode = 0;
                        savedDataScript.lives = 5;
                        savedDataScript.scoreLimit = 20;
                        savedDataScript.afterYou = false;
                        savedDataScript.timeLimitEnabled = false;

                        savedDataScript.forcePSIcons = forcePSIcons;
                        // modifiers
                        savedDataScript.powerupsEnabled = true;
                        savedDataScript.extraPowerups = false;
                        savedDataScript.permanentBigShot = false;
                        savedDataScript.permanentBurstShot = false;
                        savedDataScript.permanentRepulsor = false;
                        savedDataScript.bigShotSpawnOn = true;
                        savedDataScript.burstShotSpawnOn = true;
                        savedDataScript.repulsorSpawnOn = true;
                        savedDataScript.beamCannonSpawnOn = true;
                    }

                    // Switch to the fade-out screen, set the AudioManager music state to 2, play
                    // the start sound and begin the delayed scene load.
                    guiMode = "StartingMatch";
                    audioManager.GetComponent<AudioManager>().musicState = 2;
                    SFX(4);
                    StartCoroutine(StartGame());
                }
            }
        }

        else if (guiMode == "PlayerJoin") // Join / Pick Character
        {
            // overridePlayerEnableForMenu is cleared every frame on this screen and set again when
            // confirming the players.
            gameManager.GetComponent<PlayerRespawner>().overridePlayerEnableForMenu = false;

            if (mainCamera.transform.position != camPos_PlayerJoin.position)
            {
                mainCamera.transform.position = Vector3.Lerp(mainCamera.transform.position, camPos_PlayerJoin.position, 15f * Time.deltaTime);
            }

            mainCamera.GetComponent<Camera>().orthographicSize = Mathf.Lerp(mainCamera.GetComponent<Camera>().orthographicSize, 10f, 15f * Time.deltaTime);

            // Screen shake is centred on this screen's camera point.
            mainCamera.GetComponent<ScreenShake>().centerPos = camPos_PlayerJoin.position;


            // timed back button
            if (padBackHeld && backButtonTimer < 1f) // back button hold
            {
                backButtonTimer += Time.deltaTime;
            }
            else if (padBackHeld && backButtonTimer >= 1f)
            {
                // A full back hold clears every join, locked character and availability flag, and
                // resets all menu players through MainMenuReset(10).
                backButtonTimer = 0f;
                guiMode = "MainMenu";
                currentSelection = "Versus";
                selectionIcon.position = selectPointVersus.position;
                totalPlayers = 0;

                for (int i = 0; i < 4; i++)
                {
                    playerHasJoined[i] = false;
                    savedDataScript.playerCharacter[i] = 0;
                    charAvailable[i] = true;
                }

                gameManager.GetComponent<GameManager>().MainMenuReset(10);

            }
            else if (!padBackHeld && backButtonTimer > 0f) // back button release && not yet held full duration
            {
                backButtonTimer -= Time.deltaTime;
            }
            else if (backButtonTimer < 0f)
            {
                backButtonTimer = 0f;
            }

            // Per-slot join logic, skipped for a slot while its spawnTrigger is set. Select joins
            // an unjoined slot; back leaves a browsing slot; select locks the browsed character if
            // it is free; back on a locked slot returns it to browsing.
            for (int i = 0; i < 4; i++)
            {
                if (!gameManager.GetComponent<PlayerRespawner>().spawnTrigger[i]) // prevent player from joining/unjoining if they are putting on suit
                {
                    // A new player starts browsing at the character whose number matches their
                    // slot.
                    if (!playerHasJoined[i] && padSelectPressedIndiv[i])
                    {
                        playerHasJoined[i] = true;
                        totalPlayers += 1;
                        currentSelectedCharacter[i] = i + 1;

                    }
                    else if (playerHasJoined[i] && padBackPressedIndiv[i] && savedDataScript.playerCharacter[i] == 0)
                    {
                        playerHasJoined[i] = false;
                        totalPlayers -= 1;
                    }
                    else if (playerHasJoined[i] && savedDataScript.playerCharacter[i] == 0)
                    {
                        // Locking needs the browsed character to be free. It claims the character,
                        // sets that slot's health to 100 and starts the menu respawn sequence with
                        // the zero-based character index.
                        if (padSelectPressedIndiv[i] && charAvailable[currentSelectedCharacter[i] - 1])
                        {
                            savedDataScript.playerCharacter[i] = currentSelectedCharacter[i];
                            charAvailable[currentSelectedCharacter[i] - 1] = false;

                            gameManager.GetComponent<GameManager>().playerHealth[i] = 100f;

                            StartCoroutine(gameManager.GetComponent<PlayerRespawner>().MenuRespawnSequence(i, currentSelectedCharacter[i] - 1));
                        }
                        // Right and left wrap through 1 to 4, including taken characters, which
                        // are shown dimmed and cannot be locked.
                        if (padRightPressedIndiv[i])
                        {
                            currentSelectedCharacter[i] += 1;
                            if (currentSelectedCharacter[i] > 4)
                            {
                                currentSelectedCharacter[i] = 1;
                            }
                            charSelectArrowForward[i].SetTrigger("Pulse");
                            SFX(3);
                        }
                        if (padLeftPressedIndiv[i])
                        {
                            currentSelectedCharacter[i] -= 1;
                            if (currentSelectedCharacter[i] < 1)
                            {
                                currentSelectedCharacter[i] = 4;
                            }
                            charSelectArrowBack[i].SetTrigger("Pulse");
                            SFX(3);
                        }
                    }
                    else if (playerHasJoined[i] && padBackPressedIndiv[i] && savedDataScript.playerCharacter[i] != 0)
                    {
                        // Backing out of a locked character frees it and resets only this slot in
                        // GameManager.
                        charAvailable[savedDataScript.playerCharacter[i] - 1] = true;
                        savedDataScript.playerCharacter[i] = 0;
                        gameManager.GetComponent<GameManager>().MainMenuReset(i);
                    }


                    // Respawn a locked player whenever the respawner reports respawnEnabled for
                    // the slot and no spawn is in progress. currentSelectedCharacter equals the
                    // locked character here, because left and right are read only while a slot is
                    // unlocked.
                    if (playerHasJoined[i] && savedDataScript.playerCharacter[i] != 0 && gameManager.GetComponent<PlayerRespawner>().respawnEnabled[i] && !gameManager.GetComponent<PlayerRespawner>().spawnTrigger[i])
                    {
                        gameManager.GetComponent<GameManager>().playerHealth[i] = 100f;
                        StartCoroutine(gameManager.GetComponent<PlayerRespawner>().MenuRespawnSequence(i, currentSelectedCharacter[i] - 1));
                    }
                }
            }

            // The confirm hold counts only when at least two slots have joined and every joined
            // slot has locked a character.
            if (totalPlayers >= 2)
            {
                if (!playerHasJoined[0] || savedDataScript.playerCharacter[0] != 0)
                {
                    if (!playerHasJoined[1] || savedDataScript.playerCharacter[1] != 0)
                    {
                        if (!playerHasJoined[2] || savedDataScript.playerCharacter[2] != 0)
                        {
                            if (!playerHasJoined[3] || savedDataScript.playerCharacter[3] != 0)
                            {


                                // timed confirm button
                                if (padConfirmHeld && confirmButtonTimer < 1f) // confirm button hold
                                {
                                    confirmButtonTimer += Time.deltaTime;
                                }
                                else if (padConfirmHeld && confirmButtonTimer >= 1f)
                                {
                                    // Moving on resets the menu players, sets the override flag
                                    // and opens match settings on the Mode row with mode 1, level
                                    // 1, 10 lives and score 15. The bounce limit and modification
                                    // states are left as they were.
                                    confirmButtonTimer = 0f;

                                    gameManager.GetComponent<GameManager>().MainMenuReset(10);
                                    gameManager.GetComponent<PlayerRespawner>().overridePlayerEnableForMenu = true;

                                    SFX(1);
                                    currentSelection = "Mode";
                                    selectedMode = 1;
                                    selectedLevel = 1;
                                    selectedLives = 10;
                                    selectedScore = 15;
                                    selectionIcon.position = selectPointMode.position;
                                    guiMode = "MatchSettings";
                                }
                            }
                        }
                    }
                }
            }

            // The confirm timer decays outside the readiness check, so it still drains after
            // release even if someone has since unlocked.
            if (!padConfirmHeld && confirmButtonTimer > 0f) // confirm button release && not yet held full duration
            {
                confirmButtonTimer -= Time.deltaTime;
            }
            else if (confirmButtonTimer < 0f)
            {
                confirmButtonTimer = 0f;
            }
        }

        else if (guiMode == "MatchSettings") // match settings (game type, score limit, player lives)
        {
            // This screen sets the zoom directly instead of easing it.
            mainCamera.GetComponent<Camera>().orthographicSize = 10f;

            // Dim all four rows each frame, and re-highlight the current row in its branch below.
            ButtonSwap(modeSelectText, false);
            ButtonSwap(bulletBounceText, false);
            ButtonSwap(modificationsText, false);
            ButtonSwap(confirmText, false);
            selectionIcon.localScale = new Vector3(1f, 1f, 1f);

            if (mainCamera.transform.position != camPos_MatchSettings.position)
            {
                mainCamera.transform.position = Vector3.Lerp(mainCamera.transform.position, camPos_MatchSettings.position, 15f * Time.deltaTime);
            }

            // timed back button
            if (padBackHeld && backButtonTimer < 1f) // back button hold
            {
                backButtonTimer += Time.deltaTime;
            }
            else if (padBackHeld && backButtonTimer >= 1f)
            {
                // A full back hold here drops every match setting, clears all joins and
                // modification states, and returns to player join.
                gameManager.GetComponent<GameManager>().MainMenuReset(10);
                backButtonTimer = 0f;
                selectedMode = 1;
                selectedLevel = 1;
                selectedLives = 10;
                selectedScore = 15;
                selectedBounces = 5;
                afterYouMod = false;
                guiMode = "PlayerJoin";

                for (int i = 0; i < 4; i++)
                {
                    playerHasJoined[i] = false;
                    savedDataScript.playerCharacter[i] = 0;
                    charAvailable[i] = true;
                }

                totalPlayers = 0;

                foreach (ModOption modOp in modOptions)
                {
                    modOp.currentModState = 0;
                }
            }
            else if (!padBackHeld && backButtonTimer > 0f) // back button release && not yet held full duration
            {
                backButtonTimer -= Time.deltaTime;
            }
            else if (backButtonTimer < 0f)
            {
                backButtonTimer = 0f;
            }


            // Gamemode Options
            if (currentSelection == "Mode")
            {

                // Mode is kept between 1 and 2.
                if (padRightPressed && selectedMode < 2)
                {
                    selectedMode++;
                    modeSelectArrowForward.SetTrigger("Pulse");
                    SFX(3);
                }
                else if (padLeftPressed && selectedMode > 1)
                {
                    selectedMode--;
                    modeSelectArrowBack.SetTrigger("Pulse");
                    SFX(3);
                }

                // Rows run Mode, BulletBounceSetting, Modifications, ConfirmSettings. There is no
                // move up from Mode or down from ConfirmSettings.
                if (padDownPressed)
                {
                    currentSelection = "BulletBounceSetting";
                    SFX(2);
                }

                ButtonSwap(modeSelectText, true);

                currentSelectPoint = selectPointMode;
            }

            //Extra Bounce Option

            else if (currentSelection == "BulletBounceSetting")
            {
                // The bounce limit moves only along 5, 10 and 20. Any other value ignores left and
                // right.
                if (padRightPressed)
                {
                    if (selectedBounces == 5)
                    {
                        selectedBounces = 10;
                        bulletBounceArrowForward.SetTrigger("Pulse");
                        SFX(3);
                    }
                    else if (selectedBounces == 10)
                    {
                        selectedBounces = 20;
                        bulletBounceArrowForward.SetTrigger("Pulse");
                        SFX(3);
                    }
                }
                else if (padLeftPressed)
                {
                    if (selectedBounces == 20)
                    {
                        selectedBounces = 10;
                        bulletBounceArrowBack.SetTrigger("Pulse");
                        SFX(3);
                    }
                    else if (selectedBounces == 10)
                    {
                        selectedBounces = 5;
                        bulletBounceArrowBack.SetTrigger("Pulse");
                        SFX(3);
                    }
                }

                if (padUpPressed)
                {
                    currentSelection = "Mode";
                    SFX(2);
                }
                else if (padDownPressed)
                {
                    currentSelection = "Modifications";
                    SFX(2);

                }

                ButtonSwap(bulletBounceText, true);
                currentSelectPoint = selectPointBulletBounce;
            }


            else if (currentSelection == "Modifications")
            {
                // Entering the modification list selects its first row and snaps the icon to that
                // row.
                if (padSelectPressed)
                {
                    currentSelection = modOptions[0].name;
                    selectionIcon.position = modOptions[0].transform.position;
                    modOptions[0].selected = true;
                    selectedModOption = 0;
                    guiMode = "ModMenu";
                    SFX(1);
                }

                if (padUpPressed)
                {
                    currentSelection = "BulletBounceSetting";
                    SFX(2);
                }

                else if (padDownPressed)
                {
                    currentSelection = "ConfirmSettings";
                    SFX(2);
                }

                ButtonSwap(modificationsText, true);
                currentSelectPoint = selectPointModifications;
            }

            //SureSettings Option
            else if (currentSelection == "ConfirmSettings")
            {
                // Confirming opens level select on the Level row.
                if (padSelectPressed)
                {
                    currentSelection = "Level";
                    selectionIcon.position = selectPointLevel.position;
                    guiMode = "LevelSelect";
                    SFX(1);
                }

                if (padUpPressed)
                {
                    currentSelection = "Modifications";
                    SFX(2);
                }

                ButtonSwap(confirmText, true);
                currentSelectPoint = selectPointConfirm;
            }


        }
        else if (guiMode == "ModMenu")
        {
            // Modification list: hold back to return, up and down to change rows, and left and
            // right to change the row's state.
            if (mainCamera.transform.position != camPos_Modifications.position)
            {
                mainCamera.transform.position = Vector3.Lerp(mainCamera.transform.position, camPos_Modifications.position, 15f * Time.deltaTime);
            }

            // timed back button
            if (padBackHeld && backButtonTimer < 1f) // back button hold
            {
                backButtonTimer += Time.deltaTime;
            }
            else if (padBackHeld && backButtonTimer >= 1f)
            {
                // Leaving clears the current row's selected flag and returns to the Modifications
                // row of match settings.
                modOptions[selectedModOption].selected = false;
                backButtonTimer = 0f;
                currentSelection = "Modifications";
                selectionIcon.position = selectPointModifications.position;
                guiMode = "MatchSettings";
            }
            else if (!padBackHeld && backButtonTimer > 0f) // back button release && not yet held full duration
            {
                backButtonTimer -= Time.deltaTime;
            }
            else if (backButtonTimer < 0f)
            {
                backButtonTimer = 0f;
            }


            // The icon follows the highlighted row's own transform.
            currentSelectPoint = modOptions[selectedModOption].transform;

            if (padUpPressed)
            {
                if (selectedModOption != 0) // limit to top of list
                {
                    // enable current as deselected and set as new option, then set that as selected
                    modOptions[selectedModOption].selected = false;
                    selectedModOption--;
                    modOptions[selectedModOption].selected = true;
                    SFX(2);
                }
            }
            else if (padDownPressed)
            {
                if (selectedModOption != modOptions.Count - 1) // limit to bottom of list
                {
                    // same as above but with a count addition
                    modOptions[selectedModOption].selected = false;
                    selectedModOption++;
                    modOptions[selectedModOption].selected = true;
                    SFX(2);
                }
            }

            // Right and left step currentModState within 0 to states.Count - 1 unless the row is
            // modDisabled. While stateLocked is set, any step whose target equals lockingStateNum
            // is refused. Example: with 3 states, lockingStateNum 2 and current state 1, right is
            // refused because 1 + 1 = 2.
            if (padRightPressed)
            {
                if (modOptions[selectedModOption].currentModState != modOptions[selectedModOption].states.Count - 1 && !modOptions[selectedModOption].modDisabled) // limit to last mod state
                {
                    if (!(modOptions[selectedModOption].stateLocked && modOptions[selectedModOption].lockingStateNum == modOptions[selectedModOption].currentModState + 1)) //if mod is not locked in place
                    {
                        modOptions[selectedModOption].arrowForward.SetTrigger("Pulse");
                        modOptions[selectedModOption].currentModState++;
                        SFX(3);
                    }
                    
                }
            }
            else if (padLeftPressed)
            {
                if (modOptions[selectedModOption].currentModState != 0 && !modOptions[selectedModOption].modDisabled) // limit to first mod state
                {
                    if (!(modOptions[selectedModOption].stateLocked && modOptions[selectedModOption].lockingStateNum == modOptions[selectedModOption].currentModState - 1)) //if mod is not locked in place
                    {
                        modOptions[selectedModOption].arrowBack.SetTrigger("Pulse");
                        modOptions[selectedModOption].currentModState--;
                        SFX(3);
                    }
                   
                }
            }
        }


        else if (guiMode == "LevelSelect")
        {
            // Level select has only the Level row, carrying the hold-to-start and hold-to-go-back
            // timers.
            selectionIcon.localScale = new Vector3(1f, 1f, 1f);

            if (mainCamera.transform.position != camPos_LevelSelect.position)
            {
                mainCamera.transform.position = Vector3.Lerp(mainCamera.transform.position, camPos_LevelSelect.position, 15f * Time.deltaTime);
            }


            if (currentSelection == "Level")
            {
                currentSelectPoint = selectPointLevel;

                ButtonSwap(levelSelectText, true);

                // Level stays between 1 and 7 and does not change while select is held, so a
                // hold-to-start press cannot also change the level.
                if (padRightPressed && selectedLevel < 7 && !loadingInProgress && !padSelectHeld)
                {

                    selectedLevel++;
                    levelSelectArrowForward.SetTrigger("Pulse");
                    SFX(3);
                }
                else if (padLeftPressed && selectedLevel > 1 && !loadingInProgress && !padSelectHeld)
                {

                    selectedLevel--;
                    levelSelectArrowBack.SetTrigger("Pulse");
                    SFX(3);
                }

                // timed confirm button
                if (padSelectHeld && confirmButtonTimer < 1f) // confirm button hold
                {
                    // Holding select for 1 second starts the match, and the timer decays on
                    // release like the back timer.
                    confirmButtonTimer += Time.deltaTime;
                }
                else if (padSelectHeld && confirmButtonTimer >= 1f)
                {
                    confirmButtonTimer = 0f;

                    // Entering StartingMatch stops this branch from running again, so the save and
                    // load below happen once.
                    guiMode = "StartingMatch";
                    loadingInProgress = true;
                    loadingText.SetActive(true);

                    if (savedDataScript != null)
                    {
                        savedDataScript.firstLoad = false;

                        // Mode 1 turns the time limit on, and the limit itself is written as 120
                        // seconds.
                        if (selectedMode == 1)
                        {
                            savedDataScript.timeLimitEnabled = true;
                        }
                        else
                        {
                            savedDataScript.timeLimitEnabled = false;
                        }

                        if (savedDataScript.timeLimitEnabled)
                        {
                            savedDataScript.scoreLimit = 1000;
                        }
                        else
                        {
                            savedDataScript.scoreLimit = selectedScore;
                        }


                        savedDataScript.matchTimeLimit = 120;
                        savedDataScript.bulletBounceLimit = selectedBounces;

                        // Copy each slot's join flag. The characters were already written into
                        // SavedMatchData when each player locked in.
                        for (int i = 0; i < 4; i++)
                        {
                            savedDataScript.playerHasJoined[i] = playerHasJoined[i];
                        }
                        savedDataScript.matchSelectedLevel = selectedLevel;
                        savedDataScript.gameMode = selectedMode;
                        savedDataScript.lives = selectedLives;
                        savedDataScript.scoreLimit = selectedScore;
                        savedDataScript.forcePSIcons = forcePSIcons;
                        savedDataScript.afterYou = afterYouMod;
                        // Turn modification states into flags, the inverse of the mapping in
                        // Start. Row 0 at state 0 sets friendlyFire, and row 1 at state 1 sets
                        // weakShields. For the three-state rows, 0 sets the spawn flag and 2 sets
                        // the permanent flag, and 1 sets neither. For powerups, 1 clears
                        // powerupsEnabled and 2 sets extraPowerups.
                        savedDataScript.friendlyFire = modOptions[0].currentModState == 0 ? true : false;
                        savedDataScript.weakShields = modOptions[1].currentModState == 1 ? true : false;
                        savedDataScript.powerupsEnabled = modOptions[2].currentModState == 1 ? false : true;
                        savedDataScript.extraPowerups = modOptions[2].currentModState == 2 ? true : false;
                        savedDataScript.bigShotSpawnOn = modOptions[3].currentModState == 0 ? true : false;
                        savedDataScript.permanentBigShot = modOptions[3].currentModState == 2 ? true : false;
                        savedDataScript.burstShotSpawnOn = modOptions[4].currentModState == 0 ? true : false;
                        savedDataScript.permanentBurstShot = modOptions[4].currentModState == 2 ? true : false;
                        savedDataScript.repulsorSpawnOn = modOptions[5].currentModState == 0 ? true : false;
                        savedDataScript.permanentRepulsor = modOptions[5].currentModState == 2 ? true : false;
                        savedDataScript.beamCannonSpawnOn = modOptions[6].currentModState == 0 ? true : false;
                    }

                    audioManager.GetComponent<AudioManager>().musicState = 2;
                    SFX(4);
                    StartCoroutine(StartGame());
                }
                else if (!padSelectHeld && confirmButtonTimer > 0f) // confirm button release && not yet held full duration
                {
                    confirmButtonTimer -= Time.deltaTime;
                }
                else if (confirmButtonTimer < 0f)
                {
                    confirmButtonTimer = 0f;
                }


                // timed back button
                if (padBackHeld && backButtonTimer < 1f) // back button hold
                {
                    backButtonTimer += Time.deltaTime;
                }
                else if (padBackHeld && backButtonTimer >= 1f)
                {
                    // Backing out of level select returns to the ConfirmSettings row and resets
                    // the level to 1.
                    backButtonTimer = 0f;
                    currentSelection = "ConfirmSettings";
                    selectionIcon.position = selectPointConfirm.position;
                    selectedLevel = 1;
                    guiMode = "MatchSettings";
                }
                else if (!padBackHeld && backButtonTimer > 0f) // back button release && not yet held full duration
                {
                    backButtonTimer -= Time.deltaTime;
                }
                else if (backButtonTimer < 0f)
                {
                    backButtonTimer = 0f;
                }
            }


        }

        else if (guiMode == "StartingMatch")
        {
            Vector3 camMove;

            // The target is a fixed offset from the current position, so the Lerp moves at
            // constant speed. That is 2 × 5 = 10 units per second up for trials and 2 × 8 = 16
            // units per second down for versus.
            if (selectedLevel >= 100) // trials level
            {
                camMove = new Vector3(0f, 5f, 0f);
            }
            else
            {
                camMove = new Vector3(0f, -8f, 0f);
            }

            mainCamera.transform.position = Vector3.Lerp(mainCamera.transform.position, mainCamera.transform.position + camMove, 2f * Time.deltaTime);
        }

        // textFlash runs from 0 to 2 seconds and then wraps.
        textFlash += Time.deltaTime;

        if (textFlash > 2f)
        {
            textFlash = 0f;
        }

        // The four player boxes are updated every frame whatever the screen. Each slot is drawn in
        // one of three states: not joined, browsing or locked.
        for (int i = 0; i < 4; i++) // process four player select boxes
        {
            // Text and portrait are hidden first, so only the state branch below decides what
            // shows.
            pSelectText[i].enabled = false;
            pSelectPortrait[i].SetActive(false);
            bool charSelectInput = false;
            if (!playerHasJoined[i])
            {
                confButPSelect[i].SetBool("IconsVisible", true);

                // PRESS shows while textFlash is above 0.5, which is 1.5 s on and 0.5 s off in
                // each 2-second cycle.
                if (textFlash > 0.5f)
                {
                    pSelectText[i].text = "PRESS";
                    pSelectText[i].enabled = true;
                    pSelectText[i].color = new Color(1f, 1f, 1f, 0.5f);
                    pSelectBorder[i].GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 1f);
                }
                // Unjoined and browsing boxes sit at their start, and their control hints slide
                // out to the end position.
                pSelectBox[i].transform.position = Vector3.Lerp(pSelectBox[i].transform.position, pSBStartPos[i], 10f * Time.deltaTime);


                controls[i].transform.position = Vector3.Lerp(controls[i].transform.position, controlsEndPos[i], 10f * Time.deltaTime);
            }

            else if (playerHasJoined[i] && savedDataScript.playerCharacter[i] == 0)
            {
                charSelectInput = true;
                pSelectPortrait[i].SetActive(true);
                pSelectPortrait[i].GetComponent<SpriteRenderer>().sprite = CharPortraits[currentSelectedCharacter[i] - 1];

                // A character taken by another slot is drawn dark, and the border takes the
                // browsed character's bright tint.
                if (!charAvailable[currentSelectedCharacter[i] - 1])
                {
                    pSelectPortrait[i].GetComponent<Renderer>().material.color = new Color(0.2352941f, 0.2352941f, 0.2352941f, 1f);
                }
                else if (charAvailable[currentSelectedCharacter[i] - 1])
                {
                    pSelectPortrait[i].GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 1f);
                }

                pSelectBorder[i].GetComponent<Renderer>().material.color = charColorBright[currentSelectedCharacter[i] - 1];

                pSelectBox[i].transform.position = Vector3.Lerp(pSelectBox[i].transform.position, pSBStartPos[i], 10f * Time.deltaTime);


                controls[i].transform.position = Vector3.Lerp(controls[i].transform.position, controlsEndPos[i], 10f * Time.deltaTime);
            }

            else if (playerHasJoined[i] && savedDataScript.playerCharacter[i] != 0)
            {
                // A locked slot shows READY!, a greyed portrait and the dark tint, and its box
                // slides away while its control hints slide back in.
                pSelectText[i].text = "READY!";
                pSelectText[i].enabled = true;
                pSelectText[i].color = new Color(0.5f, 1f, 1f, 1f);
                pSelectPortrait[i].SetActive(true);
                pSelectPortrait[i].GetComponent<SpriteRenderer>().sprite = CharPortraits[currentSelectedCharacter[i] - 1];
                pSelectPortrait[i].GetComponent<Renderer>().material.color = new Color(0.5882353f, 0.5882353f, 0.5882353f, 1f);

                pSelectBorder[i].GetComponent<Renderer>().material.color = charColorDark[currentSelectedCharacter[i] - 1];

                pSelectBox[i].transform.position = Vector3.Lerp(pSelectBox[i].transform.position, pSBEndPos[i], 10f * Time.deltaTime);


                controls[i].transform.position = Vector3.Lerp(controls[i].transform.position, controlsStartPos[i], 10f * Time.deltaTime);
            }

            // Character arrows animate only while the slot is browsing.
            charSelectArrowBack[i].SetBool("Active", charSelectInput);
            charSelectArrowForward[i].SetBool("Active", charSelectInput);
        }

        // display confirm players thing, check number of unavailable characters as availableControllers does not work
        int playersAllReady = 0;
        // Count locked characters. Each locked slot holds a distinct character, so this equals the
        // number of ready slots.
        for (int i = 0; i < 4; i++)
        {
            if (!charAvailable[i])
            {
                playersAllReady += 1;
            }
        }

        // Show the final confirm prompt when two or more players have joined and all of them are
        // locked in.
        if (totalPlayers >= 2 && totalPlayers == playersAllReady)
        {
            playerSelectConfirm.SetActive(true);
            confButPSelFinal.SetBool("IconsVisible", true);
        }
        else
        {
            playerSelectConfirm.SetActive(false);
        }

        // Objective text and arena props follow the selected mode. Mode 1 shows the core object,
        // and mode 2 shows the flag and activates the goal animation.
        if (selectedMode == 1) // elimination
        {
            explanationText.text = "OBJECTIVE: \nDestroy opponents & pick up their cores \nTime Limit: 2:00";

            playerCore.SetActive(true);
            flag.SetActive(false);
            flagGoal.GetComponent<Animator>().SetBool("GoalActive", false);
        }
        else if (selectedMode == 2) // ctf
        {
            explanationText.text = "OBJECTIVE: \nGrab the flag & bring it to the goals to score \nPoint Limit: 15";

            playerCore.SetActive(false);
            flag.SetActive(true);
            flagGoal.GetComponent<Animator>().SetBool("GoalActive", true);
        }

        else if (selectedMode == 3) // zone control
        {
            explanationText.text = " OBJECTIVE: \n BE ALONE IN THE ZONE TO SCORE";
        }


        // limit arrow visibility in above scene if selection is maxed / min
        bool modeArrowBack = false;
        bool modeArrowFwd = false;

        // Mode arrows show only on the Mode row, and each hides at its end of the 1 to 2 range.
        if (currentSelection == "Mode" && selectedMode != 1)
        {
            modeArrowBack = true;
        }
        if (currentSelection == "Mode" && selectedMode != 2)
        {
            modeArrowFwd = true;
        }

        modeSelectArrowBack.SetBool("Active", modeArrowBack);
        modeSelectArrowForward.SetBool("Active", modeArrowFwd);

        if (selectedMode == 1)
        {
            modeSelectText.text = "CORE COLLECTOR";
        }
        else if (selectedMode == 2)
        {
            modeSelectText.text = "FLAG RALLY";
        }
        else if (selectedMode == 3)
        {
            modeSelectText.text = "ZONE CONTROL";
        }

        bool bounceArrowBack = false;
        bool bounceArrowFwd = false;

        // Bounce arrows show only on the bounce row, and each hides at 5 or at 20 respectively.
        if (currentSelection == "BulletBounceSetting" && selectedBounces != 5)
        {
            bounceArrowBack = true;
        }
        if (currentSelection == "BulletBounceSetting" && selectedBounces != 20)
        {
            bounceArrowFwd = true;
        }

        bulletBounceArrowBack.SetBool("Active", bounceArrowBack);
        bulletBounceArrowForward.SetBool("Active", bounceArrowFwd);

        // Each bounce value gets its own label, and 10 and 20 also recolour it.
        if (selectedBounces == 5)
        {
            bulletBounceText.text = "STANDARD (x5)";
        }
        if (selectedBounces == 10)
        {
            bulletBounceText.text = "ESCALATED (x10)";
            bulletBounceText.color = Color.yellow;
        }
        if (selectedBounces == 20)
        {
            bulletBounceText.text = "MAXIMUM! (x20)";
            bulletBounceText.color = Color.red;
        }


        bool levelArrowBack = false;
        bool levelArrowFwd = false;

        // Level arrows show only on the Level row, hide at 1 or 7, and hide while select is held.
        if (currentSelection == "Level" && selectedLevel != 1 && !padSelectHeld)
        {
            levelArrowBack = true;
        }
        if (currentSelection == "Level" && selectedLevel != 7 && !padSelectHeld)
        {
            levelArrowFwd = true;
        }

        levelSelectArrowBack.SetBool("Active", levelArrowBack);
        levelSelectArrowForward.SetBool("Active", levelArrowFwd);

        // Level name and description are refreshed only while the Level row is current.
        if (currentSelection == "Level")
        {
            if (selectedLevel == 1)
            {
                levelSelectText.text = "ARENA";
                levelDescription.text = " Difficulty: Easy \n Type: Enclosed Level ";
            }
            else if (selectedLevel == 2)
            {
                levelSelectText.text = "MINE-PIT";
                levelDescription.text = " Difficulty: Easy \n Type: Enclosed Level ";
            }
            else if (selectedLevel == 3)
            {
                levelSelectText.text = "VENUSIAN\nPLATFORM";
                levelDescription.text = " Difficulty: Medium \n Type: Open Level \n Features: Falling Hazard";
            }
            else if (selectedLevel == 4)
            {
                levelDescription.text = " Difficulty: Hard \n Type: Enclosed Level \n Features: Electric Hazards";
                levelSelectText.text = "GENERATOR";
            }
            else if (selectedLevel == 5)
            {
                levelSelectText.text = "BREAKER\nALPHA";
                levelDescription.text = " Difficulty: Hard \n Type: Semi-Enclosed Level \n Features: Breakable Objects \n                  Falling Hazard";
            }
            else if (selectedLevel == 6)
            {
                levelSelectText.text = "BREAKER\nBETA";
                levelDescription.text = " Difficulty: Hard \n Type: Enclosed Level \n Features: Breakable Objects \n                 Electric Hazards";
            }
            else if (selectedLevel == 7)
            {
                levelSelectText.text = "ORBIT\nBREAKER";
                levelDescription.text = " Difficulty: Hard \n Type: Open Level \n Features: Breakable Objects \n                  Falling Hazard";
            }
        }


        // Only the picture at index selectedLevel - 1 is shown, and a level with no matching index
        // leaves every picture hidden.
        for (int i = 0; i < levelPics.Length; i++)
        {
            if (selectedLevel == i + 1)
            {
                levelPics[i].SetActive(true);
            }
            else
            {
                levelPics[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Plays one menu sound through the shared AudioSource: 1 is confirm, 2 the row-change blip, 3
    /// the value-change blip and 4 game start. Calling Play restarts the source, so a new sound
    /// cuts off the previous one. Any other number replays the last clip at its last volume.
    /// </summary>
    void SFX(int clip)
    {
        if (clip == 1)
        {
            menuSFX.clip = confirmSFX;
            menuSFX.volume = confirmSFXVolume;
        }
        else if (clip == 2)
        {
            menuSFX.clip = Blip1SFX;
            menuSFX.volume = BlipSFXVolume;
        }
        else if (clip == 3)
        {
            menuSFX.clip = Blip2SFX;
            menuSFX.volume = BlipSFXVolume;
        }
        else if (clip == 4)
        {
            menuSFX.clip = gameStartSFX;
            menuSFX.volume = gameStartSFXVolume;
        }
        menuSFX.Play();
    }

    /// <summary>
    /// Highlights or dims a menu label by swapping its font material between menuTextBase and
    /// menuTextOff. The colour is reset to white either way, which is why the grey for Versus is
    /// applied after the dimming call each frame.
    /// </summary>
    void ButtonSwap(TextMeshPro button, bool selected)
    {
        if (selected)
        {
            button.fontMaterial = menuTextBase;
            button.color = Color.white;
        }
        else
        {
            button.fontMaterial = menuTextOff;
            button.color = Color.white;
        }
    }

    /// <summary>
    /// Coroutine that waits, starts loading the selected level's scene with activation held back,
    /// waits again, starts the battle music and then lets the scene activate.
    /// </summary>
    IEnumerator StartGame()
    {
        // The first second lets the overlay fade and the start sound play before loading begins.
        yield return new WaitForSeconds(1f);

        // Versus levels 1 to 7 load build indices 1 to 7, and trials levels 101 and 102 load build
        // indices 8 and 9.
        if (selectedLevel == 1)
        {
            loadingNextLevel = Application.LoadLevelAsync(1);
        }
        else if (selectedLevel == 2)
        {
            loadingNextLevel = Application.LoadLevelAsync(2);
        }

        else if (selectedLevel == 3)
        {
            loadingNextLevel = Application.LoadLevelAsync(3);
        }

        else if (selectedLevel == 4)
        {
            loadingNextLevel = Application.LoadLevelAsync(4);
        }

        else if (selectedLevel == 5)
        {
            loadingNextLevel = Application.LoadLevelAsync(5);
        }

        else if (selectedLevel == 6)
        {
            loadingNextLevel = Application.LoadLevelAsync(6);
        }
        else if (selectedLevel == 7)
        {
            loadingNextLevel = Application.LoadLevelAsync(7);
        }
        else if (selectedLevel == 101)
        {
            loadingNextLevel = Application.LoadLevelAsync(8);
        }
        else if (selectedLevel == 102)
        {
            loadingNextLevel = Application.LoadLevelAsync(9);
        }


        // With allowSceneActivation false, the scene keeps loading in the background but does not
        // replace the menu, so the 2-second wait runs entirely in the menu.
        loadingNextLevel.allowSceneActivation = false;
        yield return new WaitForSeconds(2f);

        // Battle music starts just before activation is allowed, and yielding on the operation
        // keeps the coroutine alive until the switch completes.
        audioManager.GetComponent<AudioManager>().StartBattleMusic(1);
        loadingNextLevel.allowSceneActivation = true;
        yield return loadingNextLevel;

    }
}
