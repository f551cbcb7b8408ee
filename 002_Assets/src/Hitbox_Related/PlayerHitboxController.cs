/*
 * Turns trigger contacts on a player or enemy hitbox into bullet removal, enemy destruction or a
 * queued player death. Enter and exit events both run the same check. A player hitbox never kills
 * directly: it sets checkForDeath, and the next Update calls Die only if the player is still
 * vulnerable. An enemy hitbox destroys its enemy at once.
 */
using UnityEngine;

public class PlayerHitboxController : MonoBehaviour
{
    public GameManager gMan;
    public GameObject attachedEntity;
    public int attachedPlayerNum = 0;

    public bool checkForDeath = false;
    private Collider2D deathCauser = null;
    bool isEnemy = false;

    // Start is called before the first frame update
    void Start()
    {
        // The role is fixed once at Start from the tag, so retagging attachedEntity later changes
        // nothing.
        if (attachedEntity.tag == "Enemy") {
            isEnemy = true;
        }
        else {
            isEnemy = false;
        }
    }

    void OnTriggerEnter2D (Collider2D col) {
        CheckCollisionDeets (col);
    }
    void OnTriggerExit2D (Collider2D col) {
        // Exits run the same check as entries, so a body that is still present on exit can be
        // processed a second time.
        CheckCollisionDeets (col);
    }

    void CheckCollisionDeets (Collider2D col) {
        if (!isEnemy) {
            if (col.gameObject.tag == "Bullet") {
                BulletController bCont = col.gameObject.GetComponent<BulletController>();

                // A player's own bullet is ignored until its hasHitWall flag is set; any other
                // player's bullet always counts.
                if (bCont.firingPlayer != attachedPlayerNum || bCont.hasHitWall == true) {
                    bCont.hitPlayer = attachedPlayerNum;

                    // The hit is harmless while damageDelay is positive, or when it is the
                    // player's own bullet and friendly fire is off. Otherwise a death is queued,
                    // keeping only the first cause until Update clears it.
                    if (attachedEntity.GetComponent<PlayerController>().damageDelay > 0 || (bCont.firingPlayer == attachedPlayerNum && gMan.friendlyFire == false)) {
                        bCont.notAKill = true;
                    }
                    else if (checkForDeath == false) {
                        checkForDeath = true;
                        deathCauser = col;
                    }

                    bCont.DestroyBullet();
                }
            }

            if (col.gameObject.tag == "Enemy" && checkForDeath == false) {
                checkForDeath = true;
                deathCauser = col;
                print (col.name);
            }
        }
        else { //if this hitbox is attached to an enemy
            if (col.gameObject.tag == "Bullet") {
                BulletController bCont = col.gameObject.GetComponent<BulletController>();

                // An enemy is not hit by the bullet it fired itself unless that bullet has hit a
                // wall.
                if (attachedEntity != bCont.shooter || bCont.hasHitWall == true) {
                    bCont.hitPlayer = 5;
                    bCont.DestroyBullet();

                    attachedEntity.GetComponent<EnemyController>().DestroyEnemy();
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Vulnerability is checked again here, and the flag is cleared either way, so a death
        // skipped because of damageDelay or forceWalk is dropped rather than retried.
        if (checkForDeath == true) {
            PlayerController plyrCont = attachedEntity.GetComponent<PlayerController>();

            if (plyrCont.damageDelay <= 0 && plyrCont.forceWalk == false) {
                attachedEntity.GetComponent<PlayerController>().Die();
            }

            checkForDeath = false;
            deathCauser = null;
        }
    }
}
