using UnityEngine;

/// <summary>
/// Forwards at most one contact per rendered frame to the parent ShieldController, across both
/// Enter and Stay. The flag resets in Update, so any other collider touching in the same frame is
/// dropped for that frame. GetComponentInParent also searches this object itself.
/// </summary>
public class ShieldTriggerDetector : MonoBehaviour
{
    //******** Components ********

    // Shield Controller that calls upon this component.
    private ShieldController parentShieldController;


    //******** Private Variables ********

    // Bool to store shield trigger's collision status as true.
    private bool alreadyCollidedThisFrame;

	
	// Use this for initialization
	void Start ()
    {
        // Assign the current object's controller.
        parentShieldController = gameObject.GetComponentInParent<ShieldController>();
    }
	
	// Update is called once per frame
	void Update ()
    {
        // Set the collision trigger to false every frame.
        alreadyCollidedThisFrame = false;
	}

    private void OnTriggerEnter2D(Collider2D col)
    {
        // If the object this collides with has not been hit this frame and this collider is being hit...
        if (alreadyCollidedThisFrame == false)
        {
            // Call a function within the parent shield controller script to execute code based on this objects state.
            parentShieldController.TriggerEntered(col);

            // Stop the call for entering for the remainder of this frame.
            alreadyCollidedThisFrame = true;
        }
    }

    /// <summary>
    /// A lasting overlap is re-reported about once per frame. The parent's pushDelay and
    /// damageDelay timers limit what repeats.
    /// </summary>
    private void OnTriggerStay2D(Collider2D col)
    {
        // If the object this collides with has not been hit this frame and this collider is being hit...
        if (alreadyCollidedThisFrame == false)
        {
            // Call a function within the parent shield controller script to execute code based on this objects state.
            parentShieldController.TriggerEntered(col);

            // Stop the call for entering for the remainder of this frame.
            alreadyCollidedThisFrame = true;
        }

    }
}
