using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Drives one player: reads its gamepad or keyboard and mouse each frame, and runs movement,
/// jumping, aiming, shield, shots, powerups, death and respawn. Player index, colour and sprite
/// tables are fixed in Start; Update does nothing unless guiMode is "InGame" or "MatchOver".
/// </summary>
public class PlayerController : MonoBehaviour {

	private GameManager gameManager;

	public GameObject mainCamera;
	private GameObject savedData;

	public int playerNum = 0; // determines which player number this is (used for connecting gamepads)
	public int chosenCharacter = 0;

	float maxSpeed = 12f;
	float airMoveImpulse = 1000;

	float maxFallSpeed = 24f;

	float jumpForce = 22000f;
	float gravityForce = 40000f;

	bool doubleJumpActive = true;
	bool doubleJumpReady = true;

	public float damageDelay = 0;

	bool keyboardControl = false;
	bool previousJumpButtonState = false; // for gamepad jumps
	bool previousFireButtonState = false;

	float jumpCancelTimer;
	float delayedJumpChance;
	float jumpCooldown;

	bool facingRight = true; // show which way the character is facing

	bool grounded = false;
	public Transform groundCheck;
	float groundRadius = 0.1f;
	public LayerMask whatIsGround;

	public float stunDelay = 0; // when top upgrade is active, prevents movement for 1 second

	float fineAimSpeed = 1f; // aiming speed when not using shield
	float shieldAimSpeed = 5f; // aiming speed when holding shield up

	Vector3 lookTarget; // use to specify where weapon should be rotated towards  

	public GameObject arm;
	public GameObject laserPointer; // show weapon will aim when rotated
	public LayerMask laserBlockers; // wall/player layers the laser bounces off

	public Transform bulletOrigin; // empty gameobject parent to bullet that specifies firing direction

	public GameObject bullet; // keep an instance in memory of the bullet to be instantiated

	float bulletSpeed = 60f; // determines how fast bullets travel
	float recoil = 400; // force multiplier - recoil is pushback on the player from the weapon firing

	public LayerMask bulletStartBlockers; // allows shooting through enemy player

	public GameObject bigShot; // keep an instance in memory of the bullet to be instantiated

	public bool bigShotReady = false; // determines if the next bullet to be fired is a big shot
	public bool burstShotReady = false;
	public float gunLightFlicker = 0; // gunlight flickers on and off quickly when power is ready to be fired
	public int burstShotCountdown = 0; // determines how many shots remain out of 3 during a burst
	private float burstShotDelayTime = 0; // between each shot during a burst

	public Animator muzzleEffects; // show ready to fire charge effect and activation of muzzle flash

	public GameObject shield; // object containing sprite to be activated with shield keypress

	public GameObject shieldCollider1; // deactivate colliders when not in shield mode
	public GameObject shieldCollider2;
	public GameObject shieldCollider3;

	bool shieldOn;
	public float shieldHealth = 3; // stores the health of shield
	float shieldRecharge = 0; // shield regenerate delay

	float shieldSlide = 0.6f; // distance between arm rotation point and shield when shield is on

	Animator shieldAnim;

	Vector3 convertRot; // converting local rotation to world rotation

	public GameObject shieldCracks; // show damage to shield; changes sprite animated with shield alpha
	public Sprite cracks1;
	public Sprite cracks2;

	float fireDelay = 1;
	float fireDelayLimit = 1.5f; // determines frequency of weapon fire

	float tempFireDelay;

	bool canFire = false;
	float overheatTimer; // accumulates over holding fire util overheat

	public GameObject playerHitbox; // enable and disable when player respawns or is hit

	public GameObject body; // deactivate to show dead; reactivates on respawn

	public GameObject gunLight; // align with gun rotation to mimic light from muzzle
	public GameObject shieldLight; // align with shield state and rotation

	public Animator boostJet; // begin emitting sparks when double jump takes place

	public GameObject repulsorPowerup; // show visual effects of repulser powerup
	public GameObject repulsorSpriteObject;
	public float repulsorTimeout;
	float repulsorFrameTimer;
	int repulsorCurrentFrame;

	public Texture2D[] repulsorNormalFrames;

	public Sprite[] repulsorSpriteFrames;

	public LayerMask repulsorEnemyAffectedLayers;

	public GameObject beamStart; // beam cannon visual calculation
	public GameObject beamEnd;
	public GameObject[] beamMid = new GameObject[10];

	public bool beamCannonReady = false;
	public float beamCannonTimer = 0; // accumulates over time beam cannon is active

	float beamCannonLimit = 4f;
	float beamMidScale;

	Vector3 topBeamPos; // more accurate beam length check
	Vector3 bottomBeamPos;

	public CharacterSpriteArray[] TorsoOffSprites = new CharacterSpriteArray[4]; // arrays of unaimed character torso sprites
	public CharacterSpriteArray[] TorsoShieldArmSprites = new CharacterSpriteArray[4]; // arrays of shield torso sprites
	public CharacterSpriteArray[] TorsoShieldLights = new CharacterSpriteArray[4]; // arrays of shield light cone sprites
	public Sprite[] gunLightFrames; // array of gunlights for each color

	int colorAdjustGunLightNum; // set frame indices for the arrays corresponding to each player color

	public GameObject legs;
	Animator legAnim;
	public RuntimeAnimatorController[] LegControllers;

	public GameObject[] charExplosion; // explosion to use based on character colour (direction aspects out)

	public GameObject playerCore;
	bool noCoreDeath; // determines if player drops core on death (no drops on death below level)
	public bool holdingFlag; // notifies game object when dead - can't pick up flag when dead

	public AudioSource jumpAudioSource;
	public AudioSource shootAudioSource;
	public AudioSource overheatAudioSource;

	public AudioClip jumpSFX1;
	public AudioClip jumpSFX2;
	public AudioClip gunfireSound;
	public AudioClip beamSound;

	private float
		VolumeSFX = 1.0f;

	public float move;
	float moveRaw;
	float aimX;
	float aimY;
	public bool jumpButtonPressed;
	public bool jumpButtonReleased;
	public bool fireButton;
	public bool aimButton;
	public bool shieldButton;

	float previousMouseX;
	float previousMouseY;

	public bool showArrow = true; // activate/deactivate arrow pointing to player

	public bool forceWalk = false; // force walk function for intro cutscene
	public DoorSensor.Direction forceWalkDirection;

	/// <summary>
	/// Start needs a GameObject named exactly "!GameManager". Sprite arrays are sorted here once,
	/// before any sprite lookup by angle.
	/// </summary>
	void Start () {

		gameManager = GameObject.Find ("!GameManager").GetComponent<GameManager> ();

		if (mainCamera == null) {
			mainCamera = GameObject.Find("Main Camera");
		}

		savedData = GameObject.FindWithTag ("SavedData");

		// The tag overrides any playerNum set in the inspector. Any other tag keeps the inspector
		// value, which indexes the gamepads and every per-player array on the GameManager.
		if (gameObject.tag == "Player1") {
			playerNum = 0;
		} else if (gameObject.tag == "Player2") {
			playerNum = 1;
		} else if (gameObject.tag == "Player3") {
			playerNum = 2;
		} else if (gameObject.tag == "Player4") {
			playerNum = 3;
		}

		playerHitbox.GetComponent<PlayerHitboxController>().gMan = gameManager;
		playerHitbox.GetComponent<PlayerHitboxController>().attachedPlayerNum = playerNum;

		// Only player 0 falls back to keyboard and mouse, and only when no gamepad is connected at
		// start.
		if (playerNum == 0 && (InControl.InputManager.Devices.Count == 0)) { // if no gamepads set for this player, use default keyboard
			keyboardControl = true;
		}

		if (savedData != null) {
			// playerCharacter holds 1-based choices, so 1 gives index 0. A stored 0 becomes -1 and
			// is raised to 0 below.
			chosenCharacter = savedData.GetComponent<SavedMatchData> ().playerCharacter [playerNum]-1;
		}

		if (chosenCharacter < 0) { // fallback to the red player no matter what
			chosenCharacter = 0;
		}

		if (chosenCharacter == 0) { // sort gunlight frames based on player colour
			// Each colour owns a block of 360 gun light frames, one per degree, so gunLightFrames
			// needs 1440 entries. Colour 3 is at 0, colour 2 at 360, colour 0 at 720 and colour 1
			// at 1080. The beam cannon always uses the 720 block.
			colorAdjustGunLightNum = 720;
		} else if (chosenCharacter == 1) {
			colorAdjustGunLightNum = 1080;
		} else if (chosenCharacter == 2) {
			colorAdjustGunLightNum = 360;
		} else if (chosenCharacter == 3) {
			colorAdjustGunLightNum = 0;
		}

		// After sorting, the array index is used as the aim angle in degrees. Frame names must
		// therefore sort as strings in angle order, for example with padded digits.
		Array.Sort(gunLightFrames, delegate(Sprite o1, Sprite o2) { // sort frames in alphabetical order by name
			return o1.name.CompareTo(o2.name); // so that frame order is numerical ascending
		});

		// TorsoOffSprites needs 360 frames per character. TorsoShieldLights needs 720, because
		// shield-up lights are read at angle + 360.
		for (int i = 0; i < 4; i++) { // sort frames of aimed torso sprites

			Array.Sort(TorsoOffSprites[i].character, delegate(Sprite o1, Sprite o2) {
				return o1.name.CompareTo(o2.name);
			});

			Array.Sort(TorsoShieldArmSprites[i].character, delegate(Sprite o1, Sprite o2) {
				return o1.name.CompareTo(o2.name);
			});

			Array.Sort(TorsoShieldLights[i].character, delegate(Sprite o1, Sprite o2) {
				return o1.name.CompareTo(o2.name);
			});
		}

		shieldHealth = 3; // fallback in case anything set other than 3
		
		shieldAnim = shield.GetComponent<Animator>();
		legAnim = legs.GetComponent<Animator>();

		// LegControllers is indexed by character, so it needs an entry for each of 0 to 3.
		legAnim.runtimeAnimatorController = LegControllers[chosenCharacter];

		gunLight.SetActive (false); // switched on with shooting
		
		// This must be read before the beam first fires, because FireBeamCannon overwrites every
		// mid part's scale with 0.5. The value is the prefab's own x scale, used to shrink the
		// last mid part.
		beamMidScale = beamMid [0].transform.localScale.x; // size is x2.56 units each when beam is active - offset each beam from left to right
		
		// A spawn at x > 0 faces left, with the arm at 180 degrees. x == 0 keeps facing right.
		if (transform.position.x > 0) { // check which side of the screen to face at start
			arm.transform.rotation = Quaternion.Euler(0, 0, 180);
			lookTarget = new Vector3(0, 0, 180);
			facingRight = false;
		}
		
		legAnim.SetBool("LookRight", facingRight);
		
		if (facingRight) { // show correct torso sprite at start
			body.GetComponent<SpriteRenderer>().sprite = TorsoOffSprites[chosenCharacter].character[0];
			shieldLight.GetComponent<SpriteRenderer>().sprite = TorsoShieldLights[chosenCharacter].character[0];
		} else if (!facingRight) {
			// Sprite index 180 is the torso drawn aiming straight left.
			body.GetComponent<SpriteRenderer>().sprite = TorsoOffSprites[chosenCharacter].character[180];
			shieldLight.GetComponent<SpriteRenderer>().sprite = TorsoShieldLights[chosenCharacter].character[180];
		}
	}

