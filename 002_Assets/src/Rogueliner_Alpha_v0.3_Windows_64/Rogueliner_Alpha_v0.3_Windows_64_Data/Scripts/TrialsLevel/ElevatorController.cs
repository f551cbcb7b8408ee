/*
 * Carries the player down inside the elevator at scene start. Start pins the player to the
 * elevator and begins Descend, which moves the elevator from startPos to endPos over travelTime.
 * Descend then shakes the camera and gives the player back its physics.
 */
using UnityEngine;
using System.Collections;

public class ElevatorController : MonoBehaviour
{
    public Rigidbody2D playerRigidbody;
    public GameManager gMan;
    public ScreenShake camShake;
    public Transform cameraFocus;   // Only used for first descent
    public Vector3 startPos;
    public Vector3 endPos;
    public float travelTime;

    void Start()
    {
        playerRigidbody.transform.parent = this.transform;
        // The player stays parented and kinematic until Descend ends, so physics cannot push it
        // off the moving elevator.
        playerRigidbody.isKinematic = true;
        this.transform.localPosition = startPos;

        // Follow the spawning point for a couple frames
        gMan.transform.position = cameraFocus.position;

        StartCoroutine(Descend());
    }

    IEnumerator Descend()
    {
        float elapsedTime = 0;

        while (elapsedTime < travelTime)
        {
            elapsedTime += Time.deltaTime;
            // The ratio grows each frame: with travelTime 2, one second in gives 0.5, halfway
            // between the two positions.
            transform.localPosition = Vector3.Lerp(startPos, endPos, (elapsedTime / travelTime));

            gMan.transform.position = cameraFocus.position;

            yield return null;
        }

        this.transform.localPosition = endPos;

        camShake.magnitude += 0.8f;
        camShake.duration += 0.5f;
        camShake.ShakeStart();

        playerRigidbody.transform.parent = null;
        playerRigidbody.isKinematic = false;
    }
}
