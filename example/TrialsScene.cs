// Scenes 8 and 9: the Trials level. The elevator brings the player down into the first room; each room has sawblades,
// doors and teleporters, and the second room's far door is the level end.
using UnityEngine;

public static partial class Scenes
{
	static void Trials(int index)
	{
		PlayerController player = Player(1, 0, 0);

		GameObject level = Obj("TrialsLevel" + (index - 7));
		RoomController room1 = Room(level, "Room1", 0);
		RoomController room2 = Room(level, "Room2", 60);
		Wall("Divider", level, 30, 4, 2, 24);
		Wall("OuterLeft", level, -29, 0, 2, 34);
		Wall("OuterRight", level, 89, 0, 2, 34);

		// The doorway between the rooms holds a door for each room, and the far door ends the level
		DoorSensor toRoom2 = Door(level, "DoorToRoom2", 30, -11, -6, room2, DoorSensor.Direction.Right);
		DoorSensor toRoom1 = Door(level, "DoorToRoom1", 30, -11, 6, room1, DoorSensor.Direction.Left);
		DoorSensor levelEnd = Door(level, "LevelEnd", 87, -11, -6, null, DoorSensor.Direction.Right);
		levelEnd.isLevelEnd = true;
		room1.doors.Add(toRoom2);
		room2.doors.Add(toRoom1);
		room2.doors.Add(levelEnd);

		GameObject flicker = Obj("FlickerLight", level, 0, 14);
		Add<SpriteRenderer>(flicker);
		Add<Flicker>(flicker);

		GameObject flag = Obj("Flag", level);
		Add<SpriteRenderer>(flag);
		GameManager gMan = LevelManager(Obj("ControlZone", level), flag, new GameObject[0], room1.respawners);
		gMan.transform.position = new Vector3(0, 0, 0);
		TrialsGameManager trials = Add<TrialsGameManager>(gMan.gameObject);
		trials.firstRoom = room1;

		// The sawblades come after the game manager, so that its Start runs before theirs
		level = Obj("Enemies");
		room1.enemies.Add(Sawblade(level, "Sawblade1", -10, 0, SawbladeEnemy.StartDirection.Right));
		room2.enemies.Add(Sawblade(level, "Sawblade2", 70, 0, SawbladeEnemy.StartDirection.Left));
		if (index == 9) {
			room2.enemies.Add(Sawblade(level, "Sawblade3", 50, 6, SawbladeEnemy.StartDirection.Right));
		}

		GameObject elevator = Obj("Elevator", level);
		ElevatorController lift = Add<ElevatorController>(elevator);
		Wall("ElevatorFloor", elevator, 0, -1.5f, 4, 1);
		lift.playerRigidbody = player.GetComponent<Rigidbody2D>();
		lift.gMan = gMan;
		lift.camShake = gMan.transform.Find("Main Camera").GetComponent<ScreenShake>();
		lift.cameraFocus = Obj("CameraFocus", elevator, 0, -10).transform;
		lift.startPos = new Vector3(0, 12, 0);
		lift.endPos = new Vector3(0, -12.4f, 0);
		lift.travelTime = 3;
	}

	static RoomController Room(GameObject level, string name, float x)
	{
		GameObject room = Obj(name, level, x, 0);
		Wall("Floor", room, 0, -15, 60, 2);
		Wall("Ceiling", room, 0, 16, 60, 2);
		Wall("Platform", room, 14, -7, 14, 1);
		RoomController controller = Add<RoomController>(room);
		controller.respawners = Each(2, i => Teleporter(i + 1, room, i == 0 ? -18 : 18, -13));
		return controller;
	}

	// A door at the doorway x, y; its sensor reaches into the room on the side the offset points to.
	static DoorSensor Door(GameObject level, string name, float x, float y, float sensorOffset, RoomController connected, DoorSensor.Direction exit)
	{
		GameObject go = Obj(name, level, x, y);
		Box(go, Mathf.Abs(sensorOffset) * 2, 6, true).offset = new Vector2(sensorOffset, 0);
		Add<AudioSource>(go);
		DoorSensor door = Add<DoorSensor>(go);
		door.connectedRoom = connected;
		door.exitDirection = exit;
		door.openSound = Clip("DoorOpen");
		door.closeSound = Clip("DoorClose");
		door.doorVisuals = Anim("DoorVisuals", go);
		door.doorVisuals.gameObject.layer = WallLayer;
		door.bubbleCollider = Circle(door.doorVisuals.gameObject, 3);
		return door;
	}

	static EnemyController Sawblade(GameObject level, string name, float x, float y, SawbladeEnemy.StartDirection direction)
	{
		GameObject saw = Obj(name, level, x, y);
		saw.tag = "Enemy";
		saw.layer = EnemyLayer;
		Add<SpriteRenderer>(saw);
		Add<Rigidbody2D>(saw).gravityScale = 0;
		Circle(saw, 1).bounciness = 1;
		SawbladeEnemy enemy = Add<SawbladeEnemy>(saw);
		enemy.startDirection = direction;
		enemy.explosionEffect = sawExplosion;
		GameObject hitbox = Obj("Hitbox", saw);
		hitbox.layer = HitboxLayer;
		Circle(hitbox, 1.1f, true);
		Add<PlayerHitboxController>(hitbox).attachedEntity = saw;
		return enemy;
	}
}
