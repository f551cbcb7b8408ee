// A versus match's jobs in the arena: start, movement, shots, shields and respawns.
using System.Linq;
using InControl;
using UnityEngine;
using Xunit;

/// <summary>
/// Checks a versus match in the arena through the Game helpers. Each test starts scene 1 with pads
/// attached, presses buttons, sets sticks or places robots, runs the engine for set times, then
/// reads the GameManager, the players and the respawner. Every test but the first starts through
/// Game.Match, which has already run nine seconds past the countdown, so the waits in those tests
/// count from the start of play. The tests share static engine and input state, which is why the
/// Game helpers turn off parallel running.
/// </summary>
public class MatchTests
{
	[Fact]
	public void AMatchFromTheDefaultsSetsWhoPlaysTheModesObjectsAndTheBulletPoolThenCountsDown()
	{
		// Starts through Game.Start instead of Game.Match so the countdown can still be seen.
		// Three pads fill three of the four playing slots, so there is no Player4 object and the
		// fourth icon is hidden. Mode 2, set only here, turns the flag on and leaves the control
		// zone off.
		Game.Start(1, 3, new SceneSettings { defaultModeForLevel = 2 });
		GameManager gMan = Game.Manager;
		Assert.Equal("GameStarting", gMan.guiMode);
		Assert.False(Game.Player(1).enabled);
		Assert.Equal(new[] { true, true, true, false }, gMan.playerPlaying);
		Assert.Null(GameObject.Find("Player4"));
		Assert.False(gMan.playerIcon[3].activeSelf);
		Assert.Equal(new Color(1f, 0.32156864f, 0.98039216f, 1), gMan.playerIcon[1].GetComponent<SpriteRenderer>().color);
		Assert.True(gMan.flag.activeSelf);
		Assert.False(gMan.controlZone.activeSelf);
		Assert.Equal(50, gMan.bulletPool.Count);
		Assert.Equal(3, gMan.bulletPool[0].GetComponent<BulletController>().bounceLimit);
		Assert.Equal(2, Game.Music.musicState);
		// At five seconds the match is still starting and at nine it is in game, so the countdown
		// ends in between; Game.Match waits nine for the same reason.
		Game.Wait(5);
		Assert.Equal("GameStarting", gMan.guiMode);
		Game.Wait(4);
		Assert.Equal("InGame", gMan.guiMode);
		Assert.True(Game.Player(1).enabled);
	}

	[Fact]
	public void APadRunsJumpsDoubleJumpsAimsAndShowsTheLaserWhileAiming()
	{
		Game.Match(1);
		PlayerController robot = Game.Player(1);
		InputDevice pad = Game.Pads[0];
		// The stick is held through Wait rather than Game.Stick, because Game.Stick lets go after
		// a single frame.
		pad.SetLeftStick(1, 0);
		Game.Wait(1);
		pad.SetLeftStick(0, 0);
		Assert.True(robot.transform.position.x > -15);
		Game.Wait(0.5f);
		// Each Game.Button holds Action1 for 0.3 seconds. The second press comes right after the
		// first, and the robot ending more than two units higher shows the double jump.
		Game.Button(1, InputControlType.Action1, 0.3f);
		float firstJump = robot.transform.position.y;
		Assert.True(firstJump > -10);
		Game.Button(1, InputControlType.Action1, 0.3f);
		Assert.True(robot.transform.position.y > firstJump + 2);
		Game.Wait(2);

		pad.SetRightStick(0, 1);
		Game.Wait(0.1f);
		Assert.Equal(90, Mathf.RoundToInt(robot.arm.transform.eulerAngles.z));
		Assert.Equal("TorsoOff0_0090", robot.body.GetComponent<SpriteRenderer>().sprite.name);
		Assert.Equal("GunLight_0810", robot.gunLight.GetComponent<SpriteRenderer>().sprite.name);
		// Aiming alone leaves the laser hidden; it shows only once the left trigger is also held.
		Assert.False(robot.laserPointer.activeSelf);
		pad.SetButton(InputControlType.LeftTrigger, true);
		Game.Wait(0.1f);
		Assert.True(robot.laserPointer.activeSelf);
		// The third argument is xUnit's precision in decimal places, so with 0 the line end's y
		// must round to 15.
		Assert.Equal(15, robot.laserPointer.GetComponent<LineRenderer>().positions[1].y, 0);
	}

