/*
 * Handles a pickup that is either a powerup or a core, which a player claims by entering its
 * trigger. A powerup gives the player a weapon or repulsor state through PlayerController, unless
 * a burst or beam is still running. A core adds a point to the score of any player except its
 * owner. Both kinds can be claimed once, play their sounds, disable their collider and destroy
 * themselves 3 seconds later. While active, a core tints its child light by owner colour and stops
 * being collectable when the GameManager's time runs out (except in demo mode).
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class PowerupAndPickupController : MonoBehaviour {

    public bool isPowerup;
    public bool isCore;

    /// <summary>
    /// Blocks a second claim in case another trigger event arrives before the collider is disabled.
    /// </summary>
    private bool isClaimed;

    public int coreOwner;
    /// <summary>
    /// Index into charColor (0 to 3), kept separate from coreOwner, which is compared with player
    /// numbers when scoring.
    /// </summary>
    public int coreOwnerColor;
    public int powerupType;

    public GameManager gameManager;

    /// <summary>
    /// Entries stay null when no object carries the matching player tag.
    /// </summary>
    private PlayerController[] player = new PlayerController[4];

    public GameObject parentPlatform;
    public GameObject childLight;

    /// <summary>
    /// Same player colours as the respawn glow, but with alpha 200/255.
    /// </summary>
    private Color[] charColor = new Color[] {
        new Color(255f / 255f, 128f / 255f, 45f / 255f, 200f/255f),
        new Color(255f / 255f, 82f / 255f, 250f / 255f, 200f/255f),
        new Color(77f / 255f, 255f / 255f, 100f / 255f, 200f/255f),
        new Color(60f / 255f, 232f / 255f, 244f / 255f, 200f/255f)

    };

    private AudioSource[] attachedSources;

    public bool demoMode;

    // Use this for initialization
    void Start () {
        GameObject[] playerObjects = new GameObject[4];

        playerObjects[0] = GameObject.FindGameObjectWithTag("Player1");
        playerObjects[1] = GameObject.FindGameObjectWithTag("Player2");
        playerObjects[2] = GameObject.FindGameObjectWithTag("Player3");
        playerObjects[3] = GameObject.FindGameObjectWithTag("Player4");

        for (int i = 0; i < 4; i++)
        {
            if(playerObjects[i] != null)
            {
                player[i] = playerObjects[i].GetComponent<PlayerController>();
            }
        }

        gameManager = GameObject.Find("!GameManager").GetComponent<GameManager>(); // Grab the game manager
        attachedSources = gameObject.GetComponents<AudioSource>();
    }
	
	// Update is called once per frame
	void Update ()
    {

        if (isCore)
        {
            // The light is found and tinted on the first Update, so coreOwnerColor must be set
            // before that frame.
            if(childLight == null)
            {
                childLight = gameObject.transform.Find("coreLight").gameObject;
                childLight.GetComponent<Renderer>().material.color = charColor[coreOwnerColor];
            }

            gameObject.GetComponent<Animator>().SetBool("isBase", true);
            childLight.GetComponent<Animator>().SetBool("isLight", true);

            // Once currentTime reaches 0, the core can no longer be collected.
            if (!demoMode && gameManager.currentTime <= 0)
            {
                gameObject.GetComponent<Collider2D>().enabled = false;
            }
        }

	}

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.layer == 8 && isPowerup && !isClaimed) // If colliding with a player and is a powerup
        {
            // Stays 0 unless the tag matches Player2 to Player4.
            int playerInt = 0;

            if (col.gameObject.tag == "Player1") { playerInt = 0; }
            if (col.gameObject.tag == "Player2") { playerInt = 1; }
            if (col.gameObject.tag == "Player3") { playerInt = 2; }
            if (col.gameObject.tag == "Player4") { playerInt = 3; }

            // While the player's burst or beam is still active, the powerup is not claimed and
            // stays in place for a later entry.
            if(player[playerInt].burstShotCountdown == 0 && player[playerInt].beamCannonTimer == 0f)
            {
                isClaimed = true;

                // Types 0, 1 and 3 each set one of the three shot flags and clear the other two.
                // Example: type 1 on a player holding a big shot replaces it with burst.
                if (powerupType == 0) { player[playerInt].bigShotReady = true; player[playerInt].burstShotReady = false; player[playerInt].beamCannonReady = false; }
                if (powerupType == 1) { player[playerInt].bigShotReady = false; player[playerInt].burstShotReady = true; player[playerInt].beamCannonReady = false; }
                // Type 2 sets repulsorTimeout to 20 and leaves the shot flags as they were.
                if (powerupType == 2) { player[playerInt].repulsorTimeout = 20; }
                if (powerupType == 3) { player[playerInt].beamCannonReady = true; player[playerInt].bigShotReady = false;  player[playerInt].burstShotReady = false; }

                StartCoroutine(Dissipate());
                foreach(AudioSource s in attachedSources) { s.Play(); }
                gameObject.GetComponent<Collider2D>().enabled = false;
                // Frees the spawning platform so it can produce a new powerup.
                parentPlatform.GetComponent<PowerupSpawnpointController>().platformActive = false; // Tells parent platform that the powerup it spawned is gone
                parentPlatform.GetComponent<PowerupSpawnpointController>().spawnPowerupTrigger = false; // Allows for new particle effect
            }
        }

        if (col.gameObject.layer == 8 && isCore && !isClaimed) // If colliding with a player and is a core
        {
            // The core is consumed even when its owner touches it; the owner only misses out on
            // the point.
            isClaimed = true;

            // INCREMENT CORE COUNT
            // IF CORE BELONGS TO THIS PLAYER, DO NOTHING
            if(col.gameObject.tag == "Player1" && coreOwner != 0) { gameManager.playerScore[0] = gameManager.playerScore[0] + 1; }
            if (col.gameObject.tag == "Player2" && coreOwner != 1) { gameManager.playerScore[1] = gameManager.playerScore[1] + 1; }
            if (col.gameObject.tag == "Player3" && coreOwner != 2) { gameManager.playerScore[2] = gameManager.playerScore[2] + 1; }
            if (col.gameObject.tag == "Player4" && coreOwner != 3) { gameManager.playerScore[3] = gameManager.playerScore[3] + 1; }

            StartCoroutine(Dissipate());
            foreach (AudioSource s in attachedSources){ s.Play(); }
            gameObject.GetComponent<Collider2D>().enabled = false;
            gameObject.GetComponent<Animator>().SetBool("startFade", true);
            childLight.GetComponent<Animator>().SetBool("startFade", true);
            childLight.SetActive(false);
        }
    }

    /// <summary>
    /// The delay lets the sounds on this object finish playing before the object is destroyed.
    /// </summary>
    private IEnumerator Dissipate()
    {
        yield return new WaitForSeconds(3);
        Destroy(gameObject);
    }
}
