/*
 * Runs the end-of-match screen for up to four players. Start places each playing player's frame
 * below view with its stat and score boards tilted away and hides the frames of absent players.
 * Update sets the headline text once, then steps whichever sequence flag is set. The per-frame
 * sequences compare an accumulated timeToChange against fixed thresholds and lerp with myDelta,
 * which TrackTime measures from real time. The core tally has a second path, a coroutine started
 * by StartCoreEnd, that uses unscaled time so it still plays while the game is paused. Each path
 * ends by setting readyToQuit, and the coroutine also raises readyForMusic partway through, for
 * other code to poll.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using InControl;
using TMPro;
using UnityEngine;

// Une class pour store effectivement cet array, because ouff
[Serializable]
public class GraphLineArray {
	/// <summary>
	/// Unity does not serialize a jagged array directly, so wrapping each graph's lines in a
	/// serializable class lets the inspector hold one array per player. Only indices up to the
	/// highest total score are ever repositioned.
	/// </summary>
	public Transform[] graphLines = new Transform[75];
}

public class MatchEndSequenceController : MonoBehaviour
{
    // For Debugging, to force the controller icons to a certain type
    public bool forcePSIcons;

    // Control Stuff
    public bool startFlagEndSeq;
    /// <summary>
    /// Setting this flag only makes Update call TrackTime. The timed core tally itself runs through
    /// StartCoreEnd and CoreEndSequence.
    /// </summary>
    public bool startCoreEndSeq;
    /// <summary>
    /// While this flag is set, Update calls SinglePlayerEndSequence every frame.
    /// </summary>
    public bool startTrialsEndSeq;
    /// <summary>
    /// Indexes winnerNames and plFrames, so it must be 0 to 3 whenever the winner branch of the
    /// headline runs.
    /// </summary>
    public int winningPlayer;
    /// <summary>
    /// The headline is chosen in this order: gameOver, then levelCleared, then a single winner,
    /// then a tie.
    /// </summary>
    public bool gameOver;
    public bool levelCleared;
    public bool tieGame;
    /// <summary>
    /// Update sets this on its first pass. The sequence calls also require it, so no sequence
    /// starts before the headline text is set.
    /// </summary>
    private bool frameStartSet;
    /// <summary>
    /// Set once a sequence has shown the continue prompt. The single-player path also uses it to
    /// open the lose menu only once.
    /// </summary>
    public bool readyToQuit;

    // Used to Sync Music
    public bool readyForMusic;

    // Dark Dark Dark Dark Dark, nn-nn
    public GameObject screenFader;

    // Player Frame stuff to animate this entire shebang
    public GameObject[] plFrames;
    public GameObject[] plPortraits;
    public Sprite[] charPics;
    public GameObject winnerGraphic;
    public GameObject[] plFrameBoxes;
    public Sprite[] boxFrames;
    /// <summary>
    /// Each box starts on a different frame (1, 4, 7, 10) so the four boxes pulse out of step. The
    /// values bounce between 0 and 10, so boxFrames needs at least 11 sprites.
    /// </summary>
    private int[] currentFrameBoxAnim = { 1, 4, 7, 10 };
    private bool[] frameBoxAnimForward = { true, true, true, true };
    /// <summary>
    /// Accumulates myDelta. Once it reaches 0.05 s, Update advances both the frame boxes and the
    /// button icon by one step.
    /// </summary>
    private float frameBoxUpdateTime;

    // Stat Boxes stuff here - the top part of the player frame
    public GameObject[] statBoxes;
    public TextMeshPro[] shotsFiredText;
    public TextMeshPro[] enemyHitsText;
    public TextMeshPro[] selfHitsText;
    public GameObject pressXButton;
    public GameObject xIcon;
    public Sprite[] iconFramesPS;
    public Sprite[] iconFramesXB;
    public Sprite[] iconFramesKB;
    /// <summary>
    /// A single index is shared by the PS, XB and KB icon arrays, whichever one is currently shown.
    /// </summary>
    private int currentIconFrame;
    private float lastUpdateTime;
    /// <summary>
    /// Real seconds between the last two TrackTime calls. It keeps its previous value until
    /// TrackTime has run twice.
    /// </summary>
    public float myDelta;
    /// <summary>
    /// Seconds into the running per-frame sequence, and every phase threshold is compared against
    /// it. Nothing in this class resets it.
    /// </summary>
    private float timeToChange;

    // Core Score Stuff here too. For the more complicated end screen
    [Header("Core Score")]
    public GameObject[] coreScoreBoard;

	// Master Bars of X height
	public Transform[] fragBar;
	/// <summary>
	/// Each core bar is placed on top of its frag bar, offset by that player's frag count.
	/// </summary>
	public Transform[] coreBar;
	/// <summary>
	/// Shrunk along y when the highest total exceeds 15, so every bar fits within a 15-unit height.
	/// </summary>
	public Transform[] masterBar;

	// Numbers of the Bars yo
	public TextMeshPro[] numFrags;
	public TextMeshPro[] numCores;
    /// <summary>
    /// Each player's hits on others plus cores collected. The largest of the four sets the bar
    /// scaling.
    /// </summary>
    private int[] totalScore = new int[4];

	// The actual Tarmac Exposed bars
	public GraphLineArray[] graphs = new GraphLineArray[4];

	/// <summary>
	/// Holds a reference to frame 0's Transform, not a copy of its rotation, so the boards turn
	/// toward whatever rotation plFrames[0] has at that moment.
	/// </summary>
	private Transform coreBoardFinalRot;
	private Transform coreBoardFirstRot;
	private int highestScore = 0;
	private AudioSource barNoise;
	
    // Aaaaaaaaaassssss
    private string[] winnerNames = { "ONE", "TWO", "THREE", "FOUR" };

    public float fadeSpeed = 100;
    /// <summary>
    /// Black at half alpha, the level every fade ends at.
    /// </summary>
    private Color darkened = new Color(0f, 0f, 0f, 0.5f);
    public bool[] playerPlaying = new bool[4] { false, false, false, false };
    /// <summary>
    /// Each entry indexes charPics to pick that player's portrait.
    /// </summary>
    public int[] playerChar = new int[4] { 0, 1, 2, 3 }; 

    private int currentSequenceStep = 1;
    /// <summary>
    /// Four columns 12.5 units apart, centred on zero. Start multiplies an entry by the scale only
    /// for players who are playing.
    /// </summary>
    private float[] plFrameXPosStart = new float[] { -18.75f, -6.25f, 6.25f, 18.75f };
    /// <summary>
    /// Frames start at this height (scaled in Start) and are lerped down to y 0 by the sequences.
    /// </summary>
    private float plFrameYPosStart = 30.0f;
    private float plframeZPosStart = -1.0f;
    private float scaleModifier = 1f;
    /// <summary>
    /// The winning frame starts 30 units to the right and slides to the centre. The name graphic
    /// ends centred at z -26.
    /// </summary>
    private Vector3 winFramePosStart = new Vector3(30.0f, 0.0f, -1.0f);
    private Vector3 winFramePosEnd = new Vector3(0.0f, 0.0f, -1.0f);
    private Vector3 winNameGraphicPosEnd = new Vector3(0.0f, 0.0f, -26.0f);
    /// <summary>
    /// Switch point for the two-speed slides. Movement is fast until an object crosses this
    /// distance from centre, then it slowly drifts the rest of the way.
    /// </summary>
    private float winFrameMidXPos = 5.0f;

    [Header("Statistics")]
    public int[] numShotsFired = { 0, 0, 0, 0 };
    public int[] numShotsHitOthers = { 0, 0, 0, 0 };
    public int[] numShotsHitSelf = { 0, 0, 0, 0 };
    public int[] numCoresCollected = { 0, 0, 0, 0 };

    // Use this for initialization
    void Start () {

		// Go Go noisemaker go
		barNoise = GetComponent<AudioSource>();
		// With ignoreListenerPause set, the bar sound stays audible while AudioListener.pause is
		// on, which matches the coroutine's unscaled timing.
		barNoise.ignoreListenerPause = true;

        // Only the x component of the local scale is read. It is applied to every scaled offset,
        // both x and y.
        scaleModifier = this.gameObject.transform.localScale.x;
        plFrameYPosStart *= scaleModifier;
        winFrameMidXPos *= scaleModifier;

        coreBoardFinalRot = plFrames[0].transform;

        // Set every active player to their starting point at the bottom of the screen
        for (int i = 0; i < 4; i++) {
            if (playerPlaying[i]) {
                plFrameXPosStart[i] *= scaleModifier;
                // Positions are offsets from this object's world position, so moving the
                // controller moves the whole layout.
                plFrames[i].transform.position = new Vector3(plFrameXPosStart[i], plFrameYPosStart, plframeZPosStart) + this.gameObject.transform.position;
                plPortraits[i].GetComponent<SpriteRenderer>().sprite = charPics[playerChar[i]];

                // Boards start rotated 90 degrees about x. The sequences later rotate them toward
                // coreBoardFinalRot.
                statBoxes[i].transform.eulerAngles = new Vector3(90.0f, 0.0f, 0.0f);
                coreScoreBoard[i].transform.eulerAngles = new Vector3(90.0f, 0.0f, 0.0f);

                // A y scale of zero keeps the bars invisible until a sequence grows them.
                coreBar[i].localScale = new Vector3(1f, 0f, 1f);
                fragBar[i].localScale = new Vector3(1f, 0f, 1f);

                numFrags[i].gameObject.SetActive(false);
                numCores[i].gameObject.SetActive(false);
            }
            else {
                // Absent players' frames are disabled, and their x start is left unscaled.
                plFrames[i].SetActive(false);
            }
        }

		coreBoardFirstRot = coreScoreBoard[0].transform;
		// The fader starts fully transparent, and the sequences darken it.
		screenFader.GetComponent<Renderer>().material.color = Color.clear;
	}

	/// <summary>
	/// Orders transforms by name using string.CompareTo, which is culture-sensitive. The signature
	/// fits Comparison&lt;Transform&gt;.
	/// </summary>
	static int SortByName(Transform o1, Transform o2)
	{
		return o1.name.CompareTo(o2.name);
	}
	
	// Update is called once per frame
	void Update () {

        // Tend to update stuff here so I have control over the text and animations all at once
        if (!frameStartSet) {
            // The flag is set before the branches so this block runs exactly once.
            frameStartSet = true;

            if (gameOver) {
                winnerGraphic.GetComponent<TextMeshPro>().text = "GAME OVER";
            }
            else if (levelCleared) {
                winnerGraphic.GetComponent<TextMeshPro>().text = "LEVEL CLEARED";
            }
            else if (!gameOver && !tieGame) {
                // For example, winningPlayer 2 produces "PLAYER THREE WINS".
                winnerGraphic.GetComponent<TextMeshPro>().text = "PLAYER " + winnerNames[winningPlayer] + " WINS";
                if (startFlagEndSeq == true) {
                    // Only the flag sequence moves the winning frame off to the right, so it can
                    // slide in from there.
                    plFrames[winningPlayer].transform.position = winFramePosStart + this.gameObject.transform.position;
                }
            }
            else if (!gameOver &&  tieGame) {
                winnerGraphic.GetComponent<TextMeshPro>().text = "TIE GAME";

            }
        }


        // myDelta changes only while a sequence flag makes TrackTime run, so the speed of these
        // animations depends on it.
        frameBoxUpdateTime += myDelta;
        if (frameBoxUpdateTime >= 0.05f) {

            // Animation stuff for the bouncy square
            for (int i = 0; i < 4; i++) {
                if (playerPlaying[i]) {

                    // Trace of the bounce: a box on frame 10 moving forward goes to 11, is clamped
                    // back to 10 and reverses, so frame 10 shows twice before 9. Frame 0 shows
                    // twice in the same way at the bottom.
                    if (frameBoxAnimForward[i] == true) {
                        currentFrameBoxAnim[i] += 1;
                    }
                    else if (frameBoxAnimForward[i] == false) {
                        
                         currentFrameBoxAnim[i] -= 1;
                    }

                    if (currentFrameBoxAnim[i] >= 11) {
                        currentFrameBoxAnim[i] = 10;
                        frameBoxAnimForward[i] = false;
                    }

                    if (currentFrameBoxAnim[i] <= -1) {
                        currentFrameBoxAnim[i] = 0;
                        frameBoxAnimForward[i] = true;
                    }

                    plFrameBoxes[i].GetComponent<SpriteRenderer>().sprite = boxFrames[currentFrameBoxAnim[i]];
                }

            }
            
            // Handling proper button icons
            if (InputManager.Devices.Count >= 1) {
                // Only device 0 is checked. Its name, or forcePSIcons, selects PlayStation icons,
                // and any other device gets the XB set. With no devices attached, the keyboard
                // icons are used.
                if (InputManager.Devices[0].Name == "PlayStation 4 Controller"
                    || forcePSIcons) {

                    currentIconFrame += 1;
                    // Wraps the shared index back to 0 when it reaches the current array's length.
                    if (currentIconFrame == iconFramesPS.Length) {
                        currentIconFrame = 0;
                    }

                    xIcon.GetComponent<SpriteRenderer>().sprite = iconFramesPS[currentIconFrame];

                }
                else {

                    currentIconFrame += 1;
                    if (currentIconFrame == iconFramesXB.Length) {
                        currentIconFrame = 0;
                    }

                    xIcon.GetComponent<SpriteRenderer>().sprite = iconFramesXB[currentIconFrame];

                }
            }
            else {
                
                currentIconFrame += 1;
                if (currentIconFrame == iconFramesKB.Length) {
                    currentIconFrame = 0;
                }
                
                xIcon.GetComponent<SpriteRenderer>().sprite = iconFramesKB[currentIconFrame];

            }

            // Resetting to zero discards any overshoot, so 0.05 s is the minimum time between
            // steps.
            frameBoxUpdateTime = 0;
        }

        // TrackTime runs before each sequence so the sequence uses this frame's delta.
        if (startFlagEndSeq == true && frameStartSet) {
            TrackTime();
            FlagEndSeq();
        }

        if (startCoreEndSeq == true && frameStartSet) {
            TrackTime();
        }

        if (startTrialsEndSeq == true && frameStartSet) {
            TrackTime();
            SinglePlayerEndSequence();
        }

    }

    private void TrackTime() {
        // Get the change in time for add on movement calculations per frame
        if (lastUpdateTime != 0.0f) {
            // The first call only records the time, so myDelta keeps whatever value it already
            // had.
            myDelta = Time.realtimeSinceStartup - lastUpdateTime;
        }

        lastUpdateTime = Time.realtimeSinceStartup;
    }

    public void SinglePlayerEndSequence() {
        screenFader.SetActive(true);
        // A modifier of 2 makes this fade twice as fast as the one in FlagEndSeq.
        FadeToDark(2.0f);
        timeToChange += myDelta;

        // Sliding Winner Frame
        if (timeToChange < 2.5f) {
            // Two-speed slide: the lerp factor is 12 per second while the graphic's local x is at
            // or left of -winFrameMidXPos, then 0.75. At 60 fps each frame covers about 20% of the
            // remaining distance at first, then about 1.25%.
            if (winnerGraphic.transform.localPosition.x <= -winFrameMidXPos) {
                winnerGraphic.transform.position = Vector3.Lerp(winnerGraphic.transform.position, winNameGraphicPosEnd + this.gameObject.transform.position, 12f * myDelta);
            }
            else if (winnerGraphic.transform.localPosition.x > -winFrameMidXPos) {
                winnerGraphic.transform.position = Vector3.Lerp(winnerGraphic.transform.position, winNameGraphicPosEnd + this.gameObject.transform.position, 0.75f * myDelta);
            }
        }
        else if (timeToChange > 2.5f) {

            // After 2.5 s, a cleared level slides in the continue prompt. Any other result opens
            // the lose menu instead.
            if (levelCleared) {
                pressXButton.transform.position = Vector3.Lerp(
                    pressXButton.transform.position,
                    new Vector3(0, -13.5f * scaleModifier, 0) + this.gameObject.transform.position,
                    5f * myDelta);

                readyToQuit = true;
            }
            else if (!readyToQuit) {
                // readyToQuit is set right after this, so the lose menu is opened only on the
                // first frame past 2.5 s.
                GetComponentInParent<GameManager>().InitiateLoseMenu();
            }
            readyToQuit = true;
        }
    }

    public void FlagEndSeq() {
        screenFader.SetActive(true);
        FadeToDark();
        timeToChange += myDelta;

        // Sliding Winner Frame
        if ((timeToChange < 3.0f && !gameOver) || (timeToChange < 2.5f && gameOver)) {
            if (!gameOver && !tieGame) {
                // Same two-speed slide as the graphic below, but it tests the winning frame's
                // world x: fast (factor 10) at or right of winFrameMidXPos, slow (0.5) once past
                // it.
                if (plFrames[winningPlayer].transform.position.x >= winFrameMidXPos) {
                    plFrames[winningPlayer].transform.position = Vector3.Lerp(plFrames[winningPlayer].transform.position, winFramePosEnd + this.gameObject.transform.position, 10f * myDelta);
                }
                else if (plFrames[winningPlayer].transform.position.x < winFrameMidXPos) {
                    plFrames[winningPlayer].transform.position = Vector3.Lerp(plFrames[winningPlayer].transform.position, winFramePosEnd + this.gameObject.transform.position, 0.5f * myDelta);
                }
            }

            if (winnerGraphic.transform.localPosition.x <= -winFrameMidXPos) {
                winnerGraphic.transform.position = Vector3.Lerp(winnerGraphic.transform.position, winNameGraphicPosEnd + this.gameObject.transform.position, 10f * myDelta);
            }
            else if (winnerGraphic.transform.localPosition.x > -winFrameMidXPos) {
                winnerGraphic.transform.position = Vector3.Lerp(winnerGraphic.transform.position, winNameGraphicPosEnd + this.gameObject.transform.position, 0.5f * myDelta);
            }
        }
        else if (timeToChange > 3.0f || (timeToChange > 2.5f && gameOver)) {
            // Sends the headline graphic out to x 120 relative to this object.
            winnerGraphic.transform.position = Vector3.Lerp(winnerGraphic.transform.position, new Vector3(120.0f, 0.0f, 0.0f) + this.gameObject.transform.position, 10f * myDelta);

            for (int i = 0; i < 4; i++) {
				
                if (playerPlaying[i]) {

                    // Set Output to 3D Text Objects for Shot Stats Box
                    shotsFiredText[i].text = numShotsFired[i].ToString();
                    enemyHitsText[i].text = numShotsHitOthers[i].ToString();
                    selfHitsText[i].text = numShotsHitSelf[i].ToString();

                    // Bring player frames up
					plFrames[i].transform.position = 
					Vector3.Lerp(
					plFrames[i].transform.position, 
					new Vector3(plFrameXPosStart[i], 0.0f, plframeZPosStart) + this.gameObject.transform.position, 
					10f * myDelta);

                    // The stat boxes start turning after 4 s, and the prompt slides in after 4.5
                    // s.
                    if (timeToChange > 4.0f) {
                        statBoxes[i].transform.rotation = Quaternion.Lerp(statBoxes[i].transform.rotation, coreBoardFinalRot.rotation, 5f * myDelta);
                    }
                }
            }

            if (timeToChange > 4.5) {
                pressXButton.transform.position = Vector3.Lerp(
                    pressXButton.transform.position,
                    new Vector3(0, -13.5f * scaleModifier, 0) + this.gameObject.transform.position,
                    5f * myDelta);

                readyToQuit = true;
            }
        }

    }

    public void CoreEndSeq() {
        screenFader.SetActive(true);
        FadeToDark();

        // Get all n shit for the bars. Computer Science!:!!!
        for (int i = 0; i < 4; i++) {
            // Totals are recomputed on every call, so changes to the statistics show up
            // immediately.
            totalScore[i] = numShotsHitOthers[i] + numCoresCollected[i];
        }

        highestScore = Mathf.Max(totalScore);
        // set up the initial bar sizes and positions
        if (highestScore > 15) {
            float barScale = (15.0f / highestScore);

            for (int k = 0; k < 4; k++) {
                masterBar[k].localScale = new Vector3(1, barScale, 1);
                for (int n = 0; n < graphs[k].graphLines.Length; n++) {
                    if (n <= highestScore) {
                        graphs[k].graphLines[n].localPosition = new Vector3(0.0f, n, -0.2f);
                        graphs[k].graphLines[n].localScale = new Vector3(30f, 0.8f, 1f);
                    }
                }
            }
        }
        timeToChange += myDelta;

        // Timeline: boards turn after 0.5 s, the frag bar grows after 1.5 s, its number shows
        // after 2.5 s, the core bar grows after 3 s and its number after 4 s. The headline shows
        // between 6 and 9 s, stats follow after 9 s, stat boxes after 9.5 s and the prompt after
        // 10 s.
        if (timeToChange < 6f) {

            for (int i = 0; i < 4; i++) {
                // slideys slidey scaley.
                if (playerPlaying[i]) {
                    plFrames[i].transform.position = Vector3.Lerp(plFrames[i].transform.position, new Vector3(plFrameXPosStart[i], 0.0f, plframeZPosStart) + this.gameObject.transform.position, 10f * myDelta);

                    // Sliding Core Board
                    if (timeToChange > 0.5f) {
                        coreScoreBoard[i].transform.rotation = Quaternion.Lerp(coreScoreBoard[i].transform.rotation, coreBoardFinalRot.rotation, 5f * myDelta);
                    }

                    // Bringing Up Kills Bar
                    if (timeToChange > 1.5f) {
                        Vector3 setBarScale = new Vector3(1, numShotsHitOthers[i], 1);
                        fragBar[i].localScale = Vector3.Lerp(fragBar[i].localScale, setBarScale, 2f * myDelta);

                        numFrags[i].gameObject.SetActive(true);
                        // The text is blanked every frame from 1.5 s on. After 2.5 s the next
                        // block overwrites it in the same frame, so the number stays visible.
                        numFrags[i].text = "";
                    }

                    // Set number text
                    if (timeToChange > 2.5f) {
                        numFrags[i].text = numShotsHitOthers[i].ToString();
                    }

                    // Set Kill End Bar Position, Bringing Up Cores Bar
                    if (timeToChange > 3f) {
                        // The core bar is lifted by the frag count, the same value the frag bar's
                        // y scale grows to, so the two bars stack.
                        coreBar[i].localPosition = new Vector3(0.0f, numShotsHitOthers[i], 0.0f);
                        Vector3 setBarScale = new Vector3(1, numCoresCollected[i], 1);
                        coreBar[i].localScale = Vector3.Lerp(coreBar[i].localScale, setBarScale, 2f * myDelta);

                        numCores[i].gameObject.SetActive(true);
                        numCores[i].text = "";
                    }

                    // Set number text
                    if (timeToChange > 4f) {
                        numCores[i].gameObject.SetActive(true);
                        numCores[i].text = numCoresCollected[i].ToString();
                    }
                }
            }
        }

        if (timeToChange > 6f && timeToChange < 9f) {
            if (winnerGraphic.transform.localPosition.x <= -winFrameMidXPos) {
                winnerGraphic.transform.position = Vector3.Lerp(winnerGraphic.transform.position, winNameGraphicPosEnd + this.gameObject.transform.position, 10f * myDelta);
            } else if (winnerGraphic.transform.localPosition.x > -winFrameMidXPos) {
                winnerGraphic.transform.position = Vector3.Lerp(winnerGraphic.transform.position, winNameGraphicPosEnd + this.gameObject.transform.position, 0.5f * myDelta);
            }
        } 
        else if (timeToChange > 9f) {
            winnerGraphic.transform.position = Vector3.Lerp(winnerGraphic.transform.position, new Vector3(120.0f, 0.0f, 0.0f) + this.gameObject.transform.position, 10f * myDelta);

            for (int i = 0; i < 4; i++) {
                // Every slot's core board is hidden, not only the slots of players who are
                // playing.
                coreScoreBoard[i].SetActive(false);

                if (playerPlaying[i]) {

                    // Set Output to 3D Text Objects for Shot Stats Box
                    shotsFiredText[i].text = numShotsFired[i].ToString();
                    enemyHitsText[i].text = numShotsHitOthers[i].ToString();
                    selfHitsText[i].text = numShotsHitSelf[i].ToString();
                    
                    // Bring player frames up
					plFrames[i].transform.position = 
					Vector3.Lerp(
					plFrames[i].transform.position, 
					new Vector3(plFrameXPosStart[i], 0.0f, plframeZPosStart) + this.gameObject.transform.position, 
					10f * myDelta);
                    
                    if (timeToChange > 9.5f) {
                        statBoxes[i].transform.rotation = Quaternion.Lerp(statBoxes[i].transform.rotation, coreBoardFinalRot.rotation, 5f * myDelta);
                    }
                }
            }

            if (timeToChange > 10.0f) {
                pressXButton.transform.position = Vector3.Lerp(
                    pressXButton.transform.position,
                    new Vector3(0, -13.5f * scaleModifier, 0) + this.gameObject.transform.position,
                    5f * myDelta);

                readyToQuit = true;
            }

        }

    }

    // Used to start the Core Coroutine from outside this script because something.
	public void StartCoreEnd() {
		// Each call starts a separate run of the coroutine. The run computes totals from the
		// statistics as they are at that moment, so the statistics must be filled first.
		StartCoroutine(CoreEndSequence());
	}
	
	/// <summary>
	/// Every wait and timer here uses unscaled time, so the sequence plays at normal speed even
	/// when Time.timeScale is zero.
	/// </summary>
	IEnumerator CoreEndSequence() {
        // Get all n shit for the bars. Computer Science!:!!!
        for (int i = 0; i < 4; i++) {
            totalScore[i] = numShotsHitOthers[i] + numCoresCollected[i];
        }

        highestScore = Mathf.Max(totalScore);
        // set up the initial bar sizes and positions
        if (highestScore > 15) {
            float barScale = (15.0f / highestScore);

            for (int k = 0; k < 4; k++) {
                masterBar[k].localScale = new Vector3(1, barScale, 1);
                for (int n = 0; n < graphs[k].graphLines.Length; n++) {
                    if (n <= highestScore) {
                        graphs[k].graphLines[n].localPosition = new Vector3(0.0f, n, -0.2f);
                        graphs[k].graphLines[n].localScale = new Vector3(30f, 0.8f, 1f);
                    }
                }
            }
        }
        // Screen Fade
        screenFader.SetActive(true);
        // The fade runs alongside the rest of this coroutine and is not awaited.
        StartCoroutine(FadeToBlack(1.0f));

        // Lerp Cards to bottom of the screen
        float timer = 0.0f;
		float duration = 1.0f;

		// Each frame lerps from the current position with t = timer/duration, which eases the
		// motion. Lerp clamps t, so the last pass, where t reaches 1, lands exactly on the target.
		while (timer < duration) {
			timer += Time.unscaledDeltaTime;
			for (int i = 0; i < 4; i++) {
				if (playerPlaying[i]) {
					plFrames[i].transform.position = Vector3.Lerp(plFrames[i].transform.position, new Vector3(plFrameXPosStart[i], 0.0f, plframeZPosStart) + this.gameObject.transform.position, timer/duration);
				}
			}
			yield return null;
		}

        // Lerp Core Board Up
        timer = 0.0f;
		duration = 0.5f;
		
		while (timer < duration) {
			timer += Time.unscaledDeltaTime;
            for (int i = 0; i < 4; i++) {
                if (playerPlaying[i]) {
                    coreScoreBoard[i].transform.rotation = Quaternion.Lerp(coreScoreBoard[i].transform.rotation, coreBoardFinalRot.rotation, (timer / duration));
                }
            }

            yield return null;
		}

        // Pause for a half second
        yield return new WaitForSecondsRealtime(0.5f);

        // Get ready for noise
        float barPitch = 1.2f;
		barNoise.Play();

        // Lerp Fragments Bar upwards at full height speed - 1.5f
        timer = 0.0f;
        duration = 1.5f;

		while (timer < duration) {
			timer += Time.unscaledDeltaTime;
			barPitch += Time.unscaledDeltaTime/15.0f;
			barNoise.pitch = barPitch;
			for (int i = 0; i < 4; i++) {
				if (playerPlaying[i]) {
					Vector3 setBarScale = new Vector3(1, numShotsHitOthers[i], 1);
					// Lerping from a fixed zero scale makes each bar grow linearly over 1.5 s.
					fragBar[i].localScale = Vector3.Lerp(new Vector3(1, 0, 1), setBarScale, (timer/duration));
				}
			}
			yield return null;
		}
		barNoise.Stop();

        // Set the text for the Number
        for (int i = 0; i < 4; i++) {
            if (playerPlaying[i]) {
                numFrags[i].gameObject.SetActive(true);
                numFrags[i].text = numShotsHitOthers[i].ToString();
            }
        }

        // Pause for a Half Second
        yield return new WaitForSecondsRealtime(0.5f);

        // Get ready for noise 
        barNoise.Play();

        // Lerp Core Bar upwards atop the Fragments Bar at full height speed - 1.5f
        timer = 0.0f;
        duration = 1.5f;

		while (timer < duration) {
			timer += Time.unscaledDeltaTime;
			barPitch += Time.unscaledDeltaTime/15.0f;
			barNoise.pitch = barPitch;
			for (int i = 0; i < 4; i++) {
				if (playerPlaying[i]) {
					coreBar[i].localPosition = new Vector3(0, numShotsHitOthers[i], 0.0f);
					Vector3 setBarScale = new Vector3(1, numCoresCollected[i], 1);
					coreBar[i].localScale = Vector3.Lerp(new Vector3(1, 0, 1), setBarScale, (timer/duration));
				}
			}
			yield return null;
		}
		barNoise.Stop();

        // Set the text label for this bar
        for (int i = 0; i < 4; i++) {
            if (playerPlaying[i]) {
                numCores[i].gameObject.SetActive(true);
                numCores[i].text = numCoresCollected[i].ToString();

            }
        }

		// Pause for a half second
		yield return new WaitForSecondsRealtime(0.5f);
		// Raised 0.5 s after the bar labels appear and 0.5 s before the headline slides in.
		readyForMusic = true;
        yield return new WaitForSecondsRealtime(0.5f);

        // Slide Winner Frame In
        while (winnerGraphic.transform.localPosition.x <= -winFrameMidXPos) {
            winnerGraphic.transform.position = Vector3.Lerp(winnerGraphic.transform.position, winNameGraphicPosEnd + this.gameObject.transform.position, 10f * Time.unscaledDeltaTime);
            yield return null;
		}

        timer = 0.0f;
        duration = 2.5f;
        while (timer < duration) {
            timer += Time.unscaledDeltaTime;
            // Slow drift toward the centre for 2.5 s.
            winnerGraphic.transform.position = Vector3.Lerp(winnerGraphic.transform.position, winNameGraphicPosEnd + this.gameObject.transform.position, 0.5f * Time.unscaledDeltaTime);
            yield return null;
		}


        // Slide Winner Frame back out
        timer = 0.0f;
        duration = 0.5f;
		while (timer < duration) {
			timer += Time.unscaledDeltaTime;
			winnerGraphic.transform.position = Vector3.Lerp(winnerGraphic.transform.position, new Vector3(120.0f, 0.0f, 0.0f) + this.gameObject.transform.position, 10f * Time.unscaledDeltaTime);
			yield return null;
		}

        yield return new WaitForSecondsRealtime(0.5f);

        for (int i = 0; i < 4; i++) {
            // Hides every slot's board before the stat boxes swing in.
            coreScoreBoard[i].SetActive(false);

            if (playerPlaying[i]) {

                // Set Output to 3D Text Objects for Shot Stats Box
                shotsFiredText[i].text = numShotsFired[i].ToString();
                enemyHitsText[i].text = numShotsHitOthers[i].ToString();
                selfHitsText[i].text = numShotsHitSelf[i].ToString();
            }
        }

        timer = 0.0f;
        duration = 0.5f;

        // Lerp player Frames and stat Boxes down
        while (timer < duration) {
			timer += Time.unscaledDeltaTime;
			for (int i = 0; i < 4; i++) {
				if (playerPlaying[i]) {
					plFrames[i].transform.position = Vector3.Lerp(plFrames[i].transform.position, new Vector3(plFrameXPosStart[i], 0.0f, plframeZPosStart) + this.gameObject.transform.position, timer/duration);
					statBoxes[i].transform.rotation = Quaternion.Lerp(statBoxes[i].transform.rotation, coreBoardFinalRot.rotation, (timer/duration));
				}
			}
			yield return null;
		}

        timer = 0.0f;
        duration = 1f;

        // Capturing the start position keeps this slide linear over exactly one second.
        Vector3 buttonStartPos = pressXButton.transform.position;

        // Slide Button down to Screen
        while (timer < duration) {
            timer += Time.unscaledDeltaTime;
            pressXButton.transform.position = Vector3.Lerp(buttonStartPos,
                    new Vector3(0, -13.5f * scaleModifier, 0) + this.gameObject.transform.position,
                    (timer / duration));

            yield return null;
        }

        // Set only after the prompt has arrived, so the screen is not dismissed mid-animation.
        readyToQuit = true;

	}

	void FadeToDark(float modifier = 1) {
		// With the default fadeSpeed of 100 and a 0.016 s frame, t is 1.6. Lerp clamps that to 1,
		// so the fader reaches darkened within one frame.
		screenFader.GetComponent<Renderer>().material.color = Color.Lerp(screenFader.GetComponent<Renderer>().material.color, darkened, fadeSpeed * modifier * myDelta);
	}
	
	IEnumerator FadeToBlack(float duration) {
		float timer = 0.0f;
		while (timer < duration) {
			timer += Time.unscaledDeltaTime;
			// A linear fade from clear to darkened. The assignment after the loop sets the exact
			// final color.
			screenFader.GetComponent<Renderer>().material.color = Color.Lerp(Color.clear, darkened, timer / duration);
			yield return null;
		}
		
		screenFader.GetComponent<Renderer>().material.color = darkened;
	}
    

}
