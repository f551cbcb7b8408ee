using UnityEngine;
using System.Collections;

public class DoorSensor : MonoBehaviour
{
    /// <summary>
    /// Set by RoomController.ActivateRoom, and not by the inspector. It is needed before
    /// OnTriggerExit2D can report an entrance.
    /// </summary>
    [System.NonSerialized] public RoomController room;

    bool isOpen;

    public enum Direction { Left, Right, Up, Down }

    
    // If this door doesn't open a room, it's probably the level exit and we won't open it
    public bool isLevelEnd;
    public bool playerTouching;
    public bool waitingForEntrance;
    [Space(10)]
    // Which room this door opens up
    public RoomController connectedRoom;
    public Direction exitDirection;
    [Space(10)]
    public CircleCollider2D bubbleCollider;
    public Animator doorVisuals;
    [Space(10)]
    public AudioClip openSound;
    public AudioClip closeSound;
    private AudioSource doorSound;

    void Start()
    {
        doorSound = GetComponent<AudioSource>();

        if (!isLevelEnd && connectedRoom == null)
        {
            Debug.LogError("Door has an empty 'ConnectedRoom'");
        }
    }

    public void Open()
    {
        // Opening waits 1.5 s. Several queued opens are harmless, because only a real state change
        // does anything.
        StartCoroutine(AlterDoorState(true, 1.5f));
    }
    public void Close()
    {
        StopAllCoroutines(); // a close wins over an open still waiting
        StartCoroutine(AlterDoorState(false, 0.01f));
    }

    IEnumerator AlterDoorState(bool open, float delay)
    {
        yield return new WaitForSeconds(delay);

        // Do something if the player is actually changing the state
        if (open != isOpen)
        {
            // Repeating the current state plays no sound and touches nothing.
            isOpen = open;

            doorVisuals.SetBool("DoorOpen", open);

            // Set the door on/off to change collider visibility
            doorVisuals.gameObject.layer = open ? 20 : 9;

            // The bubble collider is enabled only while the door is closed.
            bubbleCollider.enabled = !open;

            doorSound.clip = isOpen ? openSound : closeSound;
            doorSound.Play();
        }
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        // Only the tag "Player1" counts as touching.
        if (coll.gameObject.tag == "Player1")
        {
            playerTouching = true;
        }
    }
    void OnTriggerExit2D(Collider2D coll)
    {
        if (coll.gameObject.tag == "Player1")
        {
            playerTouching = false;

            // Alert the room that the player has left the door for the first time
            if (waitingForEntrance)
            {
                // Only while waitingForEntrance is set. PlayerEntranceComplete clears that flag on
                // every door of the room, so this fires once per room activation.
                room.PlayerEntranceComplete();
            }
        }
    }
}
