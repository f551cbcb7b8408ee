// Powerups: the spawners, the pickups and what each powerup does, and the mods that make them permanent.
using System.Linq;
using InControl;
using UnityEngine;
using Xunit;

public class PowerupTests
{
	static GameObject[] Powerups()
	{
		// Matches powerups by clone name and keeps only those active in the hierarchy, so hidden
		// ones are not counted.
		return Engine.AllObjects().Where(go => go.name == "Powerup(Clone)" && go.activeInHierarchy).ToArray();
	}

	[Fact]
	public void UnblockedSpawnersLightUpOnTheTimerAndAPickupGivesItsPowerup()
	{
		GameManager gMan = Game.Match(1);
		// No powerup exists at 5 seconds; by 6.5 seconds both spawners are lit and each holds one.
		Game.Wait(5);
		Assert.Empty(Powerups());
		Game.Wait(1.5f);
		GameObject[] powerups = Powerups();
		Assert.Equal(2, powerups.Length);
		Assert.All(gMan.powerupSpawns, spawner => Assert.True(spawner.GetComponent<PowerupSpawnpointController>().platformActive));

		PowerupAndPickupController pickup = powerups[0].GetComponent<PowerupAndPickupController>();
		PlayerController robot = Game.Player(1);
		robot.transform.position = powerups[0].transform.position;
		Game.Wait(0.1f);
		// The four flags follow powerupType 0 to 3, and only the flag matching the picked type may
		// be set.
		bool[] given = { robot.bigShotReady, robot.burstShotReady, robot.repulsorTimeout > 0, robot.beamCannonReady };
		Assert.Equal(Enumerable.Range(0, 4).Select(type => type == pickup.powerupType), given);
		// The spawner of the taken pickup goes dark and stays dark for at least 3.1 seconds,
		// leaving only the other powerup.
		Assert.False(pickup.parentPlatform.GetComponent<PowerupSpawnpointController>().platformActive);
		Game.Wait(3.1f);
		Assert.Single(Powerups());
	}

	[Fact]
	public void WithOnlyTheBeamCannonAllowedTheSpawnersGiveBeamCannons()
	{
		GameManager gMan = Game.Match(1);
		// Turning off the other three types before the first spawn leaves only type 3 for both
		// spawners.
		gMan.bigShotSpawnOn = gMan.burstShotSpawnOn = gMan.repulsorSpawnOn = false;
		Game.Wait(16);
		GameObject[] powerups = Powerups();
		Assert.Equal(2, powerups.Length);
		Assert.All(powerups, p => Assert.Equal(3, p.GetComponent<PowerupAndPickupController>().powerupType));
	}

	[Fact]
	public void ABigShotIsHeavyAndWideABurstFiresThreeAndAPermanentModGivesThemAgain()
	{
		GameManager gMan = Game.Match(1, 1);
		gMan.friendlyFire = false;
		PlayerController robot = Game.Player(1);
		// A ready big shot makes the next bullet a big shot on layer 17 with radius 0.92, and it
		// uses up the flag.
		robot.bigShotReady = true;
		Game.Button(1, InputControlType.RightTrigger);
		BulletController big = gMan.bulletPool.First(b => b.activeSelf).GetComponent<BulletController>();
		Assert.True(big.isBigShot);
		Assert.Equal(17, big.gameObject.layer);
		Assert.Equal(0.92f, big.GetComponent<CircleCollider2D>().radius);
		Assert.False(robot.bigShotReady);

		Game.Wait(1.5f);
		robot.burstShotReady = true;
		Game.Button(1, InputControlType.RightTrigger);
		Game.Wait(0.6f);
		// Four shots in all: the big shot plus the burst's three.
		Assert.Equal(4, gMan.numShotsFired[0]);

		// With the permanent mod on, the burst is ready again within 1.5 seconds of being used.
		gMan.permanentBurstShot = true;
		Game.Wait(1.5f);
		Assert.True(robot.burstShotReady);
	}

	[Fact]
	public void TheRepulsorPushesBackABulletInItsBubble()
	{
		GameManager gMan = Game.Match(1);
		PlayerController guarded = Game.Player(2);
		// A timeout of 20 turns the bubble on within a tenth of a second.
		guarded.repulsorTimeout = 20;
		Game.Wait(0.1f);
		Assert.True(guarded.repulsorPowerup.activeSelf);
		Game.Button(1, InputControlType.RightTrigger);
		Rigidbody2D bullet = gMan.bulletPool.First(b => b.activeSelf).GetComponent<Rigidbody2D>();
		Game.Wait(0.15f);
		// Within 0.15 seconds, the bullet's x speed inside the bubble has dropped below 35.
		Assert.True(bullet.velocity.x < 35);
	}

	[Fact]
	public void TheBeamCannonWearsDownAShieldThenKillsThePlayerBehindIt()
	{
		GameManager gMan = Game.Match(1);
		PlayerController target = Game.Player(2);
		// Pad 2 aims left and holds the right bumper before the beam fires, so the beam meets the
		// shield first.
		Game.Pads[1].SetRightStick(-1, 0);
		Game.Pads[1].SetButton(InputControlType.RightBumper, true);
		Game.Player(1).beamCannonReady = true;
		Game.Wait(0.5f);
		Game.Button(1, InputControlType.RightTrigger);
		Game.Wait(1.2f);
		// After 1.2 seconds the target is stunned, with its shield below 3, and is still on layer
		// 8. After another 1.2 seconds it is on layer 13 and player 1 has the hit.
		Assert.True(target.stunDelay > 0);
		Assert.True(target.shieldHealth < 3);
		Assert.Equal(8, target.gameObject.layer);
		Game.Wait(1.2f);
		Assert.Equal(13, target.gameObject.layer);
		Assert.True(gMan.numShotsHitOthers[0] >= 1);
	}

	[Fact]
	public void ABeamKillIsCountedForThePlayerWhoFiredIt()
	{
		GameManager gMan = Game.Match(1, 3);
		Game.Player(2).beamCannonReady = true;
		Game.Button(2, InputControlType.RightTrigger);
		Game.Wait(2.4f);
		Assert.Equal(13, Game.Player(3).gameObject.layer);
		// The hit is counted at index 1, the slot of player 2, who fired.
		Assert.Equal(new[] { 0, 1, 0 }, gMan.numShotsHitOthers.Take(3));
	}

	[Fact]
	public void TheBeamCannonBreaksABlockInItsWay()
	{
		Game.Match(1, 1);
		GameObject block = GameObject.FindWithTag("Block");
		block.transform.position = new Vector3(-10, -13, 0);
		Game.Player(1).beamCannonReady = true;
		Game.Button(1, InputControlType.RightTrigger);
		Game.Wait(1.5f);
		// Unity's overloaded equality makes a destroyed object compare equal to null.
		Assert.True(block == null);
	}
}
