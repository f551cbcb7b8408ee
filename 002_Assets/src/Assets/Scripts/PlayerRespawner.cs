/*
 * Runs the respawn flow for up to four players, from the downed state through the player's choice
 * of teleporter pad, a countdown and a beam effect, to placing the player back on the pad. Update
 * reads controller or keyboard input, then moves each player with respawnEnabled set through a
 * clock held in respawnDelay, and finally runs per-pad cooldowns and shows the button icons.
 * Per-player arrays are indexed by player number and per-pad arrays by spawn point index, so the
 * selectedSpawnPoint entry links the two. Start must run before Update so the teleporter child
 * objects are cached. The main-menu demo skips the Update state machine and drives the beam
 * through the MenuRespawnSequence coroutine.
 */
using UnityEngine;
using InControl;
using System.Collections;
using TMPro;
using UnityEngine.UI;

public class PlayerRespawner : MonoBehaviour
{
    /// <summary>
    /// Filled in Start from the Player1 to Player4 tags, so index 0 to 3 is the player number used
    /// by every per-player array here.
    /// </summary>
    private GameObject[] player = new GameObject[4];
	public GameObject[] spawnPoints = new GameObject[0];
    /// <summary>
    /// Per-pad flag, indexed by spawn point. A pad is cleared when a player picks it and set again
    /// only when its cooldown finishes, so two players can never share a pad during a sequence.
    /// </summary>
    private bool[] spawnPointAvailable = new bool[] { true, true, true, true };
    /// <summary>
    /// Per-player pad choice; the value 5 means no pad is chosen yet and selects the waiting branch
    /// in Update, and 0 to 3 select the countdown branch.
    /// </summary>
    public int[] selectedSpawnPoint = new int[] { 5, 5, 5, 5 };
	/// <summary>
	/// Per-player switch for the Update state machine; the teardown at respawnDelay &gt;= 4 and
	/// MenuRespawnSequence both clear it again.
	/// </summary>
	public bool[] respawnEnabled = new bool[4];
	/// <summary>
	/// Per-player clock used two ways: it counts up to 4 while the player waits to pick a pad, and
	/// it is reset to 0 after the pick so it becomes the countdown and beam timeline.
	/// </summary>
	private float[] respawnDelay = new float[] { 1, 1, 1, 1 };
    public GameObject mainCamera;

    private GameManager gMan;

    public bool forcePSIcons;

    public GameObject[] teleporterSpawnLoc = new GameObject[0];
    public GameObject[] teleporterGlow = new GameObject[0];
    public GameObject[] teleporterGlowBack = new GameObject[0];
    public GameObject[] teleporterParticles = new GameObject[0];
    public GameObject[] teleporterBeam = new GameObject[0];
    public GameObject[] teleporterText = new GameObject[0];
    public GameObject[] teleporterIcon = new GameObject[0];
    public GameObject[] teleporterFront = new GameObject[0];
    public GameObject[] teleporterBack = new GameObject[0];
    /// <summary>
    /// Glow stages 0 to 4 follow the countdown: blank, "3", "2", "1", then the beam.
    /// </summary>
    public Sprite[] teleporterGlowSprite = new Sprite[5];
    /// <summary>
    /// Back-glow stages 0 to 3 follow the "3", "2", "1" and beam steps; the blank first step clears
    /// the back sprite instead.
    /// </summary>
    public Sprite[] teleporterGlowBackSprite = new Sprite[4];
    private Color[] playerColor = new Color[4];

    private string[] spawnShortcutText = new string[] { "square", "triangle", "X", "Circle" };

    public Sprite[] spawnIcons = new Sprite[8];

    /// <summary>
    /// Per-player latch so the FireBeam trigger is sent once in the beam window and the bubble
    /// collider is enabled on later frames.
    /// </summary>
    public bool[] animTrigger = new bool[4];
    /// <summary>
    /// Per-player latch so the player is moved and Respawning is started once per sequence.
    /// </summary>
    public bool[] spawnTrigger = new bool[4];
    /// <summary>
    /// Per-pad latch so the particle animation plays once per sequence on that pad.
    /// </summary>
    private bool[] particleAnimTrigger = new bool[4];
    /// <summary>
    /// Shared by all players, so while several beams overlap the camera shake is started once, and
    /// it is re-armed only after a player is placed on a pad.
    /// </summary>
    private bool shakeStarted;
    /// <summary>
    /// Per-pad cooldown flag, paired with cooldownTimer; it is set at the end of a sequence and
    /// returns the pad to spawnPointAvailable after 3 seconds.
    /// </summary>
    private bool[] teleCooldown = new bool[4];
    private float[] cooldownTimer = new float[4];

