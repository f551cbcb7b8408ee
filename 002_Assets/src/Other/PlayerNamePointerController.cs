/*
 * Keeps a name tag and arrow on the player numbered attachedPlyrNum. When that player is off
 * screen, it pins them to the screen edge, pointing toward the player. Start finds the player by
 * tag and caches its controller and chosen character. Each Update sets visibility from showArrow,
 * snaps to the player, and resets rotation and scale. It then either clamps to the edge or, when
 * the player holds the flag, lifts the pointer.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerNamePointerController : MonoBehaviour
{
    public int attachedPlyrNum;
    public int plyrCharacter;
    private Transform player;
    private PlayerController plyrCont;
    public Animator arrow;
    public Transform nameTag;

    private Camera mainCam;

    // Start is called before the first frame update
    void Start()
    {
        // Only numbers 1 to 4 resolve a player, so any other value leaves player unassigned.
        if (attachedPlyrNum == 1) {
            player = GameObject.FindWithTag("Player1").transform;
        }
        else if (attachedPlyrNum == 2) {
            player = GameObject.FindWithTag("Player2").transform;
        }
        else if (attachedPlyrNum == 3) {
            player = GameObject.FindWithTag("Player3").transform;
        }
        else if (attachedPlyrNum == 4) {
            player = GameObject.FindWithTag("Player4").transform;
        }

        plyrCont = player.gameObject.GetComponent<PlayerController>();
        // The character is read once here, so later changes to chosenCharacter are not picked up.
        plyrCharacter = plyrCont.chosenCharacter;

        mainCam = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();
    }

    // Update is called once per frame
    void Update()
    {
        arrow.SetInteger ("Character", plyrCharacter);

        bool arrowVisible = false;
        if (plyrCont.showArrow == true) {
            arrowVisible = true;
        }

        arrow.gameObject.SetActive (arrowVisible);
        nameTag.gameObject.SetActive (arrowVisible);

        Vector3 newPos = new Vector3 (player.position.x, player.position.y, -12);
        transform.position = newPos;
        // These resets are needed each frame because the off-screen branch rotates the pointer and
        // negates its scale.
        transform.rotation = Quaternion.Euler(0, 0, 0);
        transform.localScale = new Vector3 (1, 1, 1);
        nameTag.localScale = new Vector3(1, 1, 1);

		Vector3 screenPos = Camera.main.WorldToScreenPoint (transform.position);
		// The test uses the pointer's screen pixel position, so a player just past any edge counts
		// as off screen.
		if (screenPos.x < 0 || screenPos.x > Screen.width || screenPos.y < 0 || screenPos.y > Screen.height) {
			Vector3 screenCenter = new Vector3 (Screen.width, Screen.height, 0) / 2;
			screenPos -= screenCenter;
			float angle = Mathf.Atan2 (screenPos.y, screenPos.x);
			// Subtracting 90 degrees measures the angle from straight up, making cos the vertical
			// part and sin the horizontal part.
			angle -= 90 * Mathf.Deg2Rad;
			float cos = Mathf.Cos (angle);
			float sin = Mathf.Sin (angle);
			screenPos = screenCenter + new Vector3(sin*150, cos*150,0);
			// The target is clamped to a rectangle 1.01 times half the screen. It first goes to
			// the top or bottom edge by the sign of cos, then to a side edge if x overshoots.
			float m = cos / sin;
			//check up and down
			//bound it to a rectangle
			Vector3 screenBounds = screenCenter*1.01f;

			//forces the arrow within the bounds of the camera's view
			if (cos > 0) {
				screenPos = new Vector3 (screenBounds.y / m, screenBounds.y, 0);
			} else {
				screenPos = new Vector3 (-screenBounds.y / m, -screenBounds.y,0);
			}

			//makes sure it is within side bounds
			if (screenPos.x > screenBounds.x) {
				screenPos = new Vector3 (screenBounds.x, screenBounds.x * m, 0);
			}
			else if (screenPos.x < -screenBounds.x) {
				screenPos = new Vector3 (-screenBounds.x, -screenBounds.x * m, 0);
			}

			//readjust center point from "zero" coordinates
			screenPos += screenCenter;

			//reverse to world coordinates transformation
			transform.position = Camera.main.ScreenToWorldPoint(screenPos);

			transform.position = new Vector3 (transform.position.x * -1, transform.position.y, -10);
			transform.rotation = Quaternion.Euler(0, 0, angle * Mathf.Rad2Deg);

			// Scale was reset to 1 above, so this always yields -1 on every axis, and the name tag
			// copies it.
			transform.localScale = -transform.localScale;
			nameTag.localScale = transform.localScale;
		} else if (plyrCont.holdingFlag == true) {
			// On screen, the pointer is raised 3 units above a player holding the flag.
			transform.position += new Vector3 (0, 3, 0);
		}

		// The tag's world rotation is zeroed after the parent may have been rotated toward the
		// edge.
		nameTag.rotation = Quaternion.Euler (0, 0, 0);
    }
}
