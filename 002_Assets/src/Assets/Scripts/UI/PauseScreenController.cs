/*
 * Runs the pause and game-over overlay: GameManager calls ActivatePauseScreen, which sets the
 * title, shows the resume or retry entry, highlights a starting entry and slides the window in.
 * While enabled, Update reads the pausing player's controller, or the keyboard if that player has
 * no device, and moves a highlight and a gliding selector through menuItems. Confirming slides the
 * window out, then resumes, restarts or exits through GameManager according to currentSelection.
 * Animations use unscaled time, so Time.timeScale does not affect them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using InControl;
using TMPro;

public class PauseScreenController : MonoBehaviour
{
    private GameManager gMan;

    private int pausingPlayer;
    private bool gameOver;

    [SerializeField] private RectTransform pauseWindow;
    [SerializeField] private MenuItem pauseTitle;
    [SerializeField] private Transform bulletSelector;

    [SerializeField] private List<MenuItem> menuItems = new List<MenuItem>();

    private Color blackout = new Color(0f, 0f, 0f, 0.5f);

    private Vector3 pWindowOn = new Vector3(0, 8, 0);
    private Vector3 pWindowOff = new Vector3(0, -400, 0);

    private Image blackBackdrop;

    private float animateTimer;

    private float stickCentered;
    private int currentSelection;

    private void Awake()
    {
        // An object named "!GameManager" with a GameManager must exist, or this line throws;
        // registering lets the manager call ActivatePauseScreen later.
        gMan = GameObject.Find("!GameManager").GetComponent<GameManager>();
        gMan.SetPauseScreen(this);

        blackBackdrop = GetComponent<Image>();
        blackBackdrop.color = Color.clear;

        pauseWindow.anchoredPosition = pWindowOff;

        AudioListener.pause = false; //gets paused in this script when it does pauses
    }

    private void Update()
    {
        // Devices are indexed by player number, so player 1 needs at least two connected devices.
        if (InputManager.Devices.Count >= pausingPlayer + 1)
            CheckControllerInputs();
        else
            CheckKeyboardInputs();


        bulletSelector.position = Vector3.Lerp(bulletSelector.position, 
                                               menuItems[currentSelection].selectPoint.position,
                                               Time.unscaledDeltaTime * 10);
    }

    private void CheckControllerInputs()
    {
        //returning it to 0 center
        stickCentered += 1;
        if (InputManager.Devices[pausingPlayer].Direction.X == 0 && InputManager.Devices[pausingPlayer].Direction.Y == 0)
            stickCentered = 20;

        if (InputManager.Devices[pausingPlayer].Direction.Y < -0.9 && stickCentered >= 20)
        {
            ChangeSelection(1);
            stickCentered = 0;
        }
        if (InputManager.Devices[pausingPlayer].Direction.Y > 0.9 && stickCentered >= 20)
        {
            ChangeSelection(-1);
            stickCentered = 0;
        }

        if (InputManager.Devices[pausingPlayer].Action1.WasPressed)
            MakeSelection();

        // Acts as choosing entry 0, which resumes; ignored on game over, where entry 0 is hidden.
        if (InputManager.Devices[pausingPlayer].CommandWasPressed && !gameOver)
        {
            menuItems[currentSelection].Selected(false);
            currentSelection = 0;
            MakeSelection();
        }

    }

    private void CheckKeyboardInputs()
    {
        if (Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.UpArrow)) { ChangeSelection(-1); }

        if (Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.DownArrow)) { ChangeSelection(1); }

        if (Input.GetKeyDown(KeyCode.Return))
            MakeSelection();

        if (Input.GetKeyDown(KeyCode.Escape) && !gameOver)
        {
            menuItems[currentSelection].Selected(false);
            currentSelection = 0;
            MakeSelection();
        }
    }

    private void ChangeSelection(int dir)
    {
        menuItems[currentSelection].Selected(false);

        bool validItem = false;

        // Wraps at both ends and skips inactive items, so at least one item must be active or the
        // loop never ends; e.g. with 0 and 2 hidden, moving down from 1 lands on 3.
        while (!validItem)
        {
            currentSelection += dir;
            if (currentSelection < 0)
                currentSelection = menuItems.Count - 1;
            if (currentSelection >= menuItems.Count)
                currentSelection = 0;

            if (menuItems[currentSelection].gameObject.activeInHierarchy)
                validItem = true;
        }

        menuItems[currentSelection].Selected(true);
    }

    private void MakeSelection()
    {
        // Entry 2 does nothing; UnpauseSequence picks the action for 0, 1 or 3 from
        // currentSelection.
        switch (currentSelection)
        {
            case 0:
                StartCoroutine(UnpauseSequence());
                break;
            case 1:
                StartCoroutine(UnpauseSequence());
                break;
            case 2:
                break;
            case 3:
                StartCoroutine(UnpauseSequence());
                break;
        }
    }

    public void ActivatePauseScreen(int playerNum, bool gameOverScreen = false, bool unplugged = false)
    {
        Cursor.lockState = CursorLockMode.None;

        pausingPlayer = playerNum;
        gameOver = gameOverScreen;

        if (gameOver)
        {
            pauseTitle.text.text = "TRY AGAIN?";
            currentSelection = 1;
        }
        else if (unplugged)
        {
            pauseTitle.text.text = "CONTROLLER DISCONNECTED";
            currentSelection = 0;
        }
        else
        {
            pauseTitle.text.text = "PLAYER " + (playerNum + 1) + " PAUSED";
            currentSelection = 0;
        }

        // Entry 0 shows only when paused, entry 1 only on game over, entry 2 never; entry 3 keeps
        // its state.
        menuItems[ 0].gameObject.SetActive(!gameOver);
        menuItems[ 1].gameObject.SetActive( gameOver);
        menuItems[ 2].gameObject.SetActive(false);

        menuItems[currentSelection].Selected(true);

        StartCoroutine(PauseSequence());
    }

    private IEnumerator PauseSequence()
    {
        animateTimer = 0;
        // The timer rises 5 per unscaled second, so the slide takes about 0.22 s; Lerp clamps at
        // 1, so the overshoot only holds the final pose.
        while (animateTimer < 1.1f)
        {
            animateTimer += Time.unscaledDeltaTime * 5;
            pauseWindow.anchoredPosition = Vector3.Lerp(pWindowOff, pWindowOn, animateTimer);
            blackBackdrop.color = Color.Lerp(Color.clear, blackout, animateTimer);

            yield return null;
        }

        // Input and paused audio both begin only after the window is fully in.
        AudioListener.pause = true;
        this.enabled = true; //enables update
    }

    private IEnumerator UnpauseSequence()
    {
        Cursor.lockState = CursorLockMode.Locked; 

        if (currentSelection == 1 || currentSelection == 3)
        {
            gMan.GetComponent<AudioSource>().clip = gMan.confirm;
            gMan.GetComponent<AudioSource>().Play();
        }

        // Update stops so no further input can start another sequence; the coroutine keeps running
        // while the window slides out for about 0.3 s.
        this.enabled = false;

        animateTimer = 0;
        while (animateTimer < 1.5f)
        {
            animateTimer += Time.unscaledDeltaTime * 5;
            pauseWindow.anchoredPosition = Vector3.Lerp(pWindowOn, pWindowOff, animateTimer);
            blackBackdrop.color = Color.Lerp(blackout, Color.clear, animateTimer);

            yield return null;
        }

        // Only resume unpauses audio here; Awake clears the pause when a pause screen next loads.
        if (currentSelection == 0)
        {
            gMan.UnpauseGame();
            AudioListener.pause = false; //Manually unpauses - gets paused in the game manager
        }

        if (currentSelection == 1)
            gMan.RestartTheLevel();

        if (currentSelection == 3)
            gMan.ExitToMenu();
    }
}

[System.Serializable]
public class CharacterSpriteArray
{
    public Sprite[] character = new Sprite[360];
}
