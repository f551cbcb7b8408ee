/*
 * Runs one fired bullet from launch until it is reset. Update keeps the speed in a band, colours
 * the hit sparks, grows the trail in and then fades it out, and restores collision with the
 * shooter after 0.1 s. OnCollisionEnter2D plays a pitched hit sound, emits sparks, counts bounces
 * and ends the bullet at a death zone or at the bounce limit. DestroyBullet freezes the body,
 * records hit stats in GameManager once, and starts Dissipate. Three seconds later Dissipate
 * restores the defaults and deactivates the object so it can be activated again. bulletAnim is
 * assigned in AdjustColours, and the hit and end code uses it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BulletController : MonoBehaviour
{
    /// <summary>
    /// Normal bullets get a push in Update whenever they fall below minSpeed. Above maxSpeed they
    /// are only slowed, and only on wall, shield or shot contacts.
    /// </summary>
    private float minSpeed = 9;
    private float maxSpeed = 10;

    /// <summary>
    /// Big shots are kept between these two speeds in Update instead.
    /// </summary>
    private float bigBMinSpeed = 5;
    private float bigBMaxSpeed = 7;

    public GameManager gMan;

    public AudioClip bulletHit;

    /// <summary>
    /// Stays false while collision with the shooter is switched off. Update sets it true after 0.1
    /// s, whether or not any wall was hit.
    /// </summary>
    public bool hasHitWall;
    /// <summary>
    /// Compared in DestroyBullet to choose the GameManager stat array to increment. A firingPlayer
    /// of 5 records nothing.
    /// </summary>
    public int firingPlayer;
    public int hitPlayer;

    public bool isBigShot;
    /// <summary>
    /// Set before DestroyBullet when the bullet ends without hitting a player, so that no hit stat
    /// is counted.
    /// </summary>
    public bool notAKill;

    /// <summary>
    /// A bounceLimit of 0 turns bounce counting and bounce decay off.
    /// </summary>
    public int bounceLimit = 0;
    public int bounceNum = 0;

    /// <summary>
    /// Lets only one bounce count per frame. Update clears it at the start of each frame.
    /// </summary>
    bool impactThisFrame = false;

    /// <summary>
    /// Seconds since launch, counted up to 0.1 by Update.
    /// </summary>
    float selfDamageDelay = 0f;

    public Collider2D colliderToIgnore;

    public GameObject shooter;

    public GameObject[] PlayerObjects;
    public GameObject[] BulletSpriteObject; // 0 - red, 1 - purple, 2 - green, 3 - blue

    /// <summary>
    /// Must be 0 to 3, because it indexes BulletSpriteObject and picks the spark gradient.
    /// </summary>
    public int bulletColour = 0; // 0 - red, 1 - purple, 2 - green, 3 - blue

    /// <summary>
    /// Stops DestroyBullet from running twice and switches Update from trail grow-in to fade-out.
    /// Dissipate clears it.
    /// </summary>
    private bool dissipateBullet;

    public Animator bulletAnim;

    float trailAppearDelay = 0f;

    /// <summary>
    /// One gradient per colour. Each is built in Start from charColor.
    /// </summary>
    private Gradient sparkGrad1 = new Gradient();
    private Gradient sparkGrad2 = new Gradient();
    private Gradient sparkGrad3 = new Gradient();
    private Gradient sparkGrad4 = new Gradient();

    Color[] charColor = new Color[] {
        new Color(1f, 128f / 255f, 45f / 255f, 1), // Red
        new Color(1f, 82f / 255f, 250f / 255f, 1), // Purple
        new Color(77f / 255f, 1f, 100f / 255f, 1), // Green
        new Color(60f / 255f, 232f / 255f, 244f / 255f, 1) // Blue
    };

    ParticleSystem hitSparks;

    // Start is called before the first frame update
    void Start()
    {
        // Start runs only once per object, so this lookup and the gradients below carry over when
        // the bullet is reused. Each gradient keeps one colour and fades alpha from 1 at a
        // particle's birth to 0 at its end.
        gMan = GameObject.Find("!GameManager").GetComponent<GameManager>();
        hitSparks = gameObject.GetComponent<ParticleSystem>();

        // Red
        sparkGrad1.SetKeys(new GradientColorKey[] { new GradientColorKey(charColor[0], 0.0f), new GradientColorKey(charColor[0], 1.0f) }, new GradientAlphaKey[] { new GradientAlphaKey(1.0f, 0.0f), new GradientAlphaKey(0.0f, 1.0f) }
        );
        // Purple
        sparkGrad2.SetKeys(new GradientColorKey[] { new GradientColorKey(charColor[1], 0.0f), new GradientColorKey(charColor[1], 1.0f) }, new GradientAlphaKey[] { new GradientAlphaKey(1.0f, 0.0f), new GradientAlphaKey(0.0f, 1.0f) }
        );
        // Green
        sparkGrad3.SetKeys(new GradientColorKey[] { new GradientColorKey(charColor[2], 0.0f), new GradientColorKey(charColor[2], 1.0f) }, new GradientAlphaKey[] { new GradientAlphaKey(1.0f, 0.0f), new GradientAlphaKey(0.0f, 1.0f) }
        );
        // Blue
        sparkGrad4.SetKeys(new GradientColorKey[] { new GradientColorKey(charColor[3], 0.0f), new GradientColorKey(charColor[3], 1.0f) }, new GradientAlphaKey[] { new GradientAlphaKey(1.0f, 0.0f), new GradientAlphaKey(0.0f, 1.0f) }
        );
    }

    /// <summary>
    /// Shows the sprite child for bulletColour and resets its animator, which clears the Dead flag
    /// left from the previous use. bulletColour must be set before this call.
    /// </summary>
    public void AdjustColours()
    {
        BulletSpriteObject[bulletColour].SetActive(true);
        bulletAnim = BulletSpriteObject[bulletColour].GetComponent<Animator>();

        bulletAnim.SetInteger("spriteCol", bulletColour);
        bulletAnim.SetBool("Ready", true);
        bulletAnim.SetTrigger("Reset");
        bulletAnim.SetBool("Dead", false);
    }

    /// <summary>
    /// Turns off collision with the given collider. Update turns it back on after 0.1 s, and from
    /// then on the bullet can hit that object.
    /// </summary>
    public void IgnoreCollider(Collider2D collider)
    {
        colliderToIgnore = collider;
        Physics2D.IgnoreCollision(GetComponent<Collider2D>(), colliderToIgnore);
    }

    // Update is called once per frame
    void Update()
    {
        impactThisFrame = false;

        // changes bullet spark colours
        ParticleSystem.ColorOverLifetimeModule hitSparkSettings = hitSparks.colorOverLifetime;
        // Reassigned every frame so that a bulletColour change takes effect. A value outside 0 to
        // 3 keeps the last gradient.
        if (bulletColour == 0)
        {
            hitSparkSettings.color = new ParticleSystem.MinMaxGradient(sparkGrad1);
        }
        else if (bulletColour == 1)
        {
            hitSparkSettings.color = new ParticleSystem.MinMaxGradient(sparkGrad2);
        }
        else if (bulletColour == 2)
        {
            hitSparkSettings.color = new ParticleSystem.MinMaxGradient(sparkGrad3);
        }
        else if (bulletColour == 3)
        {
            hitSparkSettings.color = new ParticleSystem.MinMaxGradient(sparkGrad4);
        }

        // trail appear delay
        if (!dissipateBullet)
        {
            // Dissipate leaves the trail time at -1, which hides the trail. After more than 0.05 s
            // the time jumps to 5.
            if (BulletSpriteObject[bulletColour].GetComponent<TrailRenderer>().time < 5f)
            {
                trailAppearDelay += Time.deltaTime;

                if(trailAppearDelay > 0.05f)
                {
                    BulletSpriteObject[bulletColour].GetComponent<TrailRenderer>().time = 5f;
                    trailAppearDelay = 0f;
                }
            }
        }

        // self damage delay
        if (!hasHitWall)
        {
            // At 60 fps the 0.1 s threshold takes about six frames.
            selfDamageDelay += Time.deltaTime;

            if(selfDamageDelay >= 0.1f)
            {
                hasHitWall = true;
                selfDamageDelay = 0;
                Physics2D.IgnoreCollision(GetComponent<Collider2D>(), colliderToIgnore, false);
            }
        }

        // keeping speed
        if(GetComponent<Rigidbody2D>().velocity.magnitude < minSpeed && !isBigShot)
        {
            // The force is ten times the velocity, so it pushes along the current heading: a
            // velocity of (3,4), speed 5, gets a force of (30,40). A bullet at rest gets no force.
            GetComponent<Rigidbody2D>().AddForce(new Vector2(GetComponent<Rigidbody2D>().velocity.x * 10, GetComponent<Rigidbody2D>().velocity.y * 10));
        }

        if (GetComponent<Rigidbody2D>().velocity.magnitude < bigBMinSpeed && isBigShot)
        {
            GetComponent<Rigidbody2D>().AddForce(new Vector2(GetComponent<Rigidbody2D>().velocity.x * 200, GetComponent<Rigidbody2D>().velocity.y * 200));
        }

        if (GetComponent<Rigidbody2D>().velocity.magnitude > bigBMaxSpeed && isBigShot)
        {
            // A force opposite to the velocity slows a big shot that is over bigBMaxSpeed.
            GetComponent<Rigidbody2D>().AddForce(new Vector2(GetComponent<Rigidbody2D>().velocity.x * -500, GetComponent<Rigidbody2D>().velocity.y * -500));
        }

        // fade out
        if (dissipateBullet == true)
        {
            // Width and time both drop by 2 per second. From a width of 1 the trail is disabled
            // after about 0.5 s. Dissipate restores width and enabled.
            if(BulletSpriteObject[bulletColour].GetComponent<TrailRenderer>().widthMultiplier >= 0.001f)
            {
                if(isBigShot == true)
                {
                    BulletSpriteObject[bulletColour].GetComponent<TrailRenderer>().widthMultiplier -= Time.deltaTime * 2;
                }
                else
                {
                    BulletSpriteObject[bulletColour].GetComponent<TrailRenderer>().widthMultiplier -= Time.deltaTime * 2;
                }

                BulletSpriteObject[bulletColour].GetComponent<TrailRenderer>().time -= Time.deltaTime * 2;

            } else if (BulletSpriteObject[bulletColour].GetComponent<TrailRenderer>().widthMultiplier < 0.001f)
            {
                BulletSpriteObject[bulletColour].GetComponent<TrailRenderer>().enabled = false;
            }
        }
    }

    /// <summary>
    /// Sets the pitch: 0.5 for big shots, 1.5 for a normal bullet's first contact, 1 for its later
    /// contacts.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D col)
    {
        if (isBigShot == true)
        {
            gameObject.GetComponent<AudioSource>().pitch = 0.5f;
        }
        else
        {
            gameObject.GetComponent<AudioSource>().pitch = 1;

            if (bounceNum == 0)
            {
                gameObject.GetComponent<AudioSource>().pitch = 1.5f;
            }
        }

        gameObject.GetComponent<AudioSource>().PlayOneShot(bulletHit);

        if (col.gameObject.tag == "DeathZone")
        {
            notAKill = true;
            DestroyBullet();
        }

        // Calls the ShieldController found on the shield or one of its parents, and adds 50 extra
        // sparks.
        if (col.collider.gameObject.layer == 11) // Shields
        {
            var parentShield = col.collider.gameObject.GetComponentInParent<ShieldController>();
            parentShield.BulletCollision();

            gameObject.GetComponent<ParticleSystem>().Emit(50);
        }

        bulletAnim.SetTrigger("Hit");

        gameObject.GetComponent<ParticleSystem>().Emit(5);

        // Walls, Shields, Enemy shots
        if ( col.gameObject.layer == 9 || col.gameObject.layer == 10 || col.collider.gameObject.layer == 11 || col.gameObject.layer == 17 || col.gameObject.layer == 20)
        {
            if (!hasHitWall && isBigShot && selfDamageDelay >= 0.1f)
            {
                hasHitWall = true;

                Physics2D.IgnoreCollision(GetComponent<Collider2D>(), colliderToIgnore, false);
            }

            // Stopping gain of velocity
            if (GetComponent<Rigidbody2D>().velocity.magnitude > maxSpeed && !isBigShot)
            {
                // The impulse is -2 times the velocity. With mass 5, as Dissipate sets it, the
                // speed falls to 60%, so 12 becomes 7.2.
                GetComponent<Rigidbody2D>().AddForce(new Vector2(GetComponent<Rigidbody2D>().velocity.x * -2, GetComponent<Rigidbody2D>().velocity.y * -2),ForceMode2D.Impulse);
            }

            if(bounceLimit > 0 && impactThisFrame == false)
            {
                bounceNum++;
                impactThisFrame = true;
            }
        }

        // decay
        if (bounceNum >= bounceLimit && bounceLimit > 0)
        {
            // For example, with bounceLimit 3 the third counted contact ends the bullet.
            notAKill = true;
            DestroyBullet();
        }
    }

    public void DestroyBullet()
    {
        if(dissipateBullet == false)
        {
            // Everything from here runs once per bullet life, because dissipateBullet is set.
            bulletAnim.SetBool("Dead", true);

            GetComponent<ParticleSystem>().Emit(50);

            StartCoroutine(Dissipate());
            dissipateBullet = true;

            // increase numShotsHitOthers
            if (firingPlayer != 5)
            {
                // A different hitPlayer counts as a hit on others, and the same player counts as a
                // self hit. When notAKill is set, neither is counted.
                if (firingPlayer != hitPlayer && notAKill == false)
                {
                    gMan.numShotsHitOthers[firingPlayer]++;
                }
                else if(firingPlayer == hitPlayer && notAKill == false)
                {
                    gMan.numShotsHitSelf[firingPlayer]++;
                }
            }

            // Stopping the body, making it kinematic and disabling the collider keeps the bullet
            // from moving or colliding while it fades.
            GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);

            // Stop bullets simulating physics 
            GetComponent<Rigidbody2D>().isKinematic = true;
            GetComponent<Collider2D>().enabled = false;
        }
    }

    IEnumerator Dissipate()
    {
        yield return new WaitForSeconds(3f);

        // all the bullet resetting stuff 
        GetComponent<Rigidbody2D>().mass = 5;
        // Restores the default mass, radius and scale after the three-second fade.
        GetComponent<CircleCollider2D>().radius = 0.14f;
        transform.localScale = new Vector3(1, 1, 1);
        
        BulletSpriteObject[bulletColour].SetActive(false);

        BulletSpriteObject[bulletColour].GetComponent<TrailRenderer>().enabled = true;
        // A time of -1 hides the trail until Update grows it in on the next use.
        BulletSpriteObject[bulletColour].GetComponent<TrailRenderer>().time = -1;
        BulletSpriteObject[bulletColour].GetComponent<TrailRenderer>().widthMultiplier = 1;
        
        bounceNum = 0;

        impactThisFrame = false;

        // Takes the bounce limit from GameManager's current setting, so a changed setting applies
        // from the bullet's next use.
        bounceLimit = gMan.bulletBounceLimit;

        selfDamageDelay = 0;

        hasHitWall = false;

        notAKill = false;

        isBigShot = false;

        dissipateBullet = false;

        GetComponent<Rigidbody2D>().isKinematic = false;
        GetComponent<Collider2D>().enabled = true;

        // Deactivation comes last, after physics is switched back on, so the object is ready when
        // it is next activated.
        gameObject.SetActive(false);
    }
}
