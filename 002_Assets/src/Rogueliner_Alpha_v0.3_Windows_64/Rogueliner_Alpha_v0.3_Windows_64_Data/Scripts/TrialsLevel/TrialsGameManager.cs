using UnityEngine;

public class TrialsGameManager : MonoBehaviour
{
    [System.NonSerialized] public GameManager gMan;

    public RoomController firstRoom;
    private RoomController currentRoom;

    public float cameraFollowSpeed = 5f;

    public RoomController CurrentRoom
    {
        get { return currentRoom; }
        set
        {
            // The player stands in the door for several frames, only a new room changes anything
            if (value == currentRoom)
            {
                return;
            }

            if (currentRoom != null)
            {
                currentRoom.DeactivateRoom();
            }

            currentRoom = value;
            currentRoom.ActivateRoom(this);
        }
    }

    void Awake()
    {
        gMan = GetComponent<GameManager>();
    }

    void Update()
    {
        // The view follows the current room, moving the GameManager as the elevator does
        if (currentRoom != null)
        {
            gMan.transform.position = Vector3.Lerp(gMan.transform.position, currentRoom.roomCenter, cameraFollowSpeed * Time.deltaTime);
        }
    }

    public void ActivateFirstRoom()
    {
        currentRoom = firstRoom;
        firstRoom.ActivateRoom(this, true);
    }
}