    [Header("Sound Effects")]
    public AudioClip[] BeamSounds = new AudioClip[2];
    /// <summary>
    /// Pad audio volumes, picked in Start according to isMainMenuDemoSpawner.
    /// </summary>
    private float defaultVolume = 0.5f, demoVolume = 0.35f;

    /// <summary>
    /// When set, Update skips the per-player respawn steps; pads and cooldowns are still processed,
    /// and spawning is left to MenuRespawnSequence.
    /// </summary>
    public bool isMainMenuDemoSpawner;

    /// <summary>
    /// Lets the menu keep the player's PlayerController disabled after MenuRespawnSequence ends.
    /// </summary>
    public bool overridePlayerEnableForMenu;

    public Sprite teleporterIdleFrame;

    /// <summary>
    /// Per-pad record of the last countdown digit shown (0 for none). Each digit step shakes the
    /// text only when the stored value is the digit before it, so the shake fires once per digit
    /// instead of every frame.
    /// </summary>
    private int[] previousTextState = new int[] { 0, 0, 0, 0 };

    /// <summary>
    /// While set, Update searches for every pad's child objects again on each frame and reactivates
    /// their front and back sprites; nothing in this class clears the flag.
    /// </summary>
    public bool respawnObjectsNeedReset;

	// Use this for initialization
	void Start ()
    {
        if(mainCamera == null) { mainCamera = GameObject.Find("Main Camera"); }
        // Every path through Update reads gMan, so the scene must contain an object with this
        // exact name that carries a GameManager.
        gMan = GameObject.Find("!GameManager").GetComponent<GameManager>();
        player[0] = GameObject.FindGameObjectWithTag("Player1");
        player[1] = GameObject.FindGameObjectWithTag("Player2");
        player[2] = GameObject.FindGameObjectWithTag("Player3");
        player[3] = GameObject.FindGameObjectWithTag("Player4");

        // Caches each pad's child objects by their exact names. The teleporter arrays must be at
        // least as long as spawnPoints, because they are written by index and start out empty.
        for (int i = 0; i < spawnPoints.Length; i++)
        {
            teleporterSpawnLoc[i] = spawnPoints[i].transform.Find("Teleporter_SpawnLocation").gameObject;
            teleporterGlow[i] = spawnPoints[i].transform.Find("Teleporter_Glow").gameObject;
            teleporterGlowBack[i] = spawnPoints[i].transform.Find("Teleporter_Glow_Back").gameObject;
            teleporterParticles[i] = spawnPoints[i].transform.Find("Teleporter_Particles").gameObject;
            teleporterBeam[i] = spawnPoints[i].transform.Find("Teleporter_Bubble").gameObject;
            teleporterText[i] = spawnPoints[i].transform.Find("Teleporter_Text").gameObject;
            teleporterIcon[i] = spawnPoints[i].transform.Find("Teleporter_ButtonIcon").gameObject;
            teleporterFront[i] = spawnPoints[i].transform.Find("Teleporter_Front").gameObject;
            teleporterBack[i] = spawnPoints[i].transform.Find("Teleporter_Back").gameObject;
            // Resets the icon and the text to world rotation zero so they stay upright even when
            // the pad itself is rotated.
            teleporterIcon[i].transform.rotation = Quaternion.Euler(0, 0, 0);
            teleporterText[i].transform.rotation = Quaternion.Euler(0, 0, 0);
            spawnPoints[i].GetComponent<AudioSource>().volume = isMainMenuDemoSpawner ? demoVolume : defaultVolume;
        }

        // In game mode 0 or with two players, the wait starts at 2 instead of 1, so the player can
        // pick a pad after 2 seconds instead of 3 (the wait ends when respawnDelay reaches 4).
        if (gMan.gameMode == 0 || gMan.totalPlaying == 2)
        {
            for (int i = 0; i < respawnDelay.Length; i++)
            {
                respawnDelay[i] = 2;
            }
        }

    }
	
