/*
 * While beamActive is set, checks every collider staying in the trigger on each physics step.
 * Players other than the spawner die and count as a hit for the spawner, bullets on the listed
 * layers end without a kill, and layer-21 enemies are destroyed.
 */
using UnityEngine;

public class DeathBeamBehaviour : MonoBehaviour
{
    public bool beamActive;
    public int spawningPlayerNum;

    GameManager gMan;

    private void Start()
    {
        gMan = GameObject.Find("!GameManager").GetComponent<GameManager>();
    }

    private void OnTriggerStay2D(Collider2D col)
    {
        if(beamActive == true)
        {
            if (col.gameObject.layer == 8)
            {
                // A player whose damageDelay is above zero is skipped on this step but can still
                // be hit on a later one.
                if(col.gameObject.GetComponent<PlayerController>().playerNum != spawningPlayerNum && col.gameObject.GetComponent<PlayerController>().damageDelay <= 0)
                {
                    col.gameObject.GetComponent<PlayerController>().Die();

                    gMan.numShotsHitOthers[spawningPlayerNum]++;
                }
            }

            if (col.gameObject.layer == 10 || col.gameObject.layer == 17)
            {
                if (col.gameObject.tag == "Bullet")
                {
                    col.gameObject.GetComponent<BulletController>().notAKill = true;
                    col.gameObject.GetComponent<BulletController>().DestroyBullet();
                }
            }

            if (col.gameObject.layer == 21)
            {
                col.gameObject.GetComponent<EnemyController>().DestroyEnemy();
            }
        }
    }
}
