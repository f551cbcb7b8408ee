using UnityEngine;
using System.Collections.Generic;

public class RoomController : MonoBehaviour
{
    private TrialsGameManager TGMan;
    [System.NonSerialized] public Vector3 roomCenter;

    bool roomActive;
    public bool entranceInProgress;
    bool roomCleared;

    public List<DoorSensor> doors = new List<DoorSensor>();
    public List<EnemyController> enemies = new List<EnemyController>();

    public GameObject[] respawners = new GameObject[0];
    
    void Start()
    {
        roomCenter = this.transform.position;
    }

    void Update()
    {
        // Skipped during an entrance, so doors opened for entry are not taken as exits.
        if (roomActive && !entranceInProgress)
        {
            CheckEnemies();
            CheckExits();
        }
    }

    void CheckEnemies()
    {
        int stillAliveEnemies = 0;

        foreach (EnemyController enemy in enemies)
        {
            if (!enemy.dead)
            {
                stillAliveEnemies++;
                // Any living enemy clears roomCleared, so the doors open again only after the
                // count next reaches zero.
                roomCleared = false;
            }
        }

        // An empty enemies list counts as cleared on the first check and opens every door.
        if (stillAliveEnemies == 0 && !roomCleared)
        {
            roomCleared = true;
            foreach (DoorSensor door in doors)
            {
                door.Open();
            }
        }
    }

    void CheckExits()
    {
        // Only check exits if the room is cleared
        if (roomCleared)
        {
            foreach (DoorSensor door in doors)
            {
                // If several doors report a touch, each one with a destination overwrites
                // CurrentRoom, and the last wins.
                if (door.playerTouching)
                {
                    // Only change rooms if the door contains a destination
                    if (door.connectedRoom != null)
                    {
                        TGMan.CurrentRoom = door.connectedRoom;
                        TGMan.gMan.Player[0].GetComponent<PlayerController>().forceWalkDirection = door.exitDirection;
                        TGMan.gMan.Player[0].GetComponent<PlayerController>().forceWalk = true;
                    }

                    // Otherwise, this must be an end-level trigger
                    else if (door.isLevelEnd && TGMan.gMan.guiMode == "InGame")
                    {
                        TGMan.gMan.Player[0].GetComponent<PlayerController>().forceWalkDirection = door.exitDirection;
                        TGMan.gMan.Player[0].GetComponent<PlayerController>().forceWalk = true;
                        TGMan.gMan.TrialsLevelCleared();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Must run before Update does any checks, because it sets TGMan and each door's room. Every
    /// door is opened and marked waitingForEntrance.
    /// </summary>
    public void ActivateRoom(TrialsGameManager trialsGM, bool firstRoom = false)
    {
        TGMan = trialsGM;
        roomActive = true;

        TGMan.gMan.GetComponent<PlayerRespawner>().spawnPoints = respawners;
        TGMan.gMan.GetComponent<PlayerRespawner>().respawnObjectsNeedReset = true;

        // Setup door conditions
        foreach (DoorSensor door in doors)
        {
            // Refer to this current room
            door.room = this;

            // Enforce the door to stay open until it leaves the area
            door.waitingForEntrance = true;

            // Open all room doors
            door.Open();
        }

        // Automatically shom the sequence is done if its the first room
        if (firstRoom)
        {
            // Start letting players move across rooms
            PlayerEntranceComplete();
        }
        // Otherwise, entrance stuff is in progress
        else
        {
            // Non-first rooms wait until the player leaves a door's trigger, which makes
            // DoorSensor call PlayerEntranceComplete.
            entranceInProgress = true;
        }
    }

    public void DeactivateRoom()
    {
    }

    public void PlayerEntranceComplete()
    {
        TGMan.gMan.Player[0].GetComponent<PlayerController>().forceWalk = false;
        entranceInProgress = false;
        // CheckEnemies runs before the doors are closed. A room with no living enemies then stays
        // open instead of locking the player in.
        CheckEnemies();

        foreach (EnemyController enemy in enemies)
        {
            enemy.Activate();
        }

        foreach (DoorSensor door in doors)
        {
            // Stop waiting
            door.waitingForEntrance = false;

            // Close the room up if the player hasn't finished the objective
            if (!roomCleared)
            {
                // Close also cancels the delayed Open started in ActivateRoom.
                door.Close();
            }
        }
    }
}