	void OnCollisionEnter2D(Collision2D col){

		// Falling into a DeathZone sets noCoreDeath, so Die drops no core for this death only.
		if (col.gameObject.tag == "DeathZone") {
			
			noCoreDeath = true;
			
			Die ();
		}
	}

	/// <summary>
	/// Input is gathered fresh each frame into the flags below, then overridden in turn by forced
	/// walking and the beam cannon lock, before any state uses it.
	/// </summary>
	void Update () {
		// all player controls contained within

		move = 0;
		moveRaw = 0;
		jumpButtonPressed = false;
		jumpButtonReleased = false;
		fireButton = false;
		aimButton = false;
		shieldButton = false;

		// A gamepad at this player's index takes priority over keyboard control.
		if (InControl.InputManager.Devices.Count >= playerNum+1) { // when check gamepads in system first
			
			move = InControl.InputManager.Devices[playerNum].Direction.X;

			moveRaw = move;

			if (InControl.InputManager.Devices[playerNum].Action1.IsPressed || InControl.InputManager.Devices[playerNum].LeftBumper.IsPressed) {
				// Edge detection: jumpButtonPressed is true only on the frame the button goes
				// down. jumpButtonReleased is true only on the frame it comes up.
				if (previousJumpButtonState == false) { // cross and left bumper - 'jump'
					jumpButtonPressed = true;
					previousJumpButtonState = true;
				}
			}

			if (!InControl.InputManager.Devices[playerNum].Action1.IsPressed && !InControl.InputManager.Devices[playerNum].LeftBumper.IsPressed) {
				if (previousJumpButtonState == true) {
					jumpButtonReleased = true;
					previousJumpButtonState = false;
				}
			}

			if (InControl.InputManager.Devices[playerNum].RightBumper.IsPressed) { // right bumper - 'shield'
				shieldButton = true;
			}

			// Triggers count only when at least 90% pulled.
			if (InControl.InputManager.Devices[playerNum].RightTrigger.Value >= 0.9f) { // right trigger - 'fire'
				fireButton = true;
			}

			if (InControl.InputManager.Devices[playerNum].LeftTrigger.Value >= 0.9f) { // left trigger - 'aim'
				aimButton = true;
			}

			// The right stick aims when pushed past 0.4. Otherwise the left stick aims too, unless
			// aim is held, and the last aim value stays in place.
			if (InControl.InputManager.Devices[playerNum].RightStick.Value.magnitude > 0.4f) { // filter just right stick or move stick depending on input
			
				aimX = InControl.InputManager.Devices[playerNum].RightStickX;
				aimY = InControl.InputManager.Devices[playerNum].RightStickY;
			
			} else if (!aimButton) { // not necessary as left stick is disabled when aiming but still need to track stick input

				aimX = InControl.InputManager.Devices[playerNum].LeftStickX;
				aimY = InControl.InputManager.Devices[playerNum].LeftStickY;
			}
		}

		else if (InControl.InputManager.Devices.Count < playerNum || keyboardControl) { // use keyboard and mouse as default controls
			
			// The mouse works like a virtual stick. Each frame's movement is added to aimX and
			// aimY, then they are clamped to -1..1.
			float mXPosition = (Input.mousePosition.x / Screen.width); // mouse aim movement - value between 0 and 1

			// The delta is a fraction of screen width, multiplied by 10. Moving the mouse 10% of
			// the screen width shifts aimX by 1.0, half the full range.
			aimX += (mXPosition - previousMouseX) * 10; // calculate movement changes before updating mousepos - amplify

			previousMouseX = (Input.mousePosition.x / Screen.width);

			if (aimX > 1) {
				aimX = 1;
			}

			if (aimX < -1) {
				aimX = -1;
			}

			float mYPosition = (Input.mousePosition.y / Screen.height);

			aimY += (mYPosition - previousMouseY) * 10;

			previousMouseY = (Input.mousePosition.y / Screen.height);

			if (aimY > 1) {
				aimY = 1;
			}

			if (aimY < -1) {
				aimY = -1;
			}

			if ((Input.GetKey (KeyCode.D) || Input.GetKey (KeyCode.RightArrow))) { // move either direction
				move = 1;
			}

			if ((Input.GetKey (KeyCode.A) || Input.GetKey (KeyCode.LeftArrow))) {
				move = -1;
			}

			// Holding both directions gives 0 rather than letting the last check win.
			if ((Input.GetKey (KeyCode.D) || Input.GetKey (KeyCode.RightArrow))) { // both directions pushed, cancel out
				if ((Input.GetKey (KeyCode.A) || Input.GetKey (KeyCode.LeftArrow))) {
					move = 0;
				}
			}

			moveRaw = move; // NESW controls - override analogue controls

			if (Input.GetKey(KeyCode.Space)) {
				if (previousJumpButtonState == false) {
					jumpButtonPressed = true;
					previousJumpButtonState = true;
				}
			}

			if (!Input.GetKey(KeyCode.Space)) {
				if (previousJumpButtonState == true) {
					jumpButtonReleased = true;
					previousJumpButtonState = false;
				}
			}

			if (Input.GetKey (KeyCode.LeftShift)) {
				aimButton = true;
			}

			if (Input.GetKey (KeyCode.Mouse0)) {
				fireButton = true;
			}

			if (Input.GetKey (KeyCode.Mouse1)) {
				shieldButton = true;
			}
		}

		// Forced walking also aims along the walk direction. None turns the walk off (0) and aims
		// at angle 0.
		if (forceWalk) { // if forcewalk is on, ignore all inputs and force player to move in a certain direction
			int walkNum = 0;
			if (forceWalkDirection == DoorSensor.Direction.Right) {
				walkNum = 1;
			} else if (forceWalkDirection == DoorSensor.Direction.Left) {
				walkNum = -1;
			}
			move = walkNum;
			moveRaw = walkNum;
			jumpButtonPressed = false;
			shieldButton = false;
			aimButton = false;
			fireButton = false;
			aimX = walkNum;
			aimY = 0;
		}

		// The beam timer counts down from 4. This locks movement and jumping from 1.5 s to 3.5 s
		// after the beam is triggered.
		if (beamCannonTimer > 0.5f && beamCannonTimer < 2.5f) { // prevent inputs when beam cannon fires
			move = 0;
			moveRaw = 0;
			jumpButtonPressed = false;
		}

		grounded = Physics2D.OverlapCircle (groundCheck.position, groundRadius, whatIsGround); // check if player feet are overlapping ground layer

		// The 0.15 dead zone applies to move only. moveRaw keeps the small stick value for the
		// double jump velocity reset.
		if (move < 0.15f && move > -0.15f) {
			move = 0; // remove any left/right player input if controller has a little play
		}

		if (gameManager.guiMode == "InGame") { // inside this function, (first) determines what to do based on states
			
			if (shieldHealth < 0) {
				shieldHealth = 0; // prevent negative values
			}
			
			// Health recharges 1 point per 3 s, but only while the shield is not held. Going from
			// 0 to 3 takes 9 s, and holding the shield pauses the timer without resetting it.
			if (!shieldButton && shieldHealth < 3) { // recharge up to three health - not when shield is activated
				shieldRecharge += Time.deltaTime;
				if (shieldRecharge >= 3) { // time delay before shield starts to recharge
					shieldHealth+=1;
					shieldRecharge = 0; // reset time counter for recharge timers
				}
				if (shieldRecharge > 1) {
					shieldAnim.ResetTrigger("Shield Damaged"); // fade back to normal alpha after being damaged
				}
			}
			
			// With weakShield, health is capped at 1 every frame, so recharge cannot rise above
			// it.
			if (shieldHealth > 1 && gameManager.weakShield) { // collect effect
				shieldHealth = 1; // only works for shield strength 3
			}
			
			shieldAnim.SetInteger("ColourNum", chosenCharacter); // set shield animation to the player's colour
			
			Color[] shieldColor = new Color[3]; // array for three colour options when damaged
			shieldColor[0] = new Color(1, 1, 1, 1); // normal unaffected colour
			shieldColor[1] = new Color(0.7f, 0.7f, 0.7f, 1); // grey on first damage
			shieldColor[2] = new Color(0.5f, 0.5f, 0.5f, 1); // darker grey on second damage

			// The shield tint and crack sprite follow health: 3 is white, 2 is light grey with
			// cracks1, 1 is dark grey with red light and cracks2, and 0 hides the light.
			if (shieldHealth == 0) {
				shieldLight.GetComponent<Renderer> ().material.color = new Color (0, 0, 0, 0);
			} else if (shieldHealth == 1 && gameManager.weakShield == false) {
				shield.GetComponent<Renderer> ().material.color = shieldColor [2];
				shieldLight.GetComponent<Renderer> ().material.color = new Color (1, 0, 0, 1);
				shieldCracks.GetComponent<SpriteRenderer> ().sprite = cracks2;
			} else if (shieldHealth == 2) {
				shield.GetComponent<Renderer> ().material.color = shieldColor [1];
				shieldLight.GetComponent<Renderer> ().material.color = new Color (1, 1, 0, 1);
				shieldCracks.GetComponent<SpriteRenderer> ().sprite = cracks1;
			} else if (shieldHealth == 3 || (shieldAnim.GetCurrentAnimatorStateInfo (0).IsName ("ShieldDamage") || gameManager.weakShield)) {
				shield.GetComponent<Renderer> ().material.color = shieldColor [0];
				shieldLight.GetComponent<Renderer> ().material.color = new Color (1, 1, 1, 1);
				shieldCracks.GetComponent<SpriteRenderer> ().sprite = null;
			}
			
			// The shield cannot go up during a burst, or while the beam timer is at 0.5 or above.
			// This covers charging and firing.
			if (shieldButton && burstShotCountdown == 0 && beamCannonTimer < 0.5f) {
				shieldOn = true;
				shield.transform.parent = arm.transform; // hook shield rotation to arm
				shield.transform.localRotation = Quaternion.Euler (0, 0, 0); // align shield direction to arm direction
				shieldCracks.SetActive (true);
				if (shieldHealth > 0) { // still alive; keep shield up and halt player
					shieldCollider1.SetActive (true);
					shieldCollider2.SetActive (true);
					shieldCollider3.SetActive (true);
					// shieldSlide starts at 1 after each drop and grows at 3 units per second to
					// 2. The shield reaches full reach in about 0.33 s.
					if (shieldSlide < 2) { // this operation resets after each shield drop/deploy
						shieldSlide += Time.deltaTime * 3f; // slide the shield outward over time
					}
					if (shieldSlide > 2) {
						shieldSlide = 2;
					}
					shield.transform.localPosition = new Vector3 (shieldSlide, 0, -0.5f);
				} else if (shieldHealth == 0) {
					shieldCracks.SetActive (false);
					shieldCollider1.SetActive (false);
					shieldCollider2.SetActive (false);
					shieldCollider3.SetActive (false);
				}
			} else { // deactivate shield
				// Capture the world rotation only on the frame the shield is released. Later
				// frames reapply that same rotation while it is unparented.
				if (shieldOn == true) { // once only
					convertRot = shield.transform.rotation.eulerAngles; // record state of rotation at the moment the shield is dropped
					shieldOn = false;
				}
				shield.transform.parent = null; // unhook shield to rotate independently
				shield.transform.rotation = Quaternion.Euler (convertRot); // adopt last position when it dropped
				shieldCracks.SetActive (false);
				shieldCollider1.SetActive (false);
				shieldCollider2.SetActive (false);
				shieldCollider3.SetActive (false);
				shieldSlide = 1;
			}

			if (stunDelay > 0) { // do not allow movement while stunned, except when shield is up
				stunDelay -= Time.deltaTime;
			}

			if (stunDelay < 0) { // do not allow movement while stunned, except when shield is up
				stunDelay = 0;
			}

			float moveCheckXVelocity = GetComponent<Rigidbody2D> ().velocity.x / maxSpeed;

			// The factor shrinks with the gap between the wanted speed and the current speed, as
			// fractions of maxSpeed, rounded to 3 decimals. At move 1 and velocity 6 the gap is
			// 0.5, giving 1 - 0.5/1.05 ≈ 0.52. At velocity 0 it gives ≈ 0.05, so ground speed
			// builds up over several frames.
			float moveSpeedFactor = 1.0f - (Mathf.Round ((Mathf.Abs (move - moveCheckXVelocity)) * 1000) / 1000) / 1.05f;
			// find out percentage of speed missing, adjust overall velocity accordingly
			// does not drop velocity below a third
			
			if (moveSpeedFactor > 0.98f) {
				// Gaps below about 0.021 snap the factor to 1, so full speed is reached exactly.
				moveSpeedFactor = 1;
			}
			
			// Velocity is set directly only on the ground and when not stunned. In the air or
			// while stunned, movement uses force instead, below.
			if (grounded && stunDelay == 0 && !shieldOn) {
				GetComponent<Rigidbody2D>().velocity = new Vector2(move * maxSpeed * moveSpeedFactor, GetComponent<Rigidbody2D>().velocity.y); // run on ground
			}

			if (grounded && stunDelay == 0 && shieldOn) { // encumbered by shield
				GetComponent<Rigidbody2D>().velocity = new Vector2(move * maxSpeed * 0.9f * moveSpeedFactor, GetComponent<Rigidbody2D>().velocity.y);
			}

			if (!grounded || (stunDelay > 0)) {

				// Air force is dropped only when it would push further past maxSpeed in the same
				// direction. Steering back stays allowed.
				if (GetComponent<Rigidbody2D>().velocity.x > maxSpeed && move > 0) {
					move = 0; // prevent air movement increasing above ground movement speed
				} else if (GetComponent<Rigidbody2D>().velocity.x < -maxSpeed && move < 0) {
					move = 0;
				}

				GetComponent<Rigidbody2D>().AddForce(new Vector2(move * airMoveImpulse, 0)); // run in air
			}

			// The laser shows while aiming without the shield, or during the beam. A ray that hits
			// nothing leaves the line where it was last set.
			if ((aimButton && !shieldOn) || (beamCannonTimer > 0.5f)) { // if zoom button is pressed

				RaycastHit2D hitSpot = Physics2D.Raycast(bulletOrigin.position, bulletOrigin.transform.TransformDirection(new Vector2(1f, 0f)), 500f, laserBlockers);

				if (hitSpot.collider != null) { // determine shortest trajectory of bullet for laser length

					Debug.DrawLine (bulletOrigin.position, hitSpot.point, Color.red); // enable laser point
					
					laserPointer.SetActive (true); // show laser
					
					laserPointer.GetComponent<LineRenderer> ().SetPosition (0, bulletOrigin.position);
					laserPointer.GetComponent<LineRenderer> ().SetPosition (1, new Vector3 (hitSpot.point.x, hitSpot.point.y, 0));

				}

			} else {
				laserPointer.SetActive (false); // hide laser
			}

			if (aimX != 0 || aimY != 0) {
				// lookTarget stores the negated angle, and the arm uses Euler(-lookTarget). Aim
				// (0, 1) gives lookTarget -90 and an arm z of 90, pointing up.
				lookTarget = new Vector3 (0, 0, Mathf.Atan2 (-aimY, aimX) * 180 / Mathf.PI); // calculate where to rotate aim to (don't check when looking left)
			} else if (aimX == 0 && aimY == 0) {
				// Negating the current angles makes Euler(-lookTarget) reproduce the present
				// rotation, so a centred stick holds the aim.
				lookTarget = -arm.transform.rotation.eulerAngles; // in neutral position, keep rotation where it currently is, 
			}

			// angleCheck is in degrees. At 90 degrees off target, fine aim turns at deltaTime × (1
			// + 9), ten times the base rate.
			var angleCheck = Quaternion.Angle(Quaternion.Euler(-lookTarget), arm.transform.rotation); // fine aim speed increases as much as 10x if rotation is over 90degs from 0
			// During the beam, the first 1 s of charge turns slowly at rate 0.5. The firing window
			// turns slower still, at 0.1.
			if (beamCannonTimer < beamCannonLimit && beamCannonTimer > 3f) { // slow sweeping action during beam firing
				arm.transform.rotation = Quaternion.Slerp (arm.transform.rotation, Quaternion.Euler(-lookTarget), Time.deltaTime * 0.5f); // slower rotation when beam cannon active
			} else if (beamCannonTimer < 3f && beamCannonTimer > 1.5f) {
				arm.transform.rotation = Quaternion.Slerp (arm.transform.rotation, Quaternion.Euler(-lookTarget), Time.deltaTime * 0.1f);
			} else if (!shieldOn && !aimButton) {
				arm.transform.rotation = Quaternion.Euler (-lookTarget); // snap
			} else if (!shieldOn && aimButton) {
				arm.transform.rotation = Quaternion.Slerp(arm.transform.rotation, Quaternion.Euler(-lookTarget), Time.deltaTime * (fineAimSpeed + (angleCheck/10))); // gradual rotation
			} else if (shieldOn) {
				arm.transform.rotation = Quaternion.Slerp(arm.transform.rotation, Quaternion.Euler(-lookTarget), Time.deltaTime * shieldAimSpeed); // gradual rotation
			}

			// With cooldown reset to 0 on a jump, the > 0 test below passes again one frame later.
			jumpCooldown += Time.deltaTime; // wait this amount of time before a double jump can be used
			
			if (grounded) { // reload double jump, track delayed jump
				doubleJumpReady = true;
				// Coyote time: a normal jump is still allowed for 0.15 s after walking off a
				// ledge.
				delayedJumpChance = 0.15f;
			}
			if (grounded == false && delayedJumpChance > 0) {
				delayedJumpChance -= Time.deltaTime;
			}

			// A double jump also needs jumpCancelTimer below 0.9. That is at least 0.1 s after the
			// last jump, since the timer starts at 1 and falls by 1 per second.
			if (grounded || ((doubleJumpActive && doubleJumpReady == true && jumpCancelTimer < 0.9)
			                 || (delayedJumpChance > 0))) { // if double jump is unlocked and jump is requested a short time after leaving a platform
				if (jumpButtonPressed == true) {
					
					if (jumpCooldown > 0f) {
						jumpCooldown = 0;
						
						if (grounded == false && delayedJumpChance <= 0) { // allow if just off the ground, or if double jump is enabled - reset velocity
							// Zeroing vertical speed gives the double jump the same height whether
							// the player is rising or falling.
							GetComponent<Rigidbody2D> ().velocity = new Vector2 (moveRaw * maxSpeed, 0); // remove velocity built up during air movement, usually from removing rocket thrust under double jump
							doubleJumpReady = false; // remove pseudo double jump when walking off ledge
							jumpAudioSource.GetComponent<AudioSource> ().pitch = 1.0f;
							jumpAudioSource.GetComponent<AudioSource> ().volume = 0.6f * VolumeSFX;
							jumpAudioSource.GetComponent<AudioSource> ().clip = jumpSFX2;
							boostJet.SetTrigger ("Boost");
						} else {
							jumpAudioSource.GetComponent<AudioSource> ().pitch = 0.8f;
							jumpAudioSource.GetComponent<AudioSource> ().volume = 0.4f * VolumeSFX;
							jumpAudioSource.GetComponent<AudioSource> ().clip = jumpSFX1;
							// A ground or coyote jump spends the coyote window, so the next
							// airborne press becomes the double jump.
							delayedJumpChance = 0; // only one delayed jump allowed
						}
						
						legAnim.SetBool ("Grounded", false); // apply jump animation
						legAnim.SetTrigger ("JumpTrigger");
						
						GetComponent<Rigidbody2D> ().AddForce (new Vector2 (0, jumpForce)); // actually add the upwards force
						
						jumpCancelTimer = 1;
						
						jumpAudioSource.GetComponent<AudioSource> ().Play ();
					}
				}
			}
			
			// Releasing jump while still rising in the first 0.2 s cuts the jump. At timer 0.9 the
			// added force is 22000 × -0.45 = -9900.
			if (jumpCancelTimer > 0.8f && grounded == false) { // cancel portion of jump based on time remaining of jump
				if (GetComponent<Rigidbody2D> ().velocity.y > 0) {
					if (jumpButtonReleased) { // player is ascending only when releasing jump
						GetComponent<Rigidbody2D> ().AddForce (new Vector2 (0, jumpForce * (jumpCancelTimer * -0.5f)));
					}
				}
			}
			
			jumpCancelTimer -= 1 * Time.deltaTime; // fall back if jump is let go for every frame only

			// Extra gravity scales with frame time. It is 1.5 times stronger while falling and
			// stops once descent reaches 24.
			if (grounded == false) {
				if (GetComponent<Rigidbody2D> ().velocity.y > -maxFallSpeed) { // cap descent speed
					if (GetComponent<Rigidbody2D> ().velocity.y >= 0) {
						GetComponent<Rigidbody2D> ().AddForce (new Vector2 (0, -gravityForce * Time.deltaTime)); // gravity
					} else {
						GetComponent<Rigidbody2D> ().AddForce (new Vector2 (0, -gravityForce * 1.5f * Time.deltaTime)); // stronger gravity when falling
					}
				}
			}

			if (beamCannonTimer < 3f && beamCannonTimer > 1.5f) { // launch into the air
				// Velocity is overwritten every frame of the firing window, so the player hovers
				// with a slight upward drift.
				GetComponent<Rigidbody2D> ().velocity = new Vector2 (0, 0.7f);
			}

			// Permanent powers refill only when no other power is pending or running, so the two
			// never stack.
			if (gameManager.permanentBigShot == true && burstShotReady == false && beamCannonReady == false
				&& burstShotCountdown == 0 && beamCannonTimer == 0) { // allow unlimited big shots
				bigShotReady = true;
			}
				
			if (gameManager.permanentBurstShot == true && bigShotReady == false && beamCannonReady == false
				&& burstShotCountdown == 0 && beamCannonTimer == 0) { // allow unlimited burst shots
				burstShotReady = true;
			}
			
			if (gameManager.afterYouMod) {

				// whoCanFire is 1-based while playerNum is 0-based.
				if (gameManager.whoCanFire == playerNum + 1) { // only allow pressing fire when given the right to fire
					canFire = true;
				} else {
					canFire = false;
				}

				if (fireButton && !shieldOn && canFire && gameManager.guiMode != "Paused" &&
					burstShotCountdown == 0 && beamCannonTimer == 0) {

					if (burstShotReady == true) { // activate burst shot mode
						burstShotReady = false;
						// Burst sets 3 and Shoot fires at once with it, so the first shot is part
						// of the burst. Two more follow 0.15 s apart.
						burstShotCountdown = 3;
					}

					if (beamCannonReady == true) {
						beamCannonReady = false;
						// Beam schedule, counting down from 4: above 3 it charges, from 3 to 1.5
						// it fires, and below 1.5 it cleans up once and sets 0.
						beamCannonTimer = beamCannonLimit;
						if (shootAudioSource.isPlaying) {
							shootAudioSource.Stop();
						}
					} else {
						Shoot (); // launch bullet towards aim target with recoil knockback on the player
					}
				}
			
			} else if (!gameManager.afterYouMod) {

				// Shoot resets this to 0, so without after-you mode shots are at least 1.5 s
				// apart.
				fireDelay += Time.deltaTime; // wait time after overheat has recovered before next fire
				
				if (fireButton && !shieldOn && fireDelay >= fireDelayLimit && gameManager.guiMode != "Paused" &&
					burstShotCountdown == 0 && beamCannonTimer == 0) { // weapon can fire, but wait until hold delay is over
					
					if (burstShotReady == true) {
						burstShotReady = false;
						burstShotCountdown = 3;
					}

					if (beamCannonReady == true) {
						beamCannonReady = false;
						beamCannonTimer = beamCannonLimit;
						if (shootAudioSource.isPlaying) {
							shootAudioSource.Stop();
						}
					} else {
						Shoot ();
					}
				
				}
				
			}

			if (burstShotCountdown > 0) { // delay on each shot of 3 shot burst
				burstShotDelayTime += Time.deltaTime;
				if (burstShotDelayTime > 0.15f) {
					Shoot (); // burst shot
					burstShotDelayTime = 0;
				}
			}

			if (beamCannonTimer > 0) {
				FireBeamCannon ();
			} else {
				beamCannonTimer = 0; // fallback
			}

			// With overheatMod, canFire is forced on every frame, so the overheat timer always
			// runs.
			if (gameManager.overheatMod) { // can always fire - mod off
				canFire = true;
			}

			if (canFire) {

				// The timer grows only while firing is allowed. Each shot resets it, so holding
				// fire without shooting leads to a warning at 4 s and death at 8 s.
				overheatTimer += Time.deltaTime;

			}

			if (overheatTimer >= 4 && !overheatAudioSource.GetComponent<AudioSource>().isPlaying) { // only play overheat sound once at 4 secs
				overheatAudioSource.GetComponent<AudioSource>().Play();
			}

			if (overheatTimer > 8) {

				canFire = false;

				// whoFiredLast is 1-based.
				gameManager.whoFiredLast = playerNum + 1; // remember who caused overheat
				gameManager.fireDelay = 3;

				overheatTimer = 0; // max timer - kill player

				Die();

			}
			
			// The arm angle rounded to whole degrees indexes the sprite tables, 0 to 359. 359.6
			// rounds to 360, which wraps to 0.
			int roundedRotation = Mathf.RoundToInt(arm.transform.localEulerAngles.z);
			if (roundedRotation == 360) {
				roundedRotation = 0;
			}
			
			if (!shieldOn) {
				body.GetComponent<SpriteRenderer>().sprite = TorsoOffSprites[chosenCharacter].character[roundedRotation];
				shieldLight.GetComponent<SpriteRenderer>().sprite = TorsoShieldLights[chosenCharacter].character[roundedRotation];
			} else if (shieldOn) {
				body.GetComponent<SpriteRenderer>().sprite = TorsoShieldArmSprites[chosenCharacter].character[roundedRotation];
				shieldLight.GetComponent<SpriteRenderer>().sprite = TorsoShieldLights[chosenCharacter].character[roundedRotation+360];
			}

			/// gun light animation section

			int gunLightFrameOffset = colorAdjustGunLightNum;

			// The beam always uses the 720 block of gun light frames, whatever the player's
			// colour.
			if (beamCannonReady || beamCannonTimer > 0) { // beam cannon is red only
				gunLightFrameOffset = 720;
			}

			gunLight.GetComponent<SpriteRenderer>().sprite = gunLightFrames[roundedRotation+gunLightFrameOffset];
			
			if (gameManager.overheatMod) { // show the gunlight always
				if (fireDelay >= fireDelayLimit && !shieldOn && body.activeInHierarchy == true) {
					gunLight.SetActive(true);
				} else {
					gunLight.SetActive(false);
				}
			}

			if (!gameManager.overheatMod) { // show the gunlight continuously unless it's in the fire delay
				if ((canFire || fireDelay >= fireDelayLimit) && !shieldOn && body.activeInHierarchy == true) {
					gunLight.SetActive(true);	
				} else {
					gunLight.SetActive(false);
				}
			}

			// Four half-second red flashes, starting at 4, 5, 6 and 7 s, count down to the death
			// at 8 s.
			if ((overheatTimer > 4f && overheatTimer < 4.5) ||
				(overheatTimer > 5f && overheatTimer < 5.5) ||
				(overheatTimer > 6f && overheatTimer < 6.5) ||
				(overheatTimer > 7f && overheatTimer < 7.5)) {
				
				gunLight.GetComponent<Renderer>().material.color = Color.red;
				
			} else if (bigShotReady) {
				gunLight.GetComponent<Renderer>().material.color = Color.white;
			} else if (beamCannonReady || beamCannonTimer > 0) {
				gunLight.GetComponent<Renderer>().material.color = Color.red;
			} else {
				gunLight.GetComponent<Renderer>().material.color = Color.white;
			}

			if (bigShotReady || burstShotReady || beamCannonReady) { // flash
				
				Color currColor = gunLight.GetComponent<Renderer>().material.color;
				
				float flickerTimes = 1;

				if (burstShotReady) { // flicker power up mode twice as fast
					flickerTimes = 2;
				} else if (beamCannonReady) {
					flickerTimes = 5;
				}
				
				// The flicker value runs from 0 to 2 and back to 0, and its alpha loss is a
				// triangle wave. Cycles last 0.5 s for big shot, 0.25 s for burst and 0.1 s for
				// beam.
				gunLightFlicker+=Time.deltaTime * 4 * flickerTimes;
				
				if (gunLightFlicker > 2) {
					gunLightFlicker = 0;
				}
				
				if (gunLightFlicker < 1) {
					gunLight.GetComponent<Renderer>().material.color = currColor - new Color (0, 0, 0, gunLightFlicker);
				} else if (gunLightFlicker > 1) {
					gunLight.GetComponent<Renderer>().material.color = currColor - new Color (0, 0, 0, 2 - gunLightFlicker);
				}
			}

			if (burstShotCountdown > 0) {
				gunLight.SetActive(true);
			}

			// The arm's world angle sets facing: under 90 or over 270 faces right, between them
			// faces left. Exactly 90 or 270 keeps the previous facing.
			if (arm.transform.rotation.eulerAngles.z < 90 || arm.transform.rotation.eulerAngles.z > 270) {
				if (facingRight == false) {
					facingRight = true;
				}
			}

			if (arm.transform.rotation.eulerAngles.z > 90) {
				if (arm.transform.rotation.eulerAngles.z < 270) {
					if (facingRight == true) {
						facingRight = false;
					}
				}
			}
			
			if (repulsorTimeout > 0 || gameManager.permanentRepulsor == true) { // hold down powerup bonus time
				
				float shieldStretch;
				
				if (SystemInfo.graphicsDeviceType == UnityEngine.Rendering.GraphicsDeviceType.Direct3D11
				    || SystemInfo.graphicsDeviceType == UnityEngine.Rendering.GraphicsDeviceType.Direct3D12) {
					shieldStretch = 40; // use higher values when graphics can support better stretching
				} else {
					shieldStretch = 20;
				}
				
				// In the last 4 s the distortion shrinks linearly. At 2 s left, 40 becomes 20.
				if (repulsorTimeout < 4) { // set shield stretch based on how long left on powerup // higher shield stretch means bigger shape
					shieldStretch *= repulsorTimeout/4f;
				}
				
				repulsorPowerup.GetComponent<SpriteRenderer>().material.SetFloat("_BumpAmt", shieldStretch); // fade out over last few seconds
				
				if (gameManager.permanentRepulsor == true) {
					// A permanent repulsor pins the timeout at 100, so it never expires.
					repulsorTimeout = 100f;
				} else {
					repulsorTimeout -= Time.deltaTime;
				}
				
				repulsorPowerup.SetActive(true);
				
				Collider2D[] enemyAffectedByRepulsor;
				
				enemyAffectedByRepulsor = Physics2D.OverlapCircleAll(repulsorPowerup.transform.position, 4.0f, repulsorEnemyAffectedLayers);
				
				if (enemyAffectedByRepulsor.Length > 0) {
					for (int iObj = 0; iObj < enemyAffectedByRepulsor.Length; iObj++) {
						if (enemyAffectedByRepulsor[iObj].tag == "Bullet") {
							// push bullets within the bubble outward
							
							Vector2 awayFromRepulserForce = new Vector2(enemyAffectedByRepulsor[iObj].transform.position.x - repulsorPowerup.transform.position.x, enemyAffectedByRepulsor[iObj].transform.position.y - repulsorPowerup.transform.position.y);
							
							awayFromRepulserForce = awayFromRepulserForce.normalized; // normalise so force direction is always outward, don't care about the distance between center of repulsor and edge of affected area
							
							// Fast bullets are pushed in proportion to their speed. At speed 60
							// the force is 4800, against a flat 400 for slower ones.
							if (enemyAffectedByRepulsor[iObj].GetComponent<Rigidbody2D>().velocity.magnitude > 30) { // bullet has forces acting on it that are big, counter with a bigger repulsion
								
								float strengthForce = enemyAffectedByRepulsor[iObj].GetComponent<Rigidbody2D>().velocity.magnitude * 80f;
								enemyAffectedByRepulsor[iObj].GetComponent<Rigidbody2D>().AddForce(awayFromRepulserForce* strengthForce);
								
							} else {
								
								enemyAffectedByRepulsor[iObj].GetComponent<Rigidbody2D>().AddForce(awayFromRepulserForce * 400);
								
							}
						}
					}
				}
				
				// Unscaled time keeps the bubble animating when time is scaled. It steps every
				// 0.02 s, and repulsorSpriteFrames must be at least as long as
				// repulsorNormalFrames, since both use the same index.
				repulsorFrameTimer += Time.unscaledDeltaTime;
				if (repulsorFrameTimer > 0.02f) {
					repulsorFrameTimer = 0;
					repulsorCurrentFrame++;
					if (repulsorCurrentFrame == repulsorNormalFrames.Length) {
						repulsorCurrentFrame = 0;
					}

					repulsorPowerup.GetComponent<SpriteRenderer>().material.SetTexture("_BumpMap", repulsorNormalFrames[repulsorCurrentFrame]);

					repulsorSpriteObject.GetComponent<SpriteRenderer>().sprite = repulsorSpriteFrames[repulsorCurrentFrame];
				}
				
			} else {
				repulsorPowerup.SetActive(false);
			}
			
			legAnim.SetBool("LookRight", facingRight);
			legAnim.SetFloat("Speed", move);
			legAnim.SetBool("Grounded", grounded);
			legAnim.SetFloat("vSpeed", GetComponent<Rigidbody2D>().velocity.y);
			if (shieldHealth > 0) {
				shieldAnim.SetBool("Shield Activated", shieldOn);
			} else if (shieldHealth == 0) {
				shieldAnim.SetBool("Shield Activated", false);
			}

			if (legAnim.GetCurrentAnimatorStateInfo(0).IsName("WalkRight") || legAnim.GetCurrentAnimatorStateInfo(0).IsName("WalkLeftReverse")) {
				// Walk animation speed follows stick strength: move 1 gives 1.0 and move 0.3 gives
				// 0.65. Reverse states use -move.
				legAnim.speed = 0.5f + (move / 2);
			} else if (legAnim.GetCurrentAnimatorStateInfo(0).IsName("WalkRightReverse") || legAnim.GetCurrentAnimatorStateInfo(0).IsName("WalkLeft")) {
				legAnim.speed = 0.5f + ((-move) / 2);
			} else {
				legAnim.speed = 1;
			}

			// Permanent powers show no icon. Only timed or single-use ones do.
			if ((bigShotReady && gameManager.permanentBigShot == false) ||
				(burstShotReady && gameManager.permanentBurstShot == false) ||
				beamCannonReady ||
				(repulsorTimeout > 0 && gameManager.permanentRepulsor == false)) { // show one of the powerups
				
				gameManager.playerIconPics[playerNum].transform.localPosition = new Vector3(-0.95f, 0, 0.37f); // just use first pic - scale later

				gameManager.playerPowerupGUIPic[playerNum].transform.localPosition = new Vector3(-0.95f, -0.1f, 0.34f);

				gameManager.playerPowerupGUIPic[playerNum].SetActive(true);
				gameManager.playerPowerupGUITimer[playerNum].SetActive(false);
				
				if (bigShotReady && gameManager.permanentBigShot == false) { // big shot
					gameManager.playerPowerupGUIPic[playerNum].GetComponent<Animator>().SetTrigger("BigShotReady");
				} else if (burstShotReady && gameManager.permanentBurstShot == false) { // burst shot
					gameManager.playerPowerupGUIPic[playerNum].GetComponent<Animator>().SetTrigger("BurstShotReady");
				} else if (beamCannonReady) {
					gameManager.playerPowerupGUIPic[playerNum].GetComponent<Animator>().SetTrigger("BeamCannonReady");
					gameManager.playerPowerupGUIPic[playerNum].transform.localPosition = new Vector3(-0.95f, 0.1f, 0.34f);
				} else if (repulsorTimeout > 0 && gameManager.permanentRepulsor == false) { // repulsor
					gameManager.playerPowerupGUIPic[playerNum].GetComponent<Animator>().SetTrigger("RepulsorReady");
					gameManager.playerPowerupGUIPic[playerNum].transform.localPosition = new Vector3(-0.95f, 0.1f, 0.34f);
					gameManager.playerPowerupGUITimer[playerNum].SetActive(true);
					int timeLeft = Mathf.FloorToInt(repulsorTimeout);
					gameManager.playerPowerupGUITimer[playerNum].GetComponent<TextMesh>().text = timeLeft.ToString();
				}
				
			} else {
				gameManager.playerIconPics[playerNum].transform.localPosition = new Vector3(-0.95f, 0, 0.34f); // just use first pic - scale later
				gameManager.playerPowerupGUIPic[playerNum].SetActive(false);
				gameManager.playerPowerupGUITimer[playerNum].SetActive(false);
			}
		} else if (gameManager.guiMode == "MatchOver") {
			repulsorPowerup.GetComponent<SpriteRenderer>().sortingOrder = 0; // move repulsor bubble back down again
		}
	}
	
