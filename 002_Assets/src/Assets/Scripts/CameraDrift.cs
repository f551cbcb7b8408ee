using UnityEngine;

public class CameraDrift : MonoBehaviour
{
    private Vector3 originalCenter;
    private Vector3 currentTarget;
    public GameObject driftObject;

    private float directionTimeout;

    /// <summary>
    /// targetX keeps its default of 0, so every target lies on x = 0.
    /// </summary>
    private float targetX;
    private float targetY;

    public GameObject background;
    Vector3 bgOrigPos;

    private bool changeTarget = true;
    bool goingDown = true;

    void Start()
    {
        originalCenter = driftObject.transform.position;
        currentTarget = originalCenter;

        if(background != null)
        {
            bgOrigPos = background.transform.position;
        }
    }


    void Update()
    {
        if (changeTarget == true)
        {
            // determine the next target locations
            // Update the Y offset so it doesn't drift up too much.
            if (goingDown)
            {
                // Targets alternate between slightly above 0 (0 to 0.5) and further below it (-1
                // to -1.5).
                targetY = Random.Range(0f, 0.5f);
                goingDown = false;
            }
            else
            {
                targetY = -1f * Random.Range(1f, 1.5f);
                goingDown = true;
            }

            currentTarget = new Vector3(targetX, targetY, 0);
            changeTarget = false;
        }

        // This value determines how quickly we drift.
        directionTimeout += Time.deltaTime / 30f;

        // Lerp runs from the current position with a growing factor, so the motion eases in. The
        // factor reaches 1 after at most 30 s, which guarantees arrival.
        driftObject.transform.position = Vector3.Lerp(driftObject.transform.position, currentTarget, directionTimeout);

        // Figure out when we're close enough, then we'll reset for a new target
        float sqrDistanceToTarget = (currentTarget - driftObject.transform.position).sqrMagnitude;

        // A squared distance of 0.0001 means within 0.01 units.
        if (sqrDistanceToTarget < 0.0001)
        {
            changeTarget = true;
            directionTimeout = 0;
        }

        if (background != null)
        {
            // The background moves half as far as driftObject and keeps its own z.
            background.transform.position = new Vector3(driftObject.transform.position.x/2, driftObject.transform.position.y/2, bgOrigPos.z);
        }
    }
}