	[Fact]
	public void TheKeyboardAndMouseMoveAndAimTheFirstRobotWhenNoPadIsPlugged()
	{
		// With no pads plugged in, the keyboard and mouse drive player 1. A key set with
		// Input.SetKey counts from the next frame, when Input.NextFrame copies held keys into the
		// current set.
		Game.Match(1, 0);
		PlayerController robot = Game.Player(1);
		Input.SetKey(KeyCode.D, true);
		Game.Wait(1);
		Input.SetKey(KeyCode.D, false);
		Assert.True(robot.transform.position.x > -15);
		Input.SetMousePosition(new Vector3(0, 500, 0));
		Game.Wait(0.1f);
		Assert.Equal(90, Mathf.RoundToInt(robot.arm.transform.eulerAngles.z));
		Game.Key(KeyCode.Space, 0.3f);
		Assert.True(robot.transform.position.y > -10);
	}

	[Fact]
	public void AShotTakesAPooledBulletWithRecoilAndKillsThePlayerItHits()
	{
		GameManager gMan = Game.Match(1);
		PlayerController shooter = Game.Player(1), target = Game.Player(2);
		// With the default aim the shot goes right: the bullet leaves faster than 50 along x, and
		// the recoil pushes the shooter left past -20.05.
		Game.Button(1, InputControlType.RightTrigger);
		GameObject bullet = gMan.bulletPool.First(b => b.activeSelf);
		Assert.True(bullet.GetComponent<Rigidbody2D>().velocity.x > 50);
		Assert.True(shooter.transform.position.x < -20.05f);
		Game.Wait(0.5f);
		Assert.Equal(13, target.gameObject.layer);
		// respawnEnabled and the stats arrays are indexed from 0, so [1] is player 2 and [0] is
		// player 1. In these tests a hit player ends on layer 13 and a living one stays on layer
		// 8.
		Assert.True(gMan.GetComponent<PlayerRespawner>().respawnEnabled[1]);
		Assert.Equal(1, gMan.numShotsFired[0]);
		Assert.Equal(1, gMan.numShotsHitOthers[0]);
		Game.Wait(3);
		Assert.False(bullet.activeSelf);
	}