	/// <summary>
	/// Fires one pooled bullet along bulletOrigin's local x, then applies sound, shake, turn and
	/// overheat bookkeeping and recoil.
	/// </summary>
	void Shoot ()
	{

		RaycastHit2D wallBlock = Physics2D.Raycast(bulletOrigin.position, bulletOrigin.transform.TransformDirection(new Vector2(1f, 0f)), 500f, bulletStartBlockers);
		
		bool shootingSelfForPractice = false;
		
		// A ray that first meets this player's own body does not count as starting inside a wall.
		if (((wallBlock.collider.gameObject.tag == "Player1" && playerNum == 0)
		     || (wallBlock.collider.gameObject.tag == "Player2" && playerNum == 1)
		     || (wallBlock.collider.gameObject.tag == "Player3" && playerNum == 2)
		     || (wallBlock.collider.gameObject.tag == "Player4" && playerNum == 3))) {
			shootingSelfForPractice = true;
		}
		
		Vector3 bulletStartPosition;
		// Distance 0 means the ray started inside a blocker. A big shot then starts at the
		// player's centre.
		if (wallBlock.distance == 0 && shootingSelfForPractice == false && bigShotReady == true) { // big shot fix for start position, raycast can't stop on own player to detect hit
			bulletStartPosition = gameObject.transform.position;
		} else if (wallBlock.distance == 0 && shootingSelfForPractice == false && bigShotReady == false) { // allow firing from inside wall
			// A normal shot starts 1 local unit back, toward the player. bulletOrigin is restored
			// right after, so later rays are unchanged.
			bulletOrigin.transform.localPosition -= new Vector3(1, 0, 0);
			bulletStartPosition = bulletOrigin.position;
			bulletOrigin.transform.localPosition += new Vector3(1, 0, 0); // move it back to front of player after getting new bullet position
		} else {
			bulletStartPosition = bulletOrigin.position; // no bounds to force fix - allow shooting through players
		}
		
		// If every pooled bullet is active, no bullet spawns, but the sound, shot count, turn
		// state and recoil below still apply.
		for (int iObj = 0; iObj < gameManager.bulletPool.Count; iObj++) {
			if (gameManager.bulletPool[iObj].activeInHierarchy == false) { // find available bullet
				
				GameObject bulletTemp = gameManager.bulletPool[iObj]; // create, then modify if big shot - can't access the game object from inside the funtion
				
				bulletTemp.transform.position = bulletStartPosition; // place bullet at its start position
				
				bulletTemp.GetComponent<BulletController>().firingPlayer = playerNum; // record which player is firing this bullet
				
				bulletTemp.SetActive(true);
				
				shootAudioSource.clip = gunfireSound; // go back to regular gunfire sound in case the big shot sound was used
				
				if (bigShotReady == true) { // special bigShot characteristics - firingPlayer set as normal since it is needed to show who the last player was who was given points
					bulletTemp.GetComponent<BulletController>().bulletColour = chosenCharacter+4; // shift colour number +4 up to sprite animation list for a bigShot
					bulletTemp.layer = 17; // change layer from 16 to 17 to prevent powered up bullets from bouncing off player hitboxes on big shots
					bulletTemp.GetComponent<BulletController>().isBigShot = true;
					bulletTemp.GetComponent<BulletController>().bounceLimit*=2; // enough to bounce around the screen
					bulletTemp.GetComponent<Rigidbody2D>().mass = 200; // heavier bullet
					bulletTemp.GetComponent<CircleCollider2D>().radius = 0.92f; // wider bullet
					bigShotReady = false; // only one shot per pickup
					mainCamera.GetComponent<ScreenShake>().magnitude+=0.2f; // stronger shake
					mainCamera.GetComponent<ScreenShake>().duration+=0.3f; // longer tremble
					shootAudioSource.pitch = 0.5f; // set sample for bigger shot sound
					shootAudioSource.volume = 0.9f;
					// A big shot flies at half speed, 30, and carries much less recoil than its
					// mass suggests.
					bulletTemp.GetComponent<Rigidbody2D>().velocity = bulletOrigin.transform.TransformDirection(new Vector2(1f, 0f) * (bulletSpeed/2));
					recoil = 150;
				} else if (burstShotCountdown > 0) {
					bulletTemp.GetComponent<BulletController>().bulletColour = chosenCharacter;
					bulletTemp.layer = 10;
					mainCamera.GetComponent<ScreenShake>().magnitude = 0.1f;
					mainCamera.GetComponent<ScreenShake>().duration = 0.3f;
					// Burst pitch rises per shot: countdown 3, 2 and 1 give 1.0, 1.1 and 1.2.
					shootAudioSource.pitch = 1.0f + ((3 - burstShotCountdown) * 0.1f);
					shootAudioSource.volume = 0.75f;
					bulletTemp.GetComponent<Rigidbody2D>().velocity = bulletOrigin.transform.TransformDirection(new Vector2(1f, 0f) * bulletSpeed);
					recoil = 60;
					burstShotCountdown--;
				} else { // default settings
					bulletTemp.GetComponent<BulletController>().bulletColour = chosenCharacter;
					bulletTemp.layer = 10;
					mainCamera.GetComponent<ScreenShake>().magnitude = 0.1f;
					mainCamera.GetComponent<ScreenShake>().duration = 0.3f;
					shootAudioSource.pitch = UnityEngine.Random.Range (1.0f, 1.2f);
					shootAudioSource.volume = 0.8f;
					bulletTemp.GetComponent<Rigidbody2D>().velocity = bulletOrigin.transform.TransformDirection(new Vector2(1f, 0f) * bulletSpeed);
					recoil = 80;
				}

				bulletTemp.GetComponent<BulletController>().AdjustColours(); // use colour index to apply to sprites
				
				bulletTemp.GetComponent<BulletController>().IgnoreCollider(GetComponent<Collider2D>()); // stop shooting yourself

				break;
			}
		}

		shootAudioSource.PlayOneShot (gunfireSound);
		mainCamera.GetComponent<ScreenShake>().ShakeStart();
		gameManager.numShotsFired[playerNum]++;
		gameManager.whoFiredLast = playerNum + 1; // also get this to calculate the spawn position after the firing player
		
		// The shared delay is 1 after a shot and 3 after an overheat death.
		gameManager.fireDelay = 1; // stop other players firing too
		
		canFire = false; // stop firing after every shot until fire delay is over and trigger is pressed again
		fireDelay = 0; // meter time after fire, can't fire all time
		overheatTimer = 0;
		overheatAudioSource.GetComponent<AudioSource> ().Stop ();
		
		// Recoil is an impulse along the line from bulletOrigin back to the player. Its size is
		// that distance times 150, 60 or 80.
		Vector3 delta = transform.position - bulletOrigin.position; // add recoil knockback - push player away from bullet start direction
		GetComponent<Rigidbody2D>().AddForce(delta * recoil, ForceMode2D.Impulse);
	}

