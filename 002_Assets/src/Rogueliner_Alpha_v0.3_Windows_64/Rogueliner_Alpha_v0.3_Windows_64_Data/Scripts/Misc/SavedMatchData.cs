using UnityEngine;

/// <summary>
/// Holds the menu's match settings and survives scene loads so the next scene can read them.
/// playerHasJoined and playerCharacter are parallel arrays indexed by player slot 0 to 3.
/// </summary>
public class SavedMatchData : MonoBehaviour
{
    // First load marker
    public bool firstLoad = true;

    // Select user inputs.

    // Array showing which player has joined.
    public bool[] playerHasJoined = new bool[4];
    public int[] playerCharacter = new int[4];
    public int gameMode = 1;   // Select = 1, Rogue = 2.
    public int matchSelectedLevel = 1;
    public int lives = 5;
    public int scoreLimit = 25;
    public bool timeLimitEnabled = true;
    public int matchTimeLimit = 10; // Display as "10 min" for now.
    public int bulletBounceLimit = 3;
    public bool friendlyFire = true;
    public bool powerupsEnabled = true;
    public bool bigShotSpawnOn = true;
    public bool burstShotSpawnOn = true;
    public bool repulsorSpawnOn = true;
    public bool beamCannonSpawnOn = true;
    public int musicVolume = 10;
    public int sfxVolume = 10;

    [Header("MODS")]
    public bool afterYou = false;
    public bool extraPowerups = false;
    public bool weakShields = false;
    public bool deadlyShields = false;
    public bool overheat = false;
    public bool permanentBigShot = false;
    public bool permanentBurstShot = false;
    public bool permanentRepulsor = false;

    public bool forcePSIcons = false;


    // Use this for initialization
    void Awake ()
    {
        // Keep this game object past level reloads so the match settings can be read on a different scene.
        DontDestroyOnLoad(this.gameObject.transform);
	}
}
