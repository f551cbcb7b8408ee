/*
 * Makes the flag something a player picks up and carries. A collision with a player-tagged object
 * records that player, sets its PlayerController holdingFlag and disables the flag's collider.
 * Update then parents the flag above the carrier and reports the holder to GameManager. When
 * controllingPlayer is back at 0, Update unparents the flag and lets physics move it again. A
 * death-zone hit moves the flag back to where it started. Decorative flags skip all of this and
 * only run the goat animation.
 */
using UnityEngine;

public class FlagController : MonoBehaviour
{
    /// <summary>
    /// 0 means nobody holds the flag; 1 to 4 matches the carrier's Player tag.
    /// </summary>
    public int controllingPlayer;
    public GameObject player;

    public GameManager gameManager;

    private Vector3 startingPoint;

    // Animation arrays
    public Sprite[] goat;
    public SpriteRenderer flagGoat;

    // Animation
    private int currentFrame = 0; //Array holder to keep track of the current frame.
    /// <summary>
    /// Subtracted from the 0.04 s frame interval. Update sets it to 0 whenever nobody holds the
    /// flag.
    /// </summary>
    public float frameSpeedup; // how fast the animation will play, increases with each frame
    private float lapsedTime;

    public bool decorative;

    // Start is called before the first frame update
    void Start()
    {
        controllingPlayer = 0;

        if(decorative != true)
        {
            // startingPoint is recorded only for flags that take part in play.
            startingPoint = gameObject.transform.position;
        }

        // Sorts the Sprite arrays in order of sprite name
        System.Array.Sort(goat, SortByName);
    }

    /// <summary>
    /// Compares names as strings, so "goat10" sorts before "goat2".
    /// </summary>
    static int SortByName(Sprite o1, Sprite o2)
    {
        return o1.name.CompareTo(o2.name);
    }

    private void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.tag == "Player1")
        {
            controllingPlayer = 1;

            // Finds the carrier by tag rather than using col.gameObject. These are the same when
            // only one object has the tag.
            player = GameObject.FindGameObjectWithTag("Player1");

            player.GetComponent<PlayerController>().holdingFlag = true;

            // With the collider off, no later collision can hand the flag to another player.
            gameObject.GetComponent<Collider2D>().enabled = false;
        }

        if (col.gameObject.tag == "Player2")
        {
            controllingPlayer = 2;

            player = GameObject.FindGameObjectWithTag("Player2");

            player.GetComponent<PlayerController>().holdingFlag = true;

            gameObject.GetComponent<Collider2D>().enabled = false;
        }

        if (col.gameObject.tag == "Player3")
        {
            controllingPlayer = 3;

            player = GameObject.FindGameObjectWithTag("Player3");

            player.GetComponent<PlayerController>().holdingFlag = true;

            gameObject.GetComponent<Collider2D>().enabled = false;
        }

        if (col.gameObject.tag == "Player4")
        {
            controllingPlayer = 4;

            player = GameObject.FindGameObjectWithTag("Player4");

            player.GetComponent<PlayerController>().holdingFlag = true;

            gameObject.GetComponent<Collider2D>().enabled = false;
        }

        if(col.gameObject.tag == "DeathZone")
        {
            // Moves the flag only; its velocity is not changed.
            gameObject.transform.position = startingPoint;
        }
    }


    // Update is called once per frame
    void Update()
    {
        if(decorative != true)
        {
            if (controllingPlayer == 0)
            {
                // Repeats every frame while nobody holds the flag: collider on, body dynamic, no
                // parent.
                player = null;

                // Reset flag
                gameObject.GetComponent<Collider2D>().enabled = true;
                gameObject.GetComponent<Rigidbody2D>().isKinematic = false;

                gameObject.transform.parent = null;
            }
            else
            {
                gameObject.GetComponent<Collider2D>().enabled = false;
                gameObject.GetComponent<Rigidbody2D>().isKinematic = true;
                // Keeps the flag one unit above the carrier and 0.5 behind it in z. player is
                // always set here, because the collision that sets controllingPlayer also sets
                // player.
                gameObject.transform.parent = player.transform;
                gameObject.transform.localPosition = new Vector3(0, 1, 0.5f);

                // Set every frame that the flag is held.
                gameManager.firstFlagGrabDone = true;
            }

            gameManager.heldByPlayer = controllingPlayer;

            if (gameManager.guiMode == "InGame")
            {
                // Draws the goat with a sorting order of 2 during play and 0 otherwise.
                flagGoat.sortingOrder = 2;
            }
            else
            {
                flagGoat.sortingOrder = 0;
            }
        }

        // Animation stuff
        lapsedTime += Time.deltaTime;

        if(controllingPlayer == 0)
        {
            frameSpeedup = 0;
        }

        // For example, a frameSpeedup of 0.01 advances a frame every 0.03 s. At 0.04 or more, the
        // frame advances on every rendered frame.
        if (lapsedTime >= 0.04f - frameSpeedup)
        {
            lapsedTime = 0f;
            currentFrame += 1;
        }
        
        if (currentFrame >= goat.Length)
        {
            currentFrame = 0;
        }

        // The sprite is updated on decorative flags as well, so they animate without any game
        // logic.
        flagGoat.sprite = goat[currentFrame];
    }
}