	/// <summary>
	/// Runs the beam from the countdown set when it is triggered. Each call lowers the timer by one
	/// frame's time, so it must be called once per frame while the timer is positive.
	/// </summary>
	public void FireBeamCannon () {

		beamCannonTimer -= Time.deltaTime;

		if (beamCannonTimer > 3) { // exhaust noise building

			muzzleEffects.SetBool("BeamCharge", true);

			if (shootAudioSource.isPlaying == false) { // play noise until beam is activated
				shootAudioSource.pitch = 1.0f;
				shootAudioSource.volume = 0.8f;
				shootAudioSource.clip = beamSound;
				shootAudioSource.Play ();
			}

		} else if (beamCannonTimer < 3 && beamCannonTimer > 1.5f) { // fire lasers for one second

			muzzleEffects.SetBool("BeamCharge", false);

			beamStart.GetComponent<Renderer>().enabled = true;
			beamEnd.GetComponent<Renderer>().enabled = true;
			beamEnd.GetComponent<DeathBeamBehaviour>().beamActive = true;
			beamEnd.GetComponent<DeathBeamBehaviour>().spawningPlayerNum = playerNum; // the end piece deals this player's damage too

			mainCamera.GetComponent<ScreenShake>().magnitude = 0.2f;
			mainCamera.GetComponent<ScreenShake>().duration = 2f; // longer trembling
			mainCamera.GetComponent<ScreenShake>().ShakeStart();

			// Disabled colliders are also skipped by the raycasts below, so the beam cannot
			// measure itself.
			beamEnd.GetComponent<Collider2D> ().enabled = false; // disable beam damage while calculating beam length

			foreach (GameObject piece in beamMid) {
				piece.GetComponent<Collider2D>().enabled = false;
			}

			// figure out where the end of the beam needs to be

			float raycastDistance = 500f;

			// Rays 0.3 above and below the centre catch thin obstacles the centre ray would miss.
			// The shortest of the three hits sets the beam length.
			topBeamPos = bulletOrigin.transform.position + bulletOrigin.up * 0.3f;

			bottomBeamPos = bulletOrigin.transform.position + bulletOrigin.up * -0.3f;

			RaycastHit2D topHitSpot = Physics2D.Raycast (topBeamPos, 
			                                             bulletOrigin.transform.TransformDirection (new Vector2 (1f, 0f)), 
			                                             raycastDistance, 
			                                             laserBlockers);

			Debug.DrawLine (topBeamPos, topHitSpot.point, Color.red);

			RaycastHit2D bottomHitSpot = Physics2D.Raycast (bottomBeamPos, 
			                                                bulletOrigin.transform.TransformDirection (new Vector2 (1f, 0f)), 
			                                                raycastDistance, 
			                                                laserBlockers);

			Debug.DrawLine (bottomBeamPos, bottomHitSpot.point, Color.red);

			RaycastHit2D hitSpot = Physics2D.Raycast (bulletOrigin.position, 
			                                          bulletOrigin.transform.TransformDirection (new Vector2 (1f, 0f)), 
			                                          raycastDistance, 
			                                          laserBlockers);

			Debug.DrawLine (bulletOrigin.position, hitSpot.point, Color.red);

			float shortestDistanceToImpact = raycastDistance;

			Collider2D shieldCollider = null; // store who is hit after beamEnd collider is switched back on
			Collider2D breakableCollider = null;

			if (hitSpot.collider != null) {

				shortestDistanceToImpact = Vector2.Distance(hitSpot.point, bulletOrigin.transform.position);

				if (hitSpot.collider.gameObject.layer == 11) { // shield layer

					shieldCollider = hitSpot.collider;

				} else if (hitSpot.collider.gameObject.tag == "Block") { // breakable block

					breakableCollider = hitSpot.collider;
				}
			}

			if (topHitSpot.collider != null) {

				float topHitDistanceToImpact = Vector2.Distance(topHitSpot.point, topBeamPos);

				if (topHitDistanceToImpact < shortestDistanceToImpact) {

					shortestDistanceToImpact = topHitDistanceToImpact;

					if (topHitSpot.collider.gameObject.layer == 11) {
						
						shieldCollider = topHitSpot.collider;
						breakableCollider = null;

					} else if (topHitSpot.collider.gameObject.tag == "Block") {

						breakableCollider = topHitSpot.collider;
						shieldCollider = null;
					}
				}
			}

			if (bottomHitSpot.collider != null) {
				
				float bottomHitDistanceToImpact = Vector2.Distance(bottomHitSpot.point, bottomBeamPos);
				
				if (bottomHitDistanceToImpact < shortestDistanceToImpact) {
					
					shortestDistanceToImpact = bottomHitDistanceToImpact;
					
					if (bottomHitSpot.collider.gameObject.layer == 11) {
						
						shieldCollider = bottomHitSpot.collider;
						breakableCollider = null;
						
					} else if (bottomHitSpot.collider.gameObject.tag == "Block") {
						
						breakableCollider = bottomHitSpot.collider;
						shieldCollider = null;
					}
				}
			}

			// Whichever is hit is called every frame of the firing window, not once.
			if (shieldCollider != null) { // only disregard shield if closer than other possibilities
				
				shieldCollider.gameObject.GetComponentInParent<ShieldController>().ShieldCollision();

			} else if (breakableCollider != null) {
				
				breakableCollider.gameObject.GetComponent<BreakableBlockController>().BlockHit();

			}

			beamEnd.GetComponent<Collider2D> ().enabled = true; // enable beam damage again

			foreach (GameObject piece in beamMid) {
				piece.GetComponent<Collider2D>().enabled = true;
			}

			float midPartLength = 2.56f;
			float midPartBuffer = 1.75f;

			// Example: impact at 12 gives round(10.25 / 2.56) = 4. Parts 0 to 4 are shown, since
			// only indices above 4 are hidden. The overshoot is 4 × 2.56 + 1.75 + 1.28 - 12 =
			// 1.27.
			int numMidPartsActive = Mathf.RoundToInt((shortestDistanceToImpact - midPartBuffer) / midPartLength); // amount of mid parts needed to fill beam
			float lengthOfMidPartOutsideBeam = numMidPartsActive * midPartLength + midPartBuffer + (midPartLength/2) - shortestDistanceToImpact; // determine size of final mid part to meet end - based on how much extra length is over last whole part

			// There are only beamMid.Length parts. With 10 parts, centres stop at 1.75 + 9 × 2.56
			// = 24.79, so longer beams are not filled past there.
			for (int i = 0; i < beamMid.Length; i++) {

				if (i > numMidPartsActive) {
					beamMid[i].GetComponent<DeathBeamBehaviour>().beamActive = false;
					beamMid[i].GetComponent<Renderer>().enabled = false;
				} else {
					beamMid[i].GetComponent<DeathBeamBehaviour>().spawningPlayerNum = playerNum; // assign this player as the one who is dealing damage
					beamMid[i].GetComponent<DeathBeamBehaviour>().beamActive = true;
					beamMid[i].GetComponent<Renderer>().enabled = true;
					beamMid[i].transform.localPosition = new Vector3(midPartBuffer + (midPartLength*i), 0, -1.5f);
					beamMid[i].transform.localScale = new Vector3 (0.5f, 0.2f, 0.2f);
					if (i == numMidPartsActive) { // for the final mid part, adjust scale and position to fit the gap left
						// The last part shrinks by the overshoot's share of one part length and
						// shifts back by half of it. In the example that is 0.496 × beamMidScale,
						// moved 0.635 back.
						beamMid[i].transform.localScale = new Vector3 (0.5f - (beamMidScale * (lengthOfMidPartOutsideBeam / midPartLength)), 0.2f, 0.2f);
						beamMid[i].transform.localPosition += new Vector3 (-lengthOfMidPartOutsideBeam/2, 0, 0);
					}
				}
			}

			beamEnd.transform.localPosition = new Vector3 (shortestDistanceToImpact, 0, -1.52f);

		} else if (beamCannonTimer < 1.5f) { // clean up
			
			// Reached once per beam, because the timer is set to 0 at the end and Update stops
			// calling this. The beam counts as one shot.
			beamCannonReady = false;
			beamStart.GetComponent<Renderer>().enabled = false;
			beamEnd.GetComponent<DeathBeamBehaviour>().beamActive = false;
			beamEnd.GetComponent<Renderer>().enabled = false;
			beamEnd.GetComponent<Collider2D> ().enabled = false;
			
			foreach (GameObject piece in beamMid) {
				piece.GetComponent<DeathBeamBehaviour>().beamActive = false;
				piece.GetComponent<Renderer>().enabled = false;
				piece.GetComponent<Collider2D>().enabled = false;
			}

			gameManager.numShotsFired[playerNum]++;
			gameManager.whoFiredLast = playerNum + 1; // also get this to calculate the spawn position after the firing player
			
			gameManager.fireDelay = 1; // stop other players firing too
			
			canFire = false; // stop firing after every shot until fire delay is over and trigger is pressed again
			fireDelay = 0; // meter time after fire, can't fire all time
			overheatTimer = 0;
			overheatAudioSource.GetComponent<AudioSource> ().Stop ();

			beamCannonTimer = 0;
		}
	}
	
	
	/// <summary>
	/// Called by DeathZone, overheat and others. It must leave all power and shield state reset,
	/// because a respawn restores only visuals and position.
	/// </summary>
	public void Die () { // deactivate non essential components to show the player has been beaten without destroying it until respawn
		
		if (holdingFlag) {
			holdingFlag = false; // remove flag when dead
			GameObject flagObject = GameObject.Find("Flag");
			flagObject.GetComponent<FlagController>().controllingPlayer = 0;
		}

		showArrow = false;
		
		overheatTimer = 0;
		doubleJumpReady = true;
		bigShotReady = false;
		burstShotReady = false;
		burstShotCountdown = 0;
		burstShotDelayTime = 0;
		repulsorTimeout = 0;
		repulsorPowerup.SetActive(false);
		
		gameManager.playerPowerupGUITimer[playerNum].SetActive(false);

		overheatAudioSource.GetComponent<AudioSource>().Stop(); // overheat beep sample pause
		
		Instantiate(charExplosion[chosenCharacter], gameObject.transform.position, gameObject.transform.rotation);
		
		mainCamera.GetComponent<ScreenShake>().magnitude+=0.3f;
		mainCamera.GetComponent<ScreenShake>().duration+=0.3f;
		mainCamera.GetComponent<ScreenShake>().ShakeStart();

		// Layer 13 is the dead players layer and layer 8 is used during respawn. Both numbers must
		// match the project's layer setup.
		gameObject.layer = 13; // change to 'dead players' layer to not register bullet hits

		body.SetActive(false);
		legs.SetActive(false);
		gunLight.SetActive(false);
		shieldLight.SetActive(false);
		arm.SetActive(false);
		laserPointer.SetActive(false);
		boostJet.gameObject.SetActive(false);
		
		shieldHealth = 3; // reset on death
		shieldOn = false;
		convertRot = shield.transform.rotation.eulerAngles; // record state of rotation at the moment the shield is dropped
		shield.transform.parent = null; // unhook shield to rotate independently
		shield.transform.rotation = Quaternion.Euler (convertRot); // adopt last position when it dropped
		shieldCracks.SetActive (false);
		shieldCollider1.SetActive (false);
		shieldCollider2.SetActive (false);
		shieldCollider3.SetActive (false);
		shieldSlide = 1;
		shieldAnim.SetBool("Shield Activated", false);

		beamCannonReady = false; // prevent stacking effect
		beamStart.GetComponent<Renderer>().enabled = false; // turn off the beam cannon if it's firing
		beamEnd.GetComponent<DeathBeamBehaviour>().beamActive = false;
		beamEnd.GetComponent<Renderer>().enabled = false;
		beamEnd.GetComponent<Collider2D> ().enabled = false;
		
		foreach (GameObject piece in beamMid) {
			piece.GetComponent<DeathBeamBehaviour>().beamActive = false;
			piece.GetComponent<Renderer>().enabled = false;
			piece.GetComponent<Collider2D>().enabled = false;
		}
		
		beamCannonTimer = 0;
		shootAudioSource.Stop ();

		// Only game mode 0 spends lives, and only then can a player be removed.
		if (gameManager.gameMode == 0) { // normal mode
			gameManager.playerHealth[playerNum]-=1;
		}

		if (gameManager.gameMode == 1 && noCoreDeath == false) { // porter core mode - drop core - don't if death was by falling off map
			
			GameObject coreDropped = Instantiate(playerCore, gameObject.transform.position, gameObject.transform.rotation);
			
			coreDropped.GetComponent<PowerupAndPickupController>().coreOwner = playerNum;
			
			coreDropped.GetComponent<PowerupAndPickupController>().coreOwnerColor = chosenCharacter;
			
		}
		
		// Cleared after use, so only the death that set it skips the core drop.
		noCoreDeath = false;
		
		// An eliminated player's object is deactivated entirely. Others disable only this
		// component, which stops Update until the respawner takes over.
		if (gameManager.playerHealth[playerNum] == 0 && gameManager.gameMode == 0) { // out of the game - deactivate object entirely
			gameObject.SetActive(false);

		} else { // start respawning timer
			gameManager.GetComponent<PlayerRespawner>().respawnEnabled[playerNum] = true;
			gameObject.GetComponent<PlayerController>().enabled = false;
			playerHitbox.SetActive(false);
		}
	}

