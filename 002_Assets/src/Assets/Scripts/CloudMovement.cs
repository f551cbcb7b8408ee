/*
 * Moves a cloud right at a random speed, with near clouds in a faster range than far ones. When
 * its world x passes 45, it is moved to local x between -45 and -40 with a new speed, a height up
 * to 1 below its start, and a depth band chosen by isFar.
 */
using UnityEngine;

public class CloudMovement : MonoBehaviour
{
    private float moveSpeed;
    public bool isFar;

    float minSpeed;
    float maxSpeed;

    float startingY;

    private void Start()
    {
        if (isFar == true)
        {
            minSpeed = 0.1f;
            maxSpeed = 0.5f;
        }
        else
        {
            minSpeed = 0.5f;
            maxSpeed = 1f;
        }
        moveSpeed = Random.Range(minSpeed, maxSpeed);

        startingY = gameObject.transform.localPosition.y;
    }

    void Update()
    {
        // For example, a moveSpeed of 0.5 moves 30 units per second at any frame rate.
        gameObject.transform.position += new Vector3(moveSpeed * 60f * Time.deltaTime, 0, 0); // moveSpeed is per frame at 60 fps

        if(gameObject.transform.position.x > 45f)
        {
            moveSpeed = Random.Range(minSpeed, maxSpeed);

            float randX = Random.Range(40f, 45f);
            float randY = startingY - 1f + Random.Range(0f, 1f);

            float randZ = 0f;

            if (isFar == true)
            {
                randZ = Random.Range(10f, 18f);
            }
            else
            {
                randZ = Random.Range(-2.8f, -2f);
            }
            

            gameObject.transform.localPosition = new Vector3(-1 * randX, randY, randZ);

        }
    }
}
