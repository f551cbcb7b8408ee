using UnityEngine;

/// <summary>
/// Spawns one powerup per activation, on the first frame that platformActive is true. The type is
/// rerolled until GameManager allows it. Random.Range(0, numOfPowerups) with an int max excludes
/// the max, so numOfPowerups = 4 gives types 0 to 3. At least one of the four spawn flags must be
/// on, because the reroll loop only exits on an allowed type. spawnPowerupTrigger is never cleared
/// in this class.
/// </summary>
public class PowerupSpawnpointController : MonoBehaviour
{
    //******** Components ********
    
    public GameManager gMan;


    //******** Public Variables ********
    
    // Bool that is altered by any platforms that are too close.
    public bool blocked;

    // Counter that is used to determine whether the spawnpoint is blocked.
    private float checkDelay;

    // Bool that states whether the platform is activated by the player.
    public bool platformActive;

    // Bool that is used to disable powerup spawning once a powerup has spawned.
    public bool spawnPowerupTrigger;


    //******** Private Variables ********

    // Animator component on the main powerup spawner.
    private Animator platformAnimation;

    // Animation component on the powerup type popup text object.
    private Animator popupTextAnimation;


    //******** Cache Variables ********

    // GameObject that represents the powerup model that will spawn on top of the spawn point.
    public GameObject powerup;

    // Location of where the powerup should spawn inside the parent platform.
    public GameObject spawnLocation;

    // GameObject that represents the popup text that appears when a powerup area is activated.
    public GameObject popupText;

    // Integer that represents the type of powerup that will spawn.
    public int powerupType;

    // Bool that triggers the text animation once for each time the area is activated.
    private bool popupTextReady;

    // Value of the number of available powerups
    private int numOfPowerups = 4;
	
	// Use this for initialization
	void Start ()
    {
        // Set the previously declared variables.
        platformAnimation = gameObject.GetComponent<Animator>();
        // popupText must be assigned, or Start throws before either animator is cached and every
        // Update then fails on a null animator.
        popupTextAnimation = popupText.GetComponent<Animator>();
	}

    // While the rigidbody/collider is overlapping this object's trigger collider.
    private void OnTriggerStay2D(Collider2D col)
    {
        // Check if the object colliding is a player or wall.
        if (col.gameObject.layer == 8 || col.gameObject.layer == 14)
        {
            // Change spawnpoint "blocked" status to true and reset the "check" counter back to zero.
            blocked = true;
            // OnTriggerStay2D keeps zeroing the counter while a player or wall overlaps. blocked
            // therefore stays true until just over one second passes with no overlap. For example,
            // the last contact at t = 3.0 s releases it after t = 4.0 s.
            checkDelay = 0;
        }
    }

    // Update is called once per frame
    void Update ()
    {
        // Count up.
        checkDelay += Time.deltaTime;

        // Once the "check" counter has exceeded its limit.
        if (checkDelay > 1)
        {
            // Reset the "blocked" status back to "off".
            blocked = false;
        }

        // If the spawnpoint is activated and has not spawned a powerup yet.
        if (!spawnPowerupTrigger && platformActive)
        {
                // Check that the selected powerup is allowed to spawn.
                CheckPowerupValid();

                // Set trigger to true so we can only spawn one powerup per availability.
                spawnPowerupTrigger = true;

                // Create a new powerup in the same spot as the spawn platform.
                GameObject newPowerup = Instantiate(powerup, gameObject.transform.position, gameObject.transform.rotation);

                // Link the powerup to this spawn platform
                newPowerup.GetComponent<PowerupAndPickupController>().parentPlatform = gameObject;
                // powerupType, copied next, already holds the value rerolled by CheckPowerupValid
                // above. Keep that call before this block so the spawned item and the animator
                // agree. The prefab must carry PowerupAndPickupController, since GetComponent is
                // used without a null check.
                newPowerup.GetComponent<PowerupAndPickupController>().isPowerup = true;

                // Set the powerup type to match the spawnpoint's index, for animation control.
                newPowerup.GetComponent<PowerupAndPickupController>().powerupType = powerupType;

                // Set bool to show that the type can now be shown in the animation.
                popupTextReady = true;
        }
        
        // Set spawnpoint animation states.
        platformAnimation.SetBool("PlatformActive", platformActive);
        // Sent every frame, so before the first spawn the animator sees the inspector value of
        // powerupType.
        platformAnimation.SetInteger("PowerupType", powerupType);
        

        // If the popup text is not triggered, then do not animate the text.
        if (popupTextReady && !platformActive)
        {
            // Declare that text has already been popped up.
            popupTextReady = false;
            // Fires once per spawn, on the first frame platformActive is false again. A type
            // outside 0 to 3 clears popupTextReady but sets no trigger.
            if (powerupType == 0)
            {
                popupTextAnimation.SetTrigger("BigShotTriggered");
            }
            else if (powerupType == 1)
            {
                popupTextAnimation.SetTrigger("BurstShotTriggered");
            }
            else if (powerupType == 2)
            {
                popupTextAnimation.SetTrigger("RepulsorTriggered");
            }
            else if (powerupType == 3)
            {
                popupTextAnimation.SetTrigger("BeamCannonTriggered");
            }
        }
    }

    // Function to check that the chosen powerup is allowed to spawn in this level.
    private void CheckPowerupValid()
    {
        // Assign a random powerup value.
        powerupType = Random.Range(0, numOfPowerups);

        // Assume that it's not valid.
        bool validPowerup = false;

        // While valid is not true.
        while(validPowerup == false)
        {
            // Based on the powerup type...
            if (powerupType == 0)
            {
                // Check if that powerup is allowed on in the level.
                if (gMan.bigShotSpawnOn == true)
                {
                    // You're good!
                    validPowerup = true;
                }
                else
                {
                    // Rerun the random number, so that this loop tries again.
                    powerupType = Random.Range(0, numOfPowerups);
                }
            }
            else if (powerupType == 1)
            {
                // Check if that powerup is allowed on in the level.
                if (gMan.burstShotSpawnOn == true)
                {
                    // You're good!
                    validPowerup = true;
                }
                else
                {
                    // Rerun the random number, so that this loop tries again.
                    powerupType = Random.Range(0, numOfPowerups);
                }
            }
            else if (powerupType == 2)
            {
                // Check if that powerup is allowed on in the level.
                if (gMan.repulsorSpawnOn == true)
                {
                    // You're good!
                    validPowerup = true;
                }
                else
                {
                    // Rerun the random number, so that this loop tries again.
                    powerupType = Random.Range(0, numOfPowerups);
                }
            }
            else if (powerupType == 3)
            {
                // Check if that powerup is allowed on in the level.
                if (gMan.beamCannonSpawnOn == true)
                {
                    // You're good!
                    validPowerup = true;
                }
                else
                {
                    // Rerun the random number, so that this loop tries again.
                    powerupType = Random.Range(0, numOfPowerups);
                }
            }
        }
    }
}