	/// <summary>
	/// Hides the player like Die, but with no explosion, life loss, core drop or power reset.
	/// </summary>
	public void MainMenuResetState () { // hide the player and hand it over to the respawner

		gameObject.layer = 13; // change to 'dead players' layer to not register bullet hits

		body.SetActive(false);
		legs.SetActive(false);
		gunLight.SetActive(false);
		shieldLight.SetActive(false);
		arm.SetActive(false);
		laserPointer.SetActive(false);
		boostJet.gameObject.SetActive(false);

		shieldHealth = 3; // reset on death
		shieldOn = false;
		convertRot = shield.transform.rotation.eulerAngles; // record state of rotation at the moment the shield is dropped
		shield.transform.parent = null; // unhook shield to rotate independently
		shield.transform.rotation = Quaternion.Euler (convertRot); // adopt last position when it dropped
		shieldCracks.SetActive (false);
		shieldCollider1.SetActive (false);
		shieldCollider2.SetActive (false);
		shieldCollider3.SetActive (false);
		shieldSlide = 1;
		shieldAnim.SetBool("Shield Activated", false);
		
		gameManager.GetComponent<PlayerRespawner>().respawnEnabled[playerNum] = true;
		
		playerHitbox.SetActive(false);
		enabled = false; // stop all updates
	}

