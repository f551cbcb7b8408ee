/*
 * Sets this player's at-goal flag in the game manager each physics step that a player's collider
 * stays inside this trigger while the manager records that player as holding the flag. Decorative
 * copies skip the manager lookup and only switch their animator to the active goal state. Nothing
 * here clears the flag.
 */
using UnityEngine;
public class FlagGoalSensor : MonoBehaviour
{
    public GameManager gMan;
    public bool decorative;
    // Start is called before the first frame update
    void Start()
    {
        if (!decorative)
        {
            gMan = GameObject.Find("!GameManager").GetComponent<GameManager>();
        }
        else
        {
            gameObject.GetComponent<Animator>().SetBool("GoalActive", true);
        }
    }

    void OnTriggerStay2D(Collider2D coll)
    {
        // Tags Player1 to Player4 match heldByPlayer values 1 to 4 and write array slots 0 to 3;
        // other tags change nothing.
        if (coll.gameObject.tag == "Player1")
        {
            if (gMan.heldByPlayer == 1)
            {
                gMan.plyrAtGoal[0] = true;
            }
        }
        if (coll.gameObject.tag == "Player2")
        {
            if (gMan.heldByPlayer == 2)
            {
                gMan.plyrAtGoal[1] = true;
            }
        }
        if (coll.gameObject.tag == "Player3")
        {
            if (gMan.heldByPlayer == 3)
            {
                gMan.plyrAtGoal[2] = true;
            }
        }
        if (coll.gameObject.tag == "Player4")
        {
            if (gMan.heldByPlayer == 4)
            {
                gMan.plyrAtGoal[3] = true;
            }
        }
    }
}
