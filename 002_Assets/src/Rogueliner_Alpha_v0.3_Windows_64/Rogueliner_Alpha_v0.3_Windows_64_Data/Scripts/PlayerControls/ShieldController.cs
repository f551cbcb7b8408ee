using UnityEngine;

/// <summary>
/// Handles everything that touches this player's shield. ShieldTriggerDetector forwards trigger
/// contacts to TriggerEntered. Shield health changes go through PlayerController.shieldHealth.
/// </summary>
public class ShieldController : MonoBehaviour
{
    //******** Components ********

    public GameObject player;
    public GameObject Manager;

    public Collider2D shieldFront;
    public Collider2D shieldBack;
    public Collider2D shieldTrigger;

    // Audio source that plays the shield damage sounds.
    public AudioSource shieldDamageSound;


    //******** Private Variables ********

    private GameObject[] otherPlayers = new GameObject[4];

    // Animator component on the Shield
    private Animator shieldAnim;


    //******** Public Variables ********

    // Sound effects that play when the shield gets hit.
    public AudioClip[] damageSoundEffects = new AudioClip[0];


    /// <summary>
    /// Counts up from the last damaging hit. Damage is only queued while it exceeds invulPeriod, so
    /// hits within 0.25 s of each other cost one point at most.
    /// </summary>
    private float damageDelay;
    // I-Frame period
    private float invulPeriod = 0.25f;

    // Time that has passed since the last shield hit.
    private float pushDelay;
    // The maximum time between the player hitting the shield and pushing away the player.
    private float pushDelayLimit = 0.1f;
    // Velocity applied to opponents when it detects a hit (the magic number).
    private float pushForce = 300f;

    // Have to pass info to the next. frame
    bool takeDamageNextFrame = false;
    

    // Use this for initialization
    void Start ()
    {
        // Find the manager object.
        Manager = GameObject.Find("!GameManager");

        // Find animators.
        shieldAnim = gameObject.GetComponent<Animator>();
    }
	
	// Update is called once per frame
	void Update ()
    {
        // Damage queued by ShieldCollision or BulletCollision lands here, one frame later. The
        // flag is a bool, so several hits queued in the same frame still cost a single point.
        if (takeDamageNextFrame == true)
        {
            player.GetComponent<PlayerController>().shieldHealth -= 1;
            takeDamageNextFrame = false;
        }

        // Track the time since the last shield hit.
        damageDelay += Time.deltaTime;
        pushDelay += Time.deltaTime;

        // Setup collision exceptions for native player
        Collider2D[] mainPlayerColls = player.GetComponents<Collider2D>();
        // Re-applied every frame, so colliders added to the player later are also covered. The
        // own-player pass needs a PolygonCollider2D on shieldFront.
        foreach (Collider2D collider in mainPlayerColls)
        {
            // Allow the shield to push the player around
            Physics2D.IgnoreCollision(shieldFront.GetComponent<PolygonCollider2D>(), collider);
        }

        // Setup collision exceptions for other players
        int playerAmount = Manager.GetComponent<GameManager>().Player.Length;
        // otherPlayers has 4 slots, so GameManager.Player must not hold more than 4 entries. The
        // own player is in this list too.
        for (int i = 0; i < playerAmount; i++)
        {
            // If the player is active...
            if (Manager.GetComponent<GameManager>().playerPlaying[i])
            {
                // Assign the other player value.
                otherPlayers[i] = Manager.GetComponent<GameManager>().Player[i];

                // If the current player is active, then execute the rest of the code
                if (otherPlayers[i].activeInHierarchy)
                {
                    // Ignore collisions between otherplayer and shield.
                    Collider2D[] otherPlayersColls = otherPlayers[i].GetComponents<Collider2D>();
                    foreach (Collider2D collider in otherPlayersColls)
                    {
                        // Allow the shield to push the player around
                        Physics2D.IgnoreCollision(shieldFront.GetComponent<Collider2D>(), collider);
                    }
                }
            }
        }

        Collider2D[] playerCollider = player.GetComponents<Collider2D>();
        foreach (Collider2D collider in playerCollider)
        {
            // Ignore collisions betwwen player and shield trigger.
            Physics2D.IgnoreCollision(shieldTrigger.GetComponent<Collider2D>(), collider);
        }
    }