	[Fact]
	public void ABulletBouncesUpToTheLimitThenFadesBackIntoThePool()
	{
		GameManager gMan = Game.Match(1);
		Game.Pads[0].SetRightStick(1, 1);
		Game.Wait(0.1f);
		Game.Button(1, InputControlType.RightTrigger);
		BulletController bullet = gMan.bulletPool.First(b => b.activeSelf).GetComponent<BulletController>();
		int most = 0;
		// Samples bounceNum every frame until the body turns kinematic, with a cap of 300 frames.
		// The most seen while the bullet moves is 2 and the final count is 3, so the third bounce
		// stops it, matching the bounce limit of 3 from the first test.
		for (int frame = 0; frame < 300 && !bullet.GetComponent<Rigidbody2D>().isKinematic; frame++) {
			most = Mathf.Max(most, bullet.bounceNum);
			Game.Wait(Engine.FrameTime);
		}
		Assert.Equal(2, most);
		Assert.Equal(3, bullet.bounceNum);
		Assert.Equal(0, gMan.numShotsHitOthers[0] + gMan.numShotsHitSelf[0]);
		Game.Wait(3.1f);
		Assert.False(bullet.gameObject.activeSelf);
		// Back in the pool the bullet's bounce count is 0 again, so the next shot starts fresh.
		Assert.Equal(0, bullet.bounceNum);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void ABulletBackOnItsShooterKillsAndCountsOnlyWithFriendlyFire(bool friendlyFire)
	{
		// The shot fired straight up comes back on the shooter. Only with friendlyFire does it
		// kill and count as a self hit; without it the shooter stays on layer 8.
		GameManager gMan = Game.Match(1);
		gMan.friendlyFire = friendlyFire;
		Game.Pads[0].SetRightStick(0, 1);
		Game.Wait(0.1f);
		Game.Button(1, InputControlType.RightTrigger);
		Game.Wait(2);
		Assert.Equal(friendlyFire ? 13 : 8, Game.Player(1).gameObject.layer);
		Assert.Equal(friendlyFire ? 1 : 0, gMan.numShotsHitSelf[0]);
	}

	[Fact]
	public void ADeadPlayerPicksAFreeTeleporterCountsDownAndComesBackProtectedThenTheTeleporterCoolsDown()
	{
		GameManager gMan = Game.Match(1);
		PlayerRespawner respawner = gMan.GetComponent<PlayerRespawner>();
		PlayerController target = Game.Player(2);
		// Die is called directly, with no shot. A press at half a second leaves the choice at 5,
		// while a press at two seconds sets it to 2, the teleporter used below.
		target.Die();
		Game.Wait(0.5f);
		Game.Button(2, InputControlType.Action1);
		Assert.Equal(5, respawner.selectedSpawnPoint[1]);
		Game.Wait(1.5f);
		Game.Button(2, InputControlType.Action1);
		Assert.Equal(2, respawner.selectedSpawnPoint[1]);
		Game.Wait(0.6f);
		// Game.Screen lists the visible texts; "3" is the countdown shown before the robot comes
		// back.
		Assert.Contains("3", Game.Screen);
		Game.Wait(2.5f);
		// The robot returns at the chosen teleporter's Teleporter_SpawnLocation child, and a
		// positive damageDelay is its protection after the respawn.
		Assert.Equal(respawner.spawnPoints[2].transform.Find("Teleporter_SpawnLocation").position.x, target.transform.position.x);
		Assert.True(target.damageDelay > 0);
		Game.Wait(1);
		Assert.True(target.enabled);
		Assert.Equal(8, target.gameObject.layer);
		Assert.False(respawner.respawnEnabled[1]);

		// The same teleporter can't be picked again until it has cooled down
		target.Die();
		Game.Wait(2.1f);
		Game.Button(2, InputControlType.Action1);
		// With teleporter 2 still cooling down, Action1 leaves the choice at 5 and Action4 moves
		// it to 1.
		Assert.Equal(5, respawner.selectedSpawnPoint[1]);
		Game.Button(2, InputControlType.Action4);
		Assert.Equal(1, respawner.selectedSpawnPoint[1]);
	}

	[Fact]
	public void TheTeleporterBeamKillsAnotherPlayerInsideIt()
	{
		GameManager gMan = Game.Match(1);
		// spawnPoints[2] is the teleporter that Action1 picks after 2.1 seconds, as in the test
		// above. Player 1 stands inside it, and the kill is counted for player 2.
		GameObject teleporter = gMan.GetComponent<PlayerRespawner>().spawnPoints[2];
		Game.Player(2).Die();
		Game.Wait(2.1f);
		Game.Button(2, InputControlType.Action1);
		PlayerController bystander = Game.Player(1);
		bystander.transform.position = teleporter.transform.position;
		Game.Wait(2.5f);
		Assert.Equal(13, bystander.gameObject.layer);
		Assert.Equal(1, gMan.numShotsHitOthers[1]);
	}

	[Fact]
	public void AShieldBlocksBulletsLosingHealthRechargesAndOnceBrokenLetsThemThrough()
	{
		GameManager gMan = Game.Match(1);
		gMan.friendlyFire = false;
		PlayerController guard = Game.Player(2);
		InputDevice pad = Game.Pads[1];
		// Player 2 aims left at player 1 and holds RightBumper to raise the shield. One blocked
		// shot takes the shield's health from 3 to 2, and the guard stays on layer 8.
		pad.SetRightStick(-1, 0);
		pad.SetButton(InputControlType.RightBumper, true);
		Game.Wait(0.5f);
		Game.Button(1, InputControlType.RightTrigger);
		Game.Wait(0.5f);
		Assert.Equal(2, guard.shieldHealth);
		Assert.Equal(8, guard.gameObject.layer);

		pad.SetButton(InputControlType.RightBumper, false);
		// Lowering the shield for a little over three seconds recharges it back to 3.
		Game.Wait(3.1f);
		Assert.Equal(3, guard.shieldHealth);
		pad.SetButton(InputControlType.RightBumper, true);
		// Three blocked shots, 1.5 seconds apart, empty the shield. At 0 its collider is off, and
		// the fourth shot kills.
		for (int shot = 0; shot < 3; shot++) {
			Game.Button(1, InputControlType.RightTrigger);
			Game.Wait(1.5f);
		}
		Assert.Equal(0, guard.shieldHealth);
		Assert.False(guard.shieldCollider1.activeSelf);
		Game.Button(1, InputControlType.RightTrigger);
		Game.Wait(0.5f);
		Assert.Equal(13, guard.gameObject.layer);
	}

	[Fact]
	public void AShieldPushesAndStunsAPlayerItMeets()
	{
		Game.Match(1);
		PlayerController other = Game.Player(1);
		Game.Pads[1].SetRightStick(-1, 0);
		Game.Pads[1].SetButton(InputControlType.RightBumper, true);
		Game.Wait(0.5f);
		// Player 1 is put at (-10.2, -13), beside player 2's raised shield. Two frames later both
		// robots are stunned and player 1 is thrown left faster than 3.
		other.transform.position = new Vector3(-10.2f, -13, 0);
		Game.Wait(2 * Engine.FrameTime);
		Assert.True(other.stunDelay > 0);
		Assert.True(other.GetComponent<Rigidbody2D>().velocity.x < -3);
		Assert.True(Game.Player(2).stunDelay > 0);
	}

	/// <summary>
	/// Reads the music mixer's MusicLowpass parameter. Pausing drops it to 800 and resuming brings
	/// it back to 22000.
	/// </summary>
	static float Lowpass()
	{
		Game.Music.mixer.GetFloat("MusicLowpass", out float cutoff);
		return cutoff;
	}

	[Fact]
	public void EscapeOrStartPausesWithTheMusicMuffledAndThePauseMenuResumesOrExitsToTheMenu()
	{
		GameManager gMan = Game.Match(1);
		// Escape pauses the game as player 1, and pad 1's Action1 resumes it from the pause menu.
		Game.Key(KeyCode.Escape);
		Game.Wait(0.5f);
		Assert.Equal("Paused", gMan.guiMode);
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(800, Lowpass());
		Assert.Contains("PLAYER 1 PAUSED", Game.Screen);
		Game.Button(1, InputControlType.Action1);
		Game.Wait(1.5f);
		Assert.Equal("InGame", gMan.guiMode);
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(22000, Lowpass());
		Assert.DoesNotContain("PLAYER 1 PAUSED", Game.Screen);

		// Start (Command) pauses as player 2. After the menu presses below and a pause again,
		// MenuItem3's font material is checked, and DPadDown plus Action1 end with level 0 loaded.
		Game.Button(2, InputControlType.Command);
		Game.Wait(0.5f);
		Assert.Contains("PLAYER 2 PAUSED", Game.Screen);
		Game.Button(2, InputControlType.DPadDown);
		Game.Button(2, InputControlType.Command);
		Game.Wait(1.5f);
		Game.Button(2, InputControlType.Command);
		Game.Wait(0.5f);
		Assert.Equal("PauseTextBase", GameObject.Find("MenuItem3").GetComponent<MenuItem>().text.fontMaterial.name);
		Game.Button(2, InputControlType.DPadDown);
		Game.Button(2, InputControlType.Action1);
		Game.Wait(2);
		Assert.Equal(0, Application.loadedLevel);
	}

	[Fact]
	public void AnUnpluggedPadOrTheSteamOverlayPausesTheMatch()
	{
		GameManager gMan = Game.Match(1, 3);
		// Detaching the third pad pauses the match with a disconnect message; once a new pad is
		// attached, pad 1 can resume. Opening the Steam overlay also pauses the match and stops
		// time.
		InputManager.DetachDevice(Game.Pads[2]);
		Game.Wait(0.5f);
		Assert.Equal("Paused", gMan.guiMode);
		Assert.Contains("CONTROLLER DISCONNECTED", Game.Screen);
		InputManager.AttachDevice("Xbox One Controller");
		Game.Button(1, InputControlType.Action1);
		Game.Wait(1.5f);
		Assert.Equal("InGame", gMan.guiMode);

		SteamManager.OpenOverlay(true);
		Game.Wait(0.5f);
		Assert.Equal("Paused", gMan.guiMode);
		Assert.Equal(0, Time.timeScale);
	}

	[Fact]
	public void AfterYouGivesTheRightToFireToOnePlayerThenPassesItToTheNextPlayingOne()
	{
		GameManager gMan = Game.Match(1, 2, new SceneSettings { afterYouMod = true });
		gMan.friendlyFire = false;
		Game.Pads[0].SetRightStick(0, 1);
		Game.Pads[1].SetRightStick(0, 1);
		Game.Wait(1.1f);
		// afterYouMod gives one of the two players the right to fire, and 3 - turn is the other
		// player (turn 2 gives other 1). A press out of turn fires nothing; 1.1 seconds after the
		// turn's shot, the right passes on.
		int turn = gMan.whoCanFire;
		int other = 3 - turn;
		Assert.InRange(turn, 1, 2);
		Game.Button(other, InputControlType.RightTrigger);
		Assert.Equal(0, gMan.numShotsFired[other - 1]);
		Game.Button(turn, InputControlType.RightTrigger);
		Assert.Equal(1, gMan.numShotsFired[turn - 1]);
		Assert.Equal(turn, gMan.whoFiredLast);
		Game.Wait(1.1f);
		Assert.Equal(other, gMan.whoCanFire);
		Game.Button(other, InputControlType.RightTrigger);
		Assert.Equal(1, gMan.numShotsFired[other - 1]);
	}

	[Fact]
	public void WithOverheatNotFiringForEightSecondsKills()
	{
		Game.Match(1, 2, new SceneSettings { overheatMod = true });
		// Player 1 fires at four seconds and is still alive near 8.5 seconds, while player 2 never
		// fires and dies.
		Game.Wait(4);
		Game.Button(1, InputControlType.RightTrigger);
		Game.Wait(4.5f);
		Assert.Equal(8, Game.Player(1).gameObject.layer);
		Assert.Equal(13, Game.Player(2).gameObject.layer);
	}

	[Fact]
	public void ABulletHittingAPlayerStillProtectedAfterRespawnIsNoKill()
	{
		GameManager gMan = Game.Match(1);
		PlayerController target = Game.Player(2);
		target.Die();
		Game.Wait(2.1f);
		Game.Button(2, InputControlType.Action1);
		// 3.05 seconds after the respawn press the target is back with damageDelay still over 1,
		// so player 1's shot at (-10, -13) neither kills it nor counts as a hit.
		Game.Wait(3.05f);
		Assert.True(target.damageDelay > 1);
		target.transform.position = new Vector3(-10, -13, 0);
		Game.Button(1, InputControlType.RightTrigger);
		Game.Wait(0.3f);
		Assert.Equal(8, target.gameObject.layer);
		Assert.Equal(0, gMan.numShotsHitOthers[0]);
	}
}
