/*
 * Works out which single player holds a zone and shows it. OnTriggerStay2D marks each tagged
 * player inside during physics steps, and Update reads and clears those marks every frame. Update
 * then writes the holder to GameManager.heldByPlayer, steps a looping sprite animation and fades a
 * glow in or out. A frame with no marks can simply be a frame without a physics step, so the
 * holder is only cleared after two empty frames with no single-player frame between them.
 */
using UnityEngine;

public class ControlZoneController : MonoBehaviour
{
    /// <summary>
    /// Set by OnTriggerStay2D and cleared at the end of every Update.
    /// </summary>
    bool player1In;
    bool player2In;
    bool player3In;
    bool player4In;

    /// <summary>
    /// 0 means no holder; 1 to 4 is the only player inside.
    /// </summary>
    public int controllingPlayer;

    /// <summary>
    /// Counts empty readings. A frame with exactly one player resets it.
    /// </summary>
    int falseCall;

    public GameObject gameManager;

    public Sprite[] zoneIdle;

    public Sprite[] zoneGlow;

    public GameObject ControlZoneGlow;

    // Animation
    int currentFrame = 0;
    float lapsedTime = 0f;

    // Start is called before the first frame update
    void Start()
    {
        // Sorts the Sprite arrays in order of sprite name
        System.Array.Sort(zoneIdle, SortByName);
        // Both arrays are sorted the same way, so the same index pairs an idle frame with its glow
        // frame. zoneGlow needs at least as many sprites as zoneIdle.
        System.Array.Sort(zoneGlow, SortByName);

        ControlZoneGlow.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
    }

    /// <summary>
    /// Compares names as strings, so "frame10" sorts before "frame2".
    /// </summary>
    static int SortByName(Sprite o1, Sprite o2)
    {
        return o1.name.CompareTo(o2.name);
    }

    //Detect if anything else stays on trigger
    private void OnTriggerStay2D(Collider2D coll)
    {
        if (coll.gameObject.tag == "Player1")
        {
            player1In = true;
        }

        if (coll.gameObject.tag == "Player2")
        {
            player2In = true;
        }

        if (coll.gameObject.tag == "Player3")
        {
            player3In = true;
        }

        if (coll.gameObject.tag == "Player4")
        {
            player4In = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Only a frame with exactly one player sets the holder. With two or more players inside,
        // the holder and falseCall stay unchanged.
        if (player1In == true && player2In == false && player3In == false && player4In == false)
        {
            controllingPlayer = 1;
            falseCall = 0;

        } else if (player1In == false && player2In == true && player3In == false && player4In == false)
        {
            controllingPlayer = 2;
            falseCall = 0;
        }
        else if (player1In == false && player2In == false && player3In == true && player4In == false)
        {
            controllingPlayer = 3;
            falseCall = 0;
        }
        else if (player1In == false && player2In == false && player3In == false && player4In == true)
        {
            controllingPlayer = 4;
            falseCall = 0;
        }
        else if (player1In == false && player2In == false && player3In == false && player4In == false)
        {
            falseCall += 1;
        }

        // For example, after two empty frames the holder becomes 0.
        if (falseCall >= 2)
        {
            controllingPlayer = 0;
            falseCall = 0;
        }

        gameManager.GetComponent<GameManager>().heldByPlayer = controllingPlayer;

        player1In = false;
        player2In = false;
        player3In = false;
        player4In = false;

        lapsedTime += Time.deltaTime;
        // One frame step every 0.04 s gives about 25 animation frames per second, with at most one
        // step per rendered frame.
        if(lapsedTime >= 0.04)
        {
            lapsedTime = 0f;
            currentFrame += 1;
        }

        if (currentFrame >= zoneIdle.Length)
        {
            currentFrame = 0;
        }

        gameObject.GetComponent<SpriteRenderer>().sprite = zoneIdle[currentFrame];
        ControlZoneGlow.GetComponent<SpriteRenderer>().sprite = zoneGlow[currentFrame];

        float glowAlpha = ControlZoneGlow.GetComponent<SpriteRenderer>().color.a;

        // The glow fades at 1 alpha per second, so it goes from 0.5 to 0 in half a second and back
        // again in the same time.
        if (controllingPlayer == 0 && glowAlpha > 0)
        {
            glowAlpha -= Time.deltaTime;
            if (glowAlpha < 0)
            {
                glowAlpha = 0;
            }    
        }

        if (controllingPlayer != 0 && glowAlpha < 0.5f)
        {
            glowAlpha += Time.deltaTime;
            if (glowAlpha > 0.5f)
            {
                glowAlpha = 0.5f;
            }
        }

        ControlZoneGlow.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, glowAlpha);

    }
}
