using UnityEngine;

// For flickering damage FX
public class Flicker : MonoBehaviour
{
    float flickOffTimer;
    SpriteRenderer visuals;

    // Off time is just sort of there for pausing before turning it back on
    float onTime =  0.2f;
    float offTime = 0.001f;

    void Start()
    {
        visuals = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        // Cycle: off for 0.001 s (about one frame), then on for 0.3 to 0.4 s (0.2 plus a random
        // 0.1 to 0.2).
        if (flickOffTimer < Time.time)
        {
            if (visuals.enabled)
            {
                visuals.enabled = false;
                flickOffTimer = Time.time + offTime;
            }
            else
            {
                visuals.enabled = true;
                flickOffTimer = Time.time + onTime + Random.Range(0.1f, 0.2f);
            }
        }
    }
}