	// Update is called once per frame
	void Update ()
    {
        if (respawnObjectsNeedReset) // Prevents the "Object in use" error
        {
            // Same lookups as in Start, repeated so the cached references point at the current
            // child objects; front and back are also switched back on.
            for (int i = 0; i < spawnPoints.Length; i++)
            {
                teleporterSpawnLoc[i] = spawnPoints[i].transform.Find("Teleporter_SpawnLocation").gameObject;
                teleporterGlow[i] = spawnPoints[i].transform.Find("Teleporter_Glow").gameObject;
                teleporterGlowBack[i] = spawnPoints[i].transform.Find("Teleporter_Glow_Back").gameObject;
                teleporterParticles[i] = spawnPoints[i].transform.Find("Teleporter_Particles").gameObject;
                teleporterBeam[i] = spawnPoints[i].transform.Find("Teleporter_Bubble").gameObject;
                teleporterText[i] = spawnPoints[i].transform.Find("Teleporter_Text").gameObject;
                teleporterIcon[i] = spawnPoints[i].transform.Find("Teleporter_ButtonIcon").gameObject;
                teleporterFront[i] = spawnPoints[i].transform.Find("Teleporter_Front").gameObject;
                teleporterBack[i] = spawnPoints[i].transform.Find("Teleporter_Back").gameObject;

                teleporterIcon[i].transform.rotation = Quaternion.Euler(0, 0, 0);
                teleporterText[i].transform.rotation = Quaternion.Euler(0, 0, 0);

                teleporterFront[i].SetActive(true);
                teleporterBack[i].SetActive(true);
            }
        }

        // Rebuilt on every frame, so a press counts only in the frame it arrives. Index is the
        // player number, and action1 to action4 feed the pad choice further down.
        bool[] action1, action2, action3, action4;

        action1 = new bool[4];
        action2 = new bool[4];
        action3 = new bool[4];
        action4 = new bool[4];

        forcePSIcons = gMan.forcePSIcons;

        int deviceCount = InputManager.Devices.Count;

        // Input is read only while the GUI mode is "InGame", so pad picks outside play leave every
        // action flag false.
        if(deviceCount > 0 && gMan.guiMode == "InGame")
        {
            // Controller i is treated as player i, and at most four devices are read; a player
            // whose respawnEnabled is false is ignored.
            for (int i = 0; i < deviceCount && i < 4; i++)
            {
                if (respawnEnabled[i]) // If this controller needs to spawn, await input
                {
                    if (InputManager.Devices[i].Action1.WasPressed)
                    {
                        action1[i] = true;
                    }
                    if (InputManager.Devices[i].Action2.WasPressed)
                    {
                        action2[i] = true;
                    }
                    if (InputManager.Devices[i].Action3.WasPressed)
                    {
                        action3[i] = true;
                    }
                    if (InputManager.Devices[i].Action4.WasPressed)
                    {
                        action4[i] = true;
                    }

                    // The icon animators are shared by all players, so the last respawning device
                    // checked in this frame decides the icon style on every pad.
                    if (InputManager.Devices[i].Name == "PlayStation 4 Controller" || forcePSIcons)
                    {
                        for (int b = 0; b < spawnPoints.Length; b++)
                        {
                            teleporterIcon[b].GetComponent<Animator>().SetBool("PS_Controller", true);
                            teleporterIcon[b].GetComponent<Animator>().SetBool("XB_Controller", false);
                            // ButtonNum is the pad index, so each pad's icon shows the button that
                            // picks it.
                            teleporterIcon[b].GetComponent<Animator>().SetInteger("ButtonNum", b);
                        }
                    }

                    else
                    {
                        for (int b = 0; b < spawnPoints.Length; b++)
                        {
                            teleporterIcon[b].GetComponent<Animator>().SetBool("XB_Controller", true);                             
                            teleporterIcon[b].GetComponent<Animator>().SetBool("PS_Controller", false);
                            teleporterIcon[b].GetComponent<Animator>().SetInteger("ButtonNum", b);
                        }
                    }
                }
            }
        }

        else if (deviceCount <= 0 && gMan.guiMode == "InGame")
        {
            // With no controllers attached, only player 0 can pick a pad, and GetKey stays true
            // for as long as a key is held down.
            if (respawnEnabled[0])
            {
                // Number keys match pads: 3 or A sets action1, which picks pad 2, and 1 or W sets
                // action3, which picks pad 0, so key N picks pad N-1.
                if (Input.GetKey(KeyCode.Alpha3) || Input.GetKey(KeyCode.A))
                {
                    action1[0] = true;
                }
                if (Input.GetKey(KeyCode.Alpha4) || Input.GetKey(KeyCode.S))
                {
                    action2[0] = true;
                }
                if (Input.GetKey(KeyCode.Alpha1) || Input.GetKey(KeyCode.W))
                {
                    action3[0] = true;
                }
                if (Input.GetKey(KeyCode.Alpha2) || Input.GetKey(KeyCode.D))
                {
                    action4[0] = true;
                }
            }

            // Both controller flags are set to false, which puts the icons in their keyboard
            // state.
            for (int b = 0; b < spawnPoints.Length; b++)
            {
                teleporterIcon[b].GetComponent<Animator>().SetBool("XB_Controller", false);
                teleporterIcon[b].GetComponent<Animator>().SetBool("PS_Controller", false);
                teleporterIcon[b].GetComponent<Animator>().SetInteger("ButtonNum", b);
            }
        }

        if (!isMainMenuDemoSpawner)
        {
            for (int i = 0; i < 4; i++)
            {
                if (respawnEnabled[i]) // If a player needs to be respawned
                {
                    // Waiting phase: no pad has been chosen yet.
                    if (selectedSpawnPoint[i] == 5)
                    {
                        respawnDelay[i] += Time.deltaTime; // Increment the delay timer
                        // The currentStateFragged bool stops the PlayerFragged trigger from firing
                        // again on every frame of the wait. Example: with a start value of 1, this
                        // branch runs for 3 seconds, but the trigger fires only on its first
                        // frame.
                        if (respawnDelay[i] < 4f && !gMan.playerPowerupGUIPic[i].GetComponent<Animator>().GetBool("currentStateFragged"))
                        {
                            gMan.playerIconPics[i].transform.localPosition = new Vector3(-0.95f, 0, 0.37f);
                            gMan.playerPowerupGUIPic[i].transform.localPosition = new Vector3(-0.95f, -0.1f, 0.34f);
                            gMan.playerPowerupGUIPic[i].SetActive(true);
                            gMan.playerPowerupGUIPic[i].GetComponent<Animator>().SetTrigger("PlayerFragged");
                            gMan.playerPowerupGUIPic[i].GetComponent<Animator>().SetBool("currentStateFragged", true);
                        }

                        else if (respawnDelay[i] >= 4f)
                        {
                            // Clearing currentStateFragged here lets the fragged animation play
                            // again on the player's next death.
                            gMan.playerPowerupGUIPic[i].GetComponent<Animator>().SetBool("RespawnReady", true);
                            gMan.playerPowerupGUIPic[i].GetComponent<Animator>().SetBool("currentStateFragged", false);
                            // If person needs to respawn and has waited enough time, wait for input to give selected spawn point
                            if (action3[i] && spawnPointAvailable[0] && spawnPoints.Length >= 1)
                            {
                                // The checks run in the order pad 0, 1, 2, 3, so if several
                                // buttons are pressed in one frame the first free pad in that
                                // order wins. The Length check skips pads that are missing from
                                // the scene.
                                selectedSpawnPoint[i] = 0; // Change value to which spawn was selected
                                spawnPointAvailable[0] = false; // Given spawn is no longer available
                                respawnDelay[i] = 0; // Reset delay clock
                                // The pad sound plays once, when the pick is made.
                                spawnPoints[selectedSpawnPoint[i]].GetComponent<AudioSource>().Play();
                            }

                            else if (action4[i] && spawnPointAvailable[1] && spawnPoints.Length >= 2)
                            {
                                selectedSpawnPoint[i] = 1; // Change value to which spawn was selected
                                spawnPointAvailable[1] = false; // Given spawn is no longer available
                                respawnDelay[i] = 0; // Reset delay clock
                                spawnPoints[selectedSpawnPoint[i]].GetComponent<AudioSource>().Play();
                            }

                            else if (action1[i] && spawnPointAvailable[2] && spawnPoints.Length >= 3)
                            {
                                selectedSpawnPoint[i] = 2; // Change value to which spawn was selected
                                spawnPointAvailable[2] = false; // Given spawn is no longer available
                                respawnDelay[i] = 0; // Reset delay clock
                                spawnPoints[selectedSpawnPoint[i]].GetComponent<AudioSource>().Play();
                            }

                            else if (action2[i] && spawnPointAvailable[3] && spawnPoints.Length >= 4)
                            {
                                selectedSpawnPoint[i] = 3; // Change value to which spawn was selected
                                spawnPointAvailable[3] = false; // Given spawn is no longer available
                                respawnDelay[i] = 0; // Reset delay clock
                                spawnPoints[selectedSpawnPoint[i]].GetComponent<AudioSource>().Play();
                            }
                        }
                    } // if(spawnPoint == 5)
                    else if (selectedSpawnPoint[i] != 5)
                    {
                        // Sequence phase: respawnDelay now counts up from 0 after the pick, and
                        // each range below is one step of the timeline.
                        respawnDelay[i] += Time.deltaTime;

                        // Hides the waiting GUI and moves the player icon back from its downed
                        // position.
                        gMan.playerIconPics[i].transform.localPosition = new Vector3(-0.95f, 0, 0.34f);
                        gMan.playerPowerupGUIPic[i].GetComponent<Animator>().SetBool("RespawnReady", false);
                        gMan.playerPowerupGUIPic[i].SetActive(false);

                        // Runs on every frame of the sequence after the first tick, and keeps the
                        // glow, back glow and text visible and tinted in the player's colour.
                        if(respawnDelay[i] > 0f)
                        {
                            if (!particleAnimTrigger[selectedSpawnPoint[i]])
                            {
                                particleAnimTrigger[selectedSpawnPoint[i]] = true; // Set animation trigger so that it will only play once
                                teleporterParticles[selectedSpawnPoint[i]].GetComponent<Animator>().SetTrigger("PlayParticleAnim");
                            }

                            // Colours are worked out for every playing player, but only the entry
                            // for i is used below. chosenCharacter 0 to 3 picks the colour, and
                            // any other value leaves the previous colour in place.
                            for (int a = 0; a < 4; a++)
                            {
                                if (gMan.playerPlaying[a])
                                {
                                    if (player[a].GetComponent<PlayerController>().chosenCharacter == 0) // Orange player
                                    {
                                        playerColor[a] = new Color(255f / 255f, 128f / 255f, 45f / 255f, 1);
                                    }

                                    else if (player[a].GetComponent<PlayerController>().chosenCharacter == 1) // Pink player
                                    {
                                        playerColor[a] = new Color(255f / 255f, 82f / 255f, 250f / 255f, 1);
                                    }

                                    else if (player[a].GetComponent<PlayerController>().chosenCharacter == 2) // Green player
                                    {
                                        playerColor[a] = new Color(77f / 255f, 255f / 255f, 100f / 255f, 1);
                                    }

                                    else if (player[a].GetComponent<PlayerController>().chosenCharacter == 3) // Cyan player
                                    {
                                        playerColor[a] = new Color(60f / 255f, 232f / 255f, 244f / 255f, 1);
                                    }
                                }
                            }

                            teleporterIcon[selectedSpawnPoint[i]].GetComponent<Animator>().SetBool("IconsVisible", false);
                            teleporterGlow[selectedSpawnPoint[i]].SetActive(true);
                            teleporterGlow[selectedSpawnPoint[i]].GetComponent<Renderer>().material.color = playerColor[i];
                            teleporterGlowBack[selectedSpawnPoint[i]].SetActive(true);
                            teleporterGlowBack[selectedSpawnPoint[i]].GetComponent<Renderer>().material.color = playerColor[i];
                            teleporterText[selectedSpawnPoint[i]].SetActive(true);
                            teleporterText[selectedSpawnPoint[i]].GetComponent<TextMeshPro>().color = Color.black;
                        }

                        // Timeline example: at 0.3 the text is blank; at 0.7 it reads "3"; at 1.2
                        // it reads "2"; at 1.7 it reads "1"; after 2 the text hides and the beam
                        // runs until 3; just past 3 the player is placed; at 4 everything is torn
                        // down.
                        if(respawnDelay[i] > 0f && respawnDelay[i] < 0.5) // First second of delay
                        {
                            teleporterText[selectedSpawnPoint[i]].GetComponent<TextMeshPro>().text = string.Empty;
                            teleporterGlow[selectedSpawnPoint[i]].GetComponent<SpriteRenderer>().sprite = teleporterGlowSprite[0];
                            teleporterGlowBack[selectedSpawnPoint[i]].GetComponent<SpriteRenderer>().sprite = null;
                            previousTextState[selectedSpawnPoint[i]] = 0;
                        }

                        if (respawnDelay[i] > 0.5 && respawnDelay[i] < 1f) // Second second of delay
                        {
                            teleporterText[selectedSpawnPoint[i]].GetComponent<TextMeshPro>().text = "3";
                            teleporterGlow[selectedSpawnPoint[i]].GetComponent<SpriteRenderer>().sprite = teleporterGlowSprite[1];
                            teleporterGlowBack[selectedSpawnPoint[i]].GetComponent<SpriteRenderer>().sprite = teleporterGlowBackSprite[0];

                            // The shake runs only on the first frame of this step, when the digit
                            // changes from none to 3.
                            if(previousTextState[selectedSpawnPoint[i]] == 0)
                            {
                                teleporterText[selectedSpawnPoint[i]].GetComponent<ScreenShake>().magnitude = 0.1f;
                                teleporterText[selectedSpawnPoint[i]].GetComponent<ScreenShake>().duration = 0.3f;
                                teleporterText[selectedSpawnPoint[i]].GetComponent<ScreenShake>().ShakeStart();
                            }

                            previousTextState[selectedSpawnPoint[i]] = 3;
                        }
                        

                        if (respawnDelay[i] > 1f && respawnDelay[i] < 1.5) // Third second of delay
                        {
                            teleporterText[selectedSpawnPoint[i]].GetComponent<TextMeshPro>().text = "2";
                            teleporterGlow[selectedSpawnPoint[i]].GetComponent<SpriteRenderer>().sprite = teleporterGlowSprite[2];
                            teleporterGlowBack[selectedSpawnPoint[i]].GetComponent<SpriteRenderer>().sprite = teleporterGlowBackSprite[1];

                            if (previousTextState[selectedSpawnPoint[i]] == 3)
                            {
                                teleporterText[selectedSpawnPoint[i]].GetComponent<ScreenShake>().magnitude = 0.1f;
                                teleporterText[selectedSpawnPoint[i]].GetComponent<ScreenShake>().duration = 0.3f;
                                teleporterText[selectedSpawnPoint[i]].GetComponent<ScreenShake>().ShakeStart();
                            }

                            previousTextState[selectedSpawnPoint[i]] = 2;
                        }

                        if (respawnDelay[i] > 1.5 && respawnDelay[i] < 2f) // Fourth second of delay
                        {
                            teleporterText[selectedSpawnPoint[i]].GetComponent<TextMeshPro>().text = "1";
                            teleporterGlow[selectedSpawnPoint[i]].GetComponent<SpriteRenderer>().sprite = teleporterGlowSprite[3];
                            teleporterGlowBack[selectedSpawnPoint[i]].GetComponent<SpriteRenderer>().sprite = teleporterGlowBackSprite[2];

                            if (previousTextState[selectedSpawnPoint[i]] == 2)
                            {
                                teleporterText[selectedSpawnPoint[i]].GetComponent<ScreenShake>().magnitude = 0.1f;
                                teleporterText[selectedSpawnPoint[i]].GetComponent<ScreenShake>().duration = 0.3f;
                                teleporterText[selectedSpawnPoint[i]].GetComponent<ScreenShake>().ShakeStart();
                            }

                            previousTextState[selectedSpawnPoint[i]] = 1;
                        }

                        // From this point the text object is deactivated; step 272 turns it back
                        // on for the next sequence on this pad.
                        if (respawnDelay[i] > 2f) // Last second of delay
                        {
                            teleporterText[selectedSpawnPoint[i]].GetComponent<TextMeshPro>().text = string.Empty;
                            teleporterText[selectedSpawnPoint[i]].SetActive(false);
                            teleporterGlow[selectedSpawnPoint[i]].GetComponent<SpriteRenderer>().sprite = teleporterGlowSprite[4];
                            teleporterGlowBack[selectedSpawnPoint[i]].GetComponent<SpriteRenderer>().sprite = teleporterGlowBackSprite[3];
                            previousTextState[selectedSpawnPoint[i]] = 0;
                        }
                        
                        // Beam window from 2 to 3 seconds: the bubble shows the player's
                        // character, and the pad's DeathBeamBehaviour and collider are switched on
                        // for that player.
                        if (respawnDelay[i] >= 2f && respawnDelay[i] < 3f) // Wait, then pop off "stasis field"
                        {
                            teleporterBeam[selectedSpawnPoint[i]].SetActive(true); // Activate the object
                            teleporterBeam[selectedSpawnPoint[i]].GetComponent<Animator>().SetInteger("PlyrNum", player[i].GetComponent<PlayerController>().chosenCharacter); // Set sprite state
                            spawnPoints[selectedSpawnPoint[i]].GetComponent<DeathBeamBehaviour>().beamActive = true;
                            spawnPoints[selectedSpawnPoint[i]].GetComponent<DeathBeamBehaviour>().spawningPlayerNum = i; // Tell beam object which player is coming
                            spawnPoints[selectedSpawnPoint[i]].GetComponent<Collider2D>().enabled = true;

                            // On the first frame the beam fires with the bubble collider off; from
                            // the next frame in the window onward, the else branch turns the
                            // collider on.
                            if (!animTrigger[i])
                            {
                                animTrigger[i] = true; // So this situation is only triggered once
                                teleporterBeam[selectedSpawnPoint[i]].GetComponent<Animator>().SetTrigger("FireBeam");
                                teleporterBeam[selectedSpawnPoint[i]].GetComponent<Collider2D>().enabled = false;
                            }

                            else
                            {
                                teleporterBeam[selectedSpawnPoint[i]].GetComponent<Collider2D>().enabled = true;
                            }

                            if (!shakeStarted)
                            {
                                // The values are added to what the camera's ScreenShake already
                                // holds instead of being set, so overlapping shakes build up.
                                mainCamera.GetComponent<ScreenShake>().magnitude += 0.2f;
                                mainCamera.GetComponent<ScreenShake>().duration += 0.5f;
                                mainCamera.GetComponent<ScreenShake>().ShakeStart();
                                shakeStarted = true;
                            }
                        }
                        
                        // Runs just after 3 seconds, once per sequence. The player is moved to the
                        // pad's spawn location before the PlayerController's Respawning coroutine
                        // starts.
                        if (respawnDelay[i] > 3f && !spawnTrigger[i])
                        {
                            spawnTrigger[i] = true; // Ensure the following statements only trigger once
                            player[i].transform.position = teleporterSpawnLoc[selectedSpawnPoint[i]].transform.position; // position player on spawn point
                            player[i].GetComponent<PlayerController>().StartCoroutine(player[i].GetComponent<PlayerController>().Respawning()); // Trigger respawn
                            // Re-arms the shared camera-shake latch for the next player's beam.
                            shakeStarted = false;
                        }

                        // Teardown from 4 seconds onward: it switches the beam off, gives control
                        // back to the player, and resets every latch so the player's next death
                        // starts from the waiting phase.
                        if (respawnDelay[i] >= 4f) // After beam shot, cease processes
                        {
                            spawnPoints[selectedSpawnPoint[i]].GetComponent<DeathBeamBehaviour>().beamActive = false; // Beam object knows it's done being used
                            spawnPoints[selectedSpawnPoint[i]].GetComponent<Collider2D>().enabled = false; // No more collisions
                            teleporterBeam[selectedSpawnPoint[i]].SetActive(false); // Turn off the bubble beam object
                            player[i].GetComponent<PlayerController>().enabled = true; // Restore player's movement capabilities
                            // The wait clock goes back to the same start value as in Start, 1
                            // normally or 2 for game mode 0 or two players.
                            respawnDelay[i] = 1; // Reset spawn delay timer

                            if (gMan.gameMode == 0 || gMan.totalPlaying == 2)
                            {
                                respawnDelay[i] = 2;
                            }

                            respawnEnabled[i] = false; // No longer needs to spawn
                            // The pad is not made available here; the cooldown below does that 3
                            // seconds later.
                            teleCooldown[selectedSpawnPoint[i]] = true; // Start cooldown on available spawn point
                            animTrigger[i] = false; // Reset animation trigger
                            spawnTrigger[i] = false; // Reset spawn trigger
                            particleAnimTrigger[selectedSpawnPoint[i]] = false; // Reset animation trigger
                            // This is set last because the lines above still use the old value to
                            // index the pad arrays.
                            selectedSpawnPoint[i] = 5; // Reset player spawn selection
                        }
                    }
                } // if (respawn[i])
            } // for (int i = 0; i < 4; i++)
        }

        // Per-pad pass that runs on every frame, demo or not: it counts down the cooldowns and
        // sets the icons on free pads.
        for (int i = 0; i < spawnPoints.Length; i++)
        {
            if (teleCooldown[i])
            {
                cooldownTimer[i] += Time.deltaTime; // Increment cooldown clock

                // Example: a pad freed at the 4-second teardown can be picked again 3 seconds
                // later, once cooldownTimer reaches 3.
                if (cooldownTimer[i] >= 3)
                {
                    spawnPointAvailable[i] = true; // Re-allow player selection
                    teleCooldown[i] = false; // Stop clock increment
                    cooldownTimer[i] = 0; // Reset clock timer
                }
            }

            // On a free pad the glow is hidden, and the icons show only if some player is waiting
            // with respawnDelay >= 4.
            if (spawnPointAvailable[i])
            {
                teleporterGlow[i].SetActive(false);
                teleporterGlowBack[i].SetActive(false);

                // The icon flag is written for each player in turn and the loop breaks on the
                // first ready player. The last write therefore leaves the icons visible exactly
                // when any respawning player is ready to choose.
                for (int p = 0; p < 4; p++)
                {
                    if (respawnEnabled[p])
                    {
                        if(selectedSpawnPoint[p] == 5)
                        {
                            if (respawnDelay[p] >= 4f) // Player is ready to choose a spawn point
                            {
                                teleporterIcon[i].GetComponent<Animator>().SetBool("IconsVisible", true);
                                teleporterText[i].GetComponent<TextMeshPro>().text = string.Empty;
                                break; // No need to keep going, since these lights are needed
                            }
                        }                        
                    }

                    teleporterIcon[i].GetComponent<Animator>().SetBool("IconsVisible", false);
                }
            }
        }
    }

