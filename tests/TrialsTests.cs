// The Trials level: the elevator, rooms, sawblades, doors, lives and the level's two endings.
using System.Linq;
using UnityEngine;
using Xunit;

public class TrialsTests
{
	static GameManager StartTrials()
	{
		// Scene 8 with mode 0 and no pads, so play uses keyboard and mouse.
		Game.Start(8, 0, new SceneSettings { defaultModeForLevel = 0 });
		return Game.Manager;
	}

	// Aims straight up with the mouse and fires as the sawblade is about to pass overhead.
	static void ShootDown(GameObject saw)
	{
		PlayerController robot = Game.Player(1);
		// The mouse first jumps far up and left, then moves 192 pixels right; the frame after each
		// move lets the aim update.
		Vector3 mouse = Input.mousePosition + new Vector3(-100000, 100000, 0);
		Input.SetMousePosition(mouse);
		Game.Wait(Engine.FrameTime);
		Input.SetMousePosition(mouse + new Vector3(192, 0, 0));
		Game.Wait(Engine.FrameTime);
		// For up to 900 frames, it fires when the saw's position 0.2 seconds ahead is within 0.4
		// units of the robot's x, and only while fire isn't already held.
		for (int frame = 0; frame < 900 && saw.activeSelf; frame++) {
			float ahead = saw.transform.position.x + saw.GetComponent<Rigidbody2D>().velocity.x * 0.2f;
			if (Mathf.Abs(ahead - robot.transform.position.x) < 0.4f && robot.fireButton == false) {
				Game.Key(KeyCode.Mouse0);
			} else {
				Game.Wait(Engine.FrameTime);
			}
		}
		Assert.True(saw.GetComponent<EnemyController>().dead);
	}

	static void Walk(KeyCode key, float seconds)
	{
		Input.SetKey(key, true);
		Game.Wait(seconds);
		Input.SetKey(key, false);
		// The frame after release lets the key-up register before the next step.
		Game.Wait(Engine.FrameTime);
	}

	[Fact]
	public void TheElevatorBringsThePlayerDownThroughTheRoomsToLevelCleared()
	{
		GameManager gMan = StartTrials();
		PlayerController robot = Game.Player(1);
		// For the first second the robot rides the elevator, parented to it and below y 11. By
		// nine seconds play has begun with five health tabs, and only the first sawblade moves.
		Game.Wait(1);
		Assert.Equal("Elevator", robot.transform.parent.name);
		Assert.True(robot.transform.position.y < 11);
		Game.Wait(8);
		Assert.Equal("InGame", gMan.guiMode);
		Assert.Null(robot.transform.parent);
		Assert.Equal(5, gMan.healthTabs[0].numTabs.Count(tab => tab.activeSelf));
		GameObject saw = GameObject.Find("Sawblade1");
		Assert.NotEqual(0, saw.GetComponent<Rigidbody2D>().velocity.x);
		Assert.Equal(0, GameObject.Find("Sawblade2").GetComponent<Rigidbody2D>().velocity.x);
		DoorSensor door = GameObject.Find("DoorToRoom2").GetComponent<DoorSensor>();
		// The bubble of the door to room 2 is enabled after 1.6 seconds, and disabled 1.6 seconds
		// after the saw dies.
		Game.Wait(1.6f);
		Assert.True(door.bubbleCollider.enabled);

		ShootDown(saw);
		Game.Wait(1.6f);
		Assert.False(door.bubbleCollider.enabled);
		Walk(KeyCode.D, 2);
		// Walking right through the door brings the GameManager to x 60 and ends the forced walk;
		// the second saw starts moving and the room 1 door's bubble is enabled.
		Game.Wait(3);
		Assert.Equal(60, gMan.transform.position.x, 0);
		Assert.True(robot.transform.position.x > 31);
		Assert.False(robot.forceWalk);
		GameObject saw2 = GameObject.Find("Sawblade2");
		Assert.NotEqual(0, saw2.GetComponent<Rigidbody2D>().velocity.x);
		Assert.True(GameObject.Find("DoorToRoom1").GetComponent<DoorSensor>().bubbleCollider.enabled);

		ShootDown(saw2);
		Game.Wait(1.6f);
		// Five seconds of walking after the second saw ends the match; four seconds later the win
		// screen shows LEVEL CLEARED with music state 4.
		Walk(KeyCode.D, 5);
		Assert.Equal("MatchOver", gMan.guiMode);
		Game.Wait(4);
		Assert.Equal("WinScreen", gMan.guiMode);
		Assert.Contains("LEVEL CLEARED", Game.Screen);
		Assert.Equal(4, Game.Music.musicState);
	}

	[Fact]
	public void LosingTheLastLifeGivesGameOverThenTryAgainRestartsTheLevel()
	{
		GameManager gMan = StartTrials();
		// Nine seconds covers the elevator ride.
		Game.Wait(9);
		PlayerController robot = Game.Player(1);
		// A death takes one of five lives at once, and the tab count follows a tenth of a second
		// later. After the key press and five seconds, the robot is enabled again.
		robot.Die();
		Assert.Equal(4, gMan.playerHealth[0]);
		Game.Wait(0.1f);
		Assert.Equal(4, gMan.healthTabs[0].numTabs.Count(tab => tab.activeSelf));
		Game.Wait(2.5f);
		Game.Key(Program.Key("1"));
		Game.Wait(5);
		Assert.True(robot.enabled);

		// With one life left, a stopped saw placed on the robot takes the last life and ends the
		// match.
		gMan.playerHealth[0] = 1;
		GameObject saw = GameObject.Find("Sawblade1");
		saw.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		saw.transform.position = robot.transform.position;
		Game.Wait(0.1f);
		Assert.Equal(0, gMan.playerHealth[0]);
		Assert.Equal("MatchOver", gMan.guiMode);
		Game.Wait(0.3f);
		// The overlay darkens to 0.85 alpha or more within 0.3 seconds; GAME OVER shows next, and
		// TRY AGAIN three seconds after.
		Assert.InRange(gMan.screenOverlay.GetComponent<Renderer>().material.color.a, 0.85f, 1);
		Game.Wait(1.2f);
		Assert.Contains("GAME OVER", Game.Screen);
		Game.Wait(3);
		Assert.Contains("TRY AGAIN?", Game.Screen);
		// Confirming reloads scene 8 into GameStarting with five lives again.
		Game.Key(KeyCode.Return);
		Game.Wait(2);
		Assert.Equal(8, Application.loadedLevel);
		Assert.Equal("GameStarting", Game.Manager.guiMode);
		Assert.Equal(5, Game.Manager.playerHealth[0]);
	}
}
