/*
 * Runs an explosion object until it destroys itself. Without gibs it is removed after 5 s. With
 * gibs it hides seven body parts, throws them out at 0.3 s with fixed pushes and random spin,
 * shrinks them from 10 s on, and destroys the object once their scale reaches zero.
 */
using UnityEngine;

public class ExplosionControlScript : MonoBehaviour
{

    public GameObject head, torso, arm1, arm2, hips, leg1, leg2;
    /// <summary>
    /// Seconds since the object started.
    /// </summary>
    private float fadeDelay;
    private bool debrisActive;
    /// <summary>
    /// Current shared scale of all parts. It starts from the head's x scale.
    /// </summary>
    private float fadeSize;
    bool fadeOut = true;

    public bool includeGibbedBits;

    void Start()
    {
        if(includeGibbedBits == true)
        {
            head.SetActive(false);
            torso.SetActive(false);
            arm1.SetActive(false);
            arm2.SetActive(false);
            hips.SetActive(false);
            leg1.SetActive(false);
            leg2.SetActive(false);

            // Every part is later set to this single scale, whatever its own starting scale was.
            fadeSize = head.transform.localScale.x;
        }
    }

    void Update()
    {
        fadeDelay += Time.deltaTime;

        if (includeGibbedBits == true)
        {
            // debrisActive makes the launch happen only once.
            if (fadeDelay >= 0.3 && debrisActive == false)
            {
                head.SetActive(true);
                torso.SetActive(true);
                arm1.SetActive(true);
                arm2.SetActive(true);
                hips.SetActive(true);
                leg1.SetActive(true);
                leg2.SetActive(true);

                debrisActive = true;

                // The head flies mostly upward, arms go up and outward, and legs go down and
                // outward. Random.value * 2 - 1 lies in [-1, 1], so a value of 0.75 gives a
                // sideways force of 2.5.
                head.GetComponent<Rigidbody2D>().AddForce(new Vector2((Random.value * 2f - 1f) * 5f, 500f));
                torso.GetComponent<Rigidbody2D>().AddForce(new Vector2((Random.value * 2f - 1f) * 5f, 100f));
                arm1.GetComponent<Rigidbody2D>().AddForce(new Vector2(100f, 100f));
                arm2.GetComponent<Rigidbody2D>().AddForce(new Vector2(-100f, 100f));
                hips.GetComponent<Rigidbody2D>().AddForce(new Vector2((Random.value * 2f - 1f) * 5f, 0f));
                leg1.GetComponent<Rigidbody2D>().AddForce(new Vector2(-100f, -100f));
                leg2.GetComponent<Rigidbody2D>().AddForce(new Vector2(100f, -100f));

                // Each part gets a random spin between -500 and 500.
                head.GetComponent<Rigidbody2D>().AddTorque((Random.value * 2f - 1f) * 500f);
                torso.GetComponent<Rigidbody2D>().AddTorque((Random.value * 2f - 1f) * 500f);
                arm1.GetComponent<Rigidbody2D>().AddTorque((Random.value * 2f - 1f) * 500f);
                arm2.GetComponent<Rigidbody2D>().AddTorque((Random.value * 2f - 1f) * 500f);
                hips.GetComponent<Rigidbody2D>().AddTorque((Random.value * 2f - 1f) * 500f);
                leg1.GetComponent<Rigidbody2D>().AddTorque((Random.value * 2f - 1f) * 500f);
                leg2.GetComponent<Rigidbody2D>().AddTorque((Random.value * 2f - 1f) * 500f);
            }

            if (fadeDelay > 10f && fadeOut == true)
            {
                // Shrinks by 0.1 per second. From scale 1 that takes 10 s, so the object is gone
                // about 20 s after it starts.
                fadeSize -= Time.deltaTime / 10;

                head.transform.localScale = new Vector3(fadeSize, fadeSize, 0.3333f);
                torso.transform.localScale = new Vector3(fadeSize, fadeSize, 0.3333f);
                arm1.transform.localScale = new Vector3(fadeSize, fadeSize, 0.3333f);
                arm2.transform.localScale = new Vector3(fadeSize, fadeSize, 0.3333f);
                hips.transform.localScale = new Vector3(fadeSize, fadeSize, 0.3333f);
                leg1.transform.localScale = new Vector3(fadeSize, fadeSize, 0.3333f);
                leg2.transform.localScale = new Vector3(fadeSize, fadeSize, 0.3333f);
            }

            // Also destroys the object at once if the head's starting scale was zero or less.
            if (fadeSize <= 0)
            {
                Destroy(gameObject);
            }
        }
        else
        {
            // Without gibs the object only waits, then removes itself.
            if(fadeDelay > 5f) {
                Destroy(gameObject);
            }
        }
   }
}