    /// <summary>
    /// The layer checks are separate ifs. Layer 17 sets health straight to 0, skipping both the
    /// invulnerability timer and the one-frame delay.
    /// </summary>
    public void TriggerEntered (Collider2D col)
    {
        // If the player 1 shields have hit player 1 bullets...
        // Designed to prevent players breaking their own shields by firing too much
        if (col.gameObject.layer == 17)
        {
            // Do extra-hard damage
            player.GetComponent<PlayerController>().shieldHealth = 0;

            // Trigger visual damage on shields
            shieldAnim.SetTrigger("Shield Damaged");

            // Adjust the pitch and play sound on shields
            shieldDamageSound.volume = .40f;
            shieldDamageSound.pitch = 0.5f;
            shieldDamageSound.Play();

            // Trigger particle effect
            gameObject.GetComponent<ParticleSystem>().Emit(100);
        }

        // A push happens at most once every 0.1 s. The impulse is pushForce / 5 = 60 times
        // shotDir. shotDir is not normalized, so its strength grows with the distance from the
        // player to bulletOrigin.
        if (col.gameObject.layer == 8 && pushDelay > pushDelayLimit)
        {
            // Reset the time since shield's last hit.
            pushDelay = 0;

            // Trigger visual damage on shields
            shieldAnim.SetTrigger("Shield Damaged");

            // Adjust the pitch and play sound on shields
            shieldDamageSound.volume = .40f;
            shieldDamageSound.pitch = 0.8f;
            shieldDamageSound.Play();

            // Trigger particle effect
            gameObject.GetComponent<ParticleSystem>().Emit(20);

            // Stun the player hit.
            col.gameObject.GetComponent<PlayerController>().stunDelay = 0.1f;

            // Stop the player hit from moving.
            col.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);

            // Calculate the direction value to apply to opposing player.
            Vector3 shotDir = (player.GetComponent<PlayerController>().bulletOrigin.position - player.transform.position);

            // Apply an instant velocity to the player hit.
            col.gameObject.GetComponent<Rigidbody2D>().AddForce(shotDir * (pushForce / 5), ForceMode2D.Impulse);

            // Apply an instant velocity back to the player with the shield.
            player.GetComponent<Rigidbody2D>().AddForce(-shotDir * (pushForce / 5), ForceMode2D.Impulse);

            // Both players are stunned for 0.1 s, so neither input cancels the push at once.
            player.GetComponent<PlayerController>().stunDelay = 0.1f;
        }

        // Run collision function if the shield hits a bullet or a bomb.
        if (col.gameObject.layer == 11 || col.gameObject.layer == 22)
        {
            // Do bullet-ish damage.
            ShieldCollision();

            // Also apply an effect on the other player shield for symmetry.
            if (col.gameObject.layer == 11)
            {
                // Layer 11 must have a ShieldController in its parents, since the other shield
                // gets the same ShieldCollision call without a null check.
                col.gameObject.GetComponentInParent<ShieldController>().ShieldCollision();
            }
        }
    }

    // Collision detection for when a shield collides with another player body.
    public void ShieldCollision()
    {
        // Adjust the pitch and play sound on shields
        shieldDamageSound.volume = .40f;
        // The sound, stun and knockback below run on every call. Only health damage and the 50
        // particles wait for the invulnerability window.
        shieldDamageSound.pitch = 1.5f;

        // Check iFrame timer
        if (damageDelay > invulPeriod)
        {
            // Reduce shield health next frame
            takeDamageNextFrame = true;
            
            // Reset iFrame timer
            damageDelay = 0;

            gameObject.GetComponent<ParticleSystem>().Emit(50);
        }

        // Trigger visual damage on this players shield
        shieldAnim.SetTrigger("Shield Damaged");
        // Knockback is pushForce / 3 = 100 times the vector from bulletOrigin back to the player,
        // and stun is 0.5 s.
        shieldDamageSound.Play();

        // Trigger the stun duration.
        player.GetComponent<PlayerController>().stunDelay = 0.5f;

        // Stop the player from moving.
        player.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);

        // Calculate the direction value to apply to opposing player.
        Vector3 shotDir = (player.transform.position - player.GetComponent<PlayerController>().bulletOrigin.position);

        // Apply an instant velocity to the player with the shield.
        player.GetComponent<Rigidbody2D>().AddForce(shotDir * (pushForce / 3), ForceMode2D.Impulse);
    }

    // Collision detection for when a shield collides with a bullet.
    public void BulletCollision()
    {
        // Start the animation.
        shieldAnim.SetTrigger("Shield Damaged");

        // Adjust the pitch and play sound on shields
        shieldDamageSound.volume = .30f;
        // Inside the invulnerability window the hit plays quieter and lower (0.3 volume, 0.9
        // pitch). A damaging hit plays at 0.4 volume and 1.0 pitch.
        shieldDamageSound.pitch = 0.9f;

        // Check iFrame timer
        if (damageDelay > invulPeriod)
        {
            // Reduce shield health next frame
            takeDamageNextFrame = true;

            // Reset iFrame timer
            damageDelay = 0;

            // Reset the next hit sound to their original values.
            shieldDamageSound.volume = .40f;
            shieldDamageSound.pitch = 1.0f;
        }

        // Play the bullet collision sound.
        shieldDamageSound.Play();
    }
}