	/// <summary>
	/// Restores visuals and facing, then fades in and flickers for 1.7 s. It runs one step per
	/// frame as a coroutine.
	/// </summary>
	public IEnumerator Respawning () {
		
		showArrow = true;
		
		gameObject.layer = 8; // doesn't detect bullets
		
		body.SetActive(true);
		legs.SetActive(true);
		arm.SetActive(true);

		// The controller is reassigned because the character may have changed while dead.
		legAnim.runtimeAnimatorController = LegControllers[chosenCharacter];

		playerHitbox.SetActive(true);
		shieldLight.SetActive(true);
		boostJet.gameObject.SetActive(true);
		
		if (chosenCharacter == 0) { // sort gunlight frames based on player colour
			colorAdjustGunLightNum = 720;
		} else if (chosenCharacter == 1) {
			colorAdjustGunLightNum = 1080;
		} else if (chosenCharacter == 2) {
			colorAdjustGunLightNum = 360;
		} else if (chosenCharacter == 3) {
			colorAdjustGunLightNum = 0;
		}
		
		GetComponent<Rigidbody2D>().velocity = new Vector2(0,0);
		
		Vector3 startPosition = gameObject.transform.position;
		
		// Facing follows the respawn side. x == 0 keeps the old facing and lookTarget.
		if (startPosition.x < 0) {
			arm.transform.rotation = Quaternion.Euler(0, 0, 0);
			lookTarget = new Vector3(0, 0, 0);
			facingRight = true;
			legAnim.SetBool("LookRight", true);
		}
		
		if (startPosition.x > 0) {
			arm.transform.rotation = Quaternion.Euler(0, 0, 180);
			lookTarget = new Vector3(0, 0, 180);
			facingRight = false;
			legAnim.SetBool("LookRight", false);
		}
		
		int aimRotation = Mathf.RoundToInt(arm.transform.localEulerAngles.z);
		
		if (aimRotation == 360) {
			aimRotation = 0;
		}
		
		body.GetComponent<SpriteRenderer>().sprite = TorsoOffSprites[chosenCharacter].character[aimRotation]; // update torso rotation (not lerped rotation)
		
		Color startBodyColor = body.GetComponent<Renderer>().material.color;
		Color startLegColor = legs.GetComponent<Renderer>().material.color;
		
		// Subtracting 1 from alpha starts body and legs fully transparent.
		body.GetComponent<Renderer>().material.color -= new Color(0,0,0,1); // fade in until respawn time is reached
		legs.GetComponent<Renderer>().material.color -= new Color(0,0,0,1); // fade in until respawn time is reached
		
		// With fireDelay 1, the 1.5 s limit allows another shot 0.5 s after respawn.
		fireDelay = 1; // additional time after respawn used to ignore fire button presses
		overheatTimer = 0;
		
		damageDelay = 1.7f; // damage delay time used both to flicker character model and prevent inputs during flicker
		float flickerTimer = 0;
		
		// Moving 3 units toward negative z draws the respawning player in front.
		gameObject.transform.position = startPosition + new Vector3(0, 0, -3);
		
		while (damageDelay > 0) {
			damageDelay -= Time.deltaTime;
			flickerTimer += Time.deltaTime;
			
			if (damageDelay > 0.7f) {
				// For the first 1 s of the 1.7 s delay the legs show the respawn state.
				legAnim.SetBool("RespawnInProgress", true);
			} else {
				legAnim.SetBool("RespawnInProgress", false);
			}
			
			if (body.GetComponent<Renderer>().material.color.a < 1) {
				// Alpha rises 0.02 per frame, not per second, so fade-in takes 50 frames at any
				// frame rate.
				body.GetComponent<Renderer>().material.color += new Color(0,0,0,0.02f);
				legs.GetComponent<Renderer>().material.color += new Color(0,0,0,0.02f);
			}
			
			// Renderers are hidden from 0.1 s to 0.2 s of each 0.2 s cycle.
			if (flickerTimer > 0.1f) {
				body.GetComponent<Renderer>().enabled = false;
				legs.GetComponent<Renderer>().enabled = false;
				shieldLight.GetComponent<Renderer>().enabled = false;
			}
			
			if (flickerTimer > 0.2f) {
				flickerTimer = 0;
				body.GetComponent<Renderer>().enabled = true;
				legs.GetComponent<Renderer>().enabled = true;
				shieldLight.GetComponent<Renderer>().enabled = true;
			}
			
			yield return null;
		}
		
		body.GetComponent<Renderer>().material.color = startBodyColor;
		legs.GetComponent<Renderer>().material.color = startLegColor;
		
		body.GetComponent<Renderer>().enabled = true;
		legs.GetComponent<Renderer>().enabled = true;
		shieldLight.GetComponent<Renderer>().enabled = true;
	}

	/// <summary>
	/// Turns the player red and blinks off from 0.5 s to 0.6 s of each cycle, for as long as
	/// damageDelay is positive. This coroutine does not lower damageDelay itself.
	/// </summary>
	IEnumerator DamageFlicker () {
		
		float flickerTimer = 0;
		while (damageDelay > 0) {
			flickerTimer += Time.deltaTime;
			body.GetComponent<Renderer>().material.color = Color.red;
			legs.GetComponent<Renderer>().material.color = Color.red;
			if (flickerTimer > 0.5f) {
				body.GetComponent<Renderer>().enabled = false;
				legs.GetComponent<Renderer>().enabled = false;
			}
			if (flickerTimer > 0.6f) {
				flickerTimer = 0;
				body.GetComponent<Renderer>().enabled = true;
				legs.GetComponent<Renderer>().enabled = true;
			}
			yield return null;
		}
		
		body.GetComponent<Renderer>().enabled = true;
		body.GetComponent<Renderer>().material.color = Color.white;
		legs.GetComponent<Renderer>().enabled = true;
		legs.GetComponent<Renderer>().material.color = Color.white;
	}
}
