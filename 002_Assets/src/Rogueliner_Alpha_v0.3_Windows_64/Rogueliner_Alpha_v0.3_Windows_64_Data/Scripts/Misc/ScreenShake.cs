using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shakes this object's localPosition around centerPos. Callers add to duration and magnitude with
/// +=. Both are zeroed after each shake, so the next request starts from zero.
/// </summary>
public class ScreenShake : MonoBehaviour
{
    //******** Public Variables ********

    public float duration;
    public float magnitude;
    public Vector3 centerPos;


    //******** Private Variables ********

    private float myDelta;
    /// <summary>
    /// Real time is used, so the shake still runs and ends when Time.timeScale is 0. A value of 0
    /// means no previous frame yet, so the first delta is skipped.
    /// </summary>
    private float lastUpdateTime;


    // Use this for initialization
    void Start ()
    {
        // centerPos is captured once. Every shake frame and the final reset put the object back
        // relative to it.
        centerPos = gameObject.transform.localPosition;
	}
	
	// Update is called once per frame
	void Update ()
    {
        TrackTime();
	}

    // Function to grab time between frames.
    void TrackTime()
    {
        // If the previous frame time was a 0 (start of scene load), ignore the delta.
        if (lastUpdateTime == 0)
        { }
        else
        {
            // Calculate the float between frames.
            myDelta = Time.realtimeSinceStartup - lastUpdateTime;
        }

        // Set older update time to the current update time.
        lastUpdateTime = Time.realtimeSinceStartup;
    }

    // Function to begin the shake coroutine.
    public void ShakeStart()
    {
        // Start the shake coroutine.
        StartCoroutine("Shake");
    }

    // Coroutine for adding camera shake.
    IEnumerator Shake()
    {
        float elapsed = 0.0f;

        // The damper holds full strength for the first 75% of duration, then fades linearly to 0.
        // With duration 1 s: at 0.5 s, clamp(-1) = 0 and damper = 1. At 0.875 s, clamp(0.5) = 0.5
        // and damper = 0.5.
        while (elapsed < duration)
        {
            // Limit the magnitude to the maximum to avoid sickness
            if (magnitude > 5)
            {
                // Set it to this if it is above it.
                magnitude = 5;
            }


            // add deltaTime to track the time elapsed between each frame
            elapsed += myDelta;

            // store the percentage that is between 0 and the duration
            float percentComplete = elapsed / duration;

            // the shake decreases over the duration ( at the end, the shake strength will be 0 )
            float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);

            // map value to [-1, 1] so we get a mirrored random value between each iteration.
            float x = Random.value * 2.0f - 1.0f;
            float y = Random.value * 2.0f - 1.0f;

            // multiply with the magnitude of the shake and the percent completion
            x *= magnitude * damper;
            y *= magnitude * damper;
            
            // Set the camera position, with the current offset of course.
            gameObject.transform.localPosition = new Vector3(x + centerPos.x, y + centerPos.y, centerPos.z);

            // Wait for the end of this frame.
            yield return null;
        }

        // Set things back to how they were
        duration = 0;
        // Zeroing here lets the next += from a caller start a fresh shake rather than stack on a
        // finished one.
        magnitude = 0;

        // Reset the camera position.
        gameObject.transform.localPosition = centerPos;
    }
}
