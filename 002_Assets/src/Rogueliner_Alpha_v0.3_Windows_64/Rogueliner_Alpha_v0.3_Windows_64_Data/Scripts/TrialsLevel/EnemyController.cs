using UnityEngine;

/// <summary>
/// Base for trials enemies. Overrides of Start must call base.Start, or mainCamera, gMan and player
/// stay null.
/// </summary>
public class EnemyController : MonoBehaviour
{
    public bool active;
    public bool dead;

    // For resetting in the roguelike levels
    private Vector3 startPosition;

    private bool enemyDying;

    public GameObject explosionEffect;

    //******** Variable Cache ********

    protected GameObject mainCamera;

    protected GameManager gMan;

    protected GameObject player;

    public virtual void Start()
    {
        // Found by exact object names. Renaming "Main Camera" or "!GameManager" breaks every
        // enemy.
        mainCamera = GameObject.Find("Main Camera");
        gMan = GameObject.Find("!GameManager").GetComponent<GameManager>();
        // Always targets player slot 0.
        player = gMan.Player[0];

        // For resetting in the roguelike levels
        startPosition = gameObject.transform.position;
    }

    public virtual void Update ()
    {
    }

    public virtual void Activate ()
    {
        // If the enemy has not been destroyed, make them move...
        if (!dead)
        {
            // A dead enemy ignores Activate, so reactivating a room never revives it.
            active = true;
        }
    }

    // Detect the collision between the enemy and other things.
    public virtual void OnCollisionEnter2D(Collision2D col)
    {
        // If this object hits a shield...
        if (col.collider.gameObject.layer == 11)
        {
            // Gets the object at and above the collision object.
            ShieldController ctrl = col.collider.gameObject.GetComponentInParent<ShieldController>();

            // Run a function from the shieldcontroller script.
            ctrl.BulletCollision();
        }
    }

    /// <summary>
    /// enemyDying makes repeat calls do nothing. dead stays true on the disabled object, which
    /// RoomController counts as cleared.
    /// </summary>
    public virtual void DestroyEnemy()
    {
        // If the enemy is not already dying...
        if (!enemyDying)
        {
            // Turn on dying.
            enemyDying = true;

            // Spawn the enemy destruction effect.
            Instantiate(explosionEffect, gameObject.transform.position, gameObject.transform.rotation);

            // Change the intensity of camera shake.
            mainCamera.GetComponent<ScreenShake>().magnitude += 0.5f;

            // Change the length of camera shake.
            mainCamera.GetComponent<ScreenShake>().duration += 0.3f;

            // Call the start function for the coroutine for screenshake.
            mainCamera.GetComponent<ScreenShake>().ShakeStart();

            // Mark as dead so we can print a scorecard
            dead = true;

            // Deactivate the enemy.
            gameObject.SetActive(false);
        }
    }
}
