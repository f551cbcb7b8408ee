/*
 * A sawblade enemy that stays frozen until its room activates it. Activate turns on physics and
 * gives a sideways impulse whose size comes from initialBurst and whose sign comes from
 * startDirection. After that, Update nudges the blade so its speed tends to stay between minSpeed
 * and maxSpeed.
 */
using UnityEngine;

public class SawbladeEnemy : EnemyController
{
    public enum StartDirection { Random, Left, Right };
    public StartDirection startDirection;
    public enum StartSpeed { Low, High, None };
    public StartSpeed initialBurst;

    //******** Speed Limits ********

    private float minSpeed = 2;
    private float maxSpeed = 20;

    /// <summary>
    /// Kinematic until Activate switches physics on, so the blade cannot drift before its room
    /// starts.
    /// </summary>
    public override void Start()
    {
        // Turn off physics at start.
        this.GetComponent<Rigidbody2D>().isKinematic = true;

        // Call the overriden script.
        base.Start();
    }

    // Update is called once per frame
    public override void Update()
    {
        base.Update();

        if (active == true)
        {
            // Apply force when velocity is less than the minimum speed.
            if (gameObject.GetComponent<Rigidbody2D>().velocity.magnitude < minSpeed)
            {
                // The force points along the current velocity, so a slow blade speeds up without
                // turning; a blade at zero velocity gets zero force.
                gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(gameObject.GetComponent<Rigidbody2D>().velocity.x * 2, gameObject.GetComponent<Rigidbody2D>().velocity.y * 2));
            }

            if (gameObject.GetComponent<Rigidbody2D>().velocity.magnitude > maxSpeed)
            {
                // The force points against the velocity, slowing the blade; speeds from 2 to 20
                // get no correction.
                gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(gameObject.GetComponent<Rigidbody2D>().velocity.x * -2, gameObject.GetComponent<Rigidbody2D>().velocity.y * -2));
            }
        }
    }

    public override void Activate()
    {
        base.Activate();

        // Enable physics.
        if (!dead)
        {
            this.GetComponent<Rigidbody2D>().isKinematic = false;
        }



        // Low keeps 20, High gives 50 and None gives 0.
        float burstSpeed = 20;

        if (initialBurst == StartSpeed.High)
        {
            burstSpeed = 50;
        }
        else if (initialBurst == StartSpeed.None)
        {
            burstSpeed = 0;
        }

        // Force the enemy to go in the designated random direction.
        if (startDirection == StartDirection.Left)
        {
            gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(-burstSpeed, 0), ForceMode2D.Impulse);
        }
        else if (startDirection == StartDirection.Right)
        {
            gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(burstSpeed, 0), ForceMode2D.Impulse);
        }
        else if (startDirection == StartDirection.Random)
        {
            // Do random direction.
            int randomDirection = Random.Range(0, 2);

            // The integer Random.Range excludes its upper bound, so this is 0 or 1 with even odds.
            if (randomDirection == 0)
            {
                gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(-burstSpeed, 0), ForceMode2D.Impulse);
            }
            else
            {
                gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(burstSpeed, 0), ForceMode2D.Impulse);
            }
        }
    }
}