    /// <summary>
    /// Menu version of the beam sequence driven by time rather than by respawnDelay. The player
    /// number plyr is also used as the pad index, so player n always uses pad n, and character sets
    /// the bubble sprite and the player's chosenCharacter.
    /// </summary>
    public IEnumerator MenuRespawnSequence(int plyr, int character)
    {
        spawnTrigger[plyr] = true; // Ensure the following statements only trigger once
        yield return new WaitForSeconds(0.5f);

        // After a 0.5-second lead-in, the beam fires with the bubble collider on at once, unlike
        // the Update path, where the collider is held off for one frame.
        teleporterBeam[plyr].SetActive(true); // Activate the object
        teleporterBeam[plyr].GetComponent<Animator>().SetInteger("PlyrNum", character); // Set sprite state
        spawnPoints[plyr].GetComponent<DeathBeamBehaviour>().beamActive = true;
        spawnPoints[plyr].GetComponent<DeathBeamBehaviour>().spawningPlayerNum = plyr; // Tell beam object which player is coming
        spawnPoints[plyr].GetComponent<Collider2D>().enabled = true;

        teleporterBeam[plyr].GetComponent<Animator>().SetTrigger("FireBeam");
        teleporterBeam[plyr].GetComponent<Collider2D>().enabled = true;

        // The pad's clip is replaced with BeamSounds[1], so any later Play on this pad uses that
        // clip.
        spawnPoints[plyr].GetComponent<AudioSource>().clip = BeamSounds[1];
        spawnPoints[plyr].GetComponent<AudioSource>().Play();
        mainCamera.GetComponent<ScreenShake>().magnitude += 0.15f;
        mainCamera.GetComponent<ScreenShake>().duration += 0.4f;
        mainCamera.GetComponent<ScreenShake>().ShakeStart();

        yield return new WaitForSeconds(1f);

        // The player is placed and respawned 1 second after the beam fires, then the beam stays
        // for 1 more second before teardown.
        player[plyr].transform.position = teleporterSpawnLoc[plyr].transform.position; // position player on spawn point
        player[plyr].GetComponent<PlayerController>().chosenCharacter = character;
        player[plyr].GetComponent<PlayerController>().StartCoroutine(player[plyr].GetComponent<PlayerController>().Respawning());

        yield return new WaitForSeconds(1f);

        if (!overridePlayerEnableForMenu)
        {
            player[plyr].GetComponent<PlayerController>().enabled = true; // Restore player's movement capabilities
        }

        spawnPoints[plyr].GetComponent<DeathBeamBehaviour>().beamActive = false; // Beam object knows it's done being used
        spawnPoints[plyr].GetComponent<Collider2D>().enabled = false; // No more collisions
        teleporterBeam[plyr].SetActive(false); // Turn off the bubble beam object
        teleporterBeam[plyr].GetComponent<Collider2D>().enabled = false; // Turn off the bubble beam collider

        // The pad goes through the same 3-second cooldown as in Update, and respawnDelay,
        // animTrigger and selectedSpawnPoint are left as they were.
        respawnEnabled[plyr] = false; // No longer needs to spawn
        teleCooldown[plyr] = true; // Start cooldown on available spawn point
        spawnTrigger[plyr] = false; // Reset spawn trigger
    }
}
