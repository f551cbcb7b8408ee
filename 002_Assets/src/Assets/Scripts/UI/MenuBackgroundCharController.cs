/*
 * Drives a background character rightward at moveSpeed, sets its animation from robotNum, and once
 * it passes x = 42 returns it near its start with a slightly varied speed.
 */
using UnityEngine;

public class MenuBackgroundCharController : MonoBehaviour
{
    public int robotNum;
    public float moveSpeed;
    private float origSpeed;

    private Vector3 startPosition;

    private void Start()
    {
        startPosition = gameObject.transform.position;
        origSpeed = moveSpeed;

        GetComponentInChildren<Animator>().SetInteger("RobotNum", robotNum);
    }

    private void Update()
    {
        GetComponent<Rigidbody2D>().velocity = new Vector2(moveSpeed, GetComponent<Rigidbody2D>().velocity.y);

        if (gameObject.transform.position.x >= 42f)
        {
            gameObject.transform.position = startPosition + new Vector3(Random.Range(0, -10), 0, 0);
            // Integer Random.Range excludes its upper bound, so the new speed is origSpeed plus -2
            // to +2.
            moveSpeed = origSpeed + Random.Range(-2, 3);
        }
    }
}
