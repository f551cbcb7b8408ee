// Scenes 1 to 7: one plain versus arena with everything the versus levels hold.
using TMPro;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Arena builds every versus level from the same layout, so the index only names the root, e.g.
	/// scene 3 yields "Level3". Objects that the manager needs are built first and handed to
	/// LevelManager at the end.
	/// </summary>
	static void Arena(int index)
	{
		// Players come first, so that their Start runs before the managers' Start
		Each(4, i => Player(i + 1, -20 + i * 13.3f, -12));

		// Obj with no parent and no position puts the root at the world origin, so every level
		// child's local position is also its world position.
		GameObject level = Obj("Level" + index);
		Wall("Floor", level, -3, -15, 54, 2);
		Wall("Ceiling", level, 0, 16, 60, 2);
		Wall("LeftWall", level, -29, 0, 2, 34);
		Wall("RightWall", level, 29, 0, 2, 34);
		Wall("Platform", level, 0, -7, 14, 1);
		// A pit by the right wall, with the death zone at its bottom
		GameObject deathZone = Obj("DeathZone", level, 26, -17);
		deathZone.tag = "DeathZone";
		// Box leaves isTrigger false here, so the death zone is a solid 4 x 1 box at the pit's
		// bottom.
		Box(deathZone, 4, 1);

		// Wall already puts the block on WallLayer with a solid collider; the tag and controller
		// are added on top of that.
		GameObject block = Wall("BreakableBlock", level, 24, 0, 2, 2);
		block.tag = "Block";
		Add<BreakableBlockController>(block);

		GameObject hazard = Obj("ElectricHazard", level, -24, 0);
		Box(hazard, 2, 2, true);
		ElecShockTrigger shock = Add<ElecShockTrigger>(hazard);
		shock.shockAnim = Add<Animator>(hazard);
		shock.smallShockSound = Clips("SmallShock", 2);
		shock.largeShockSound = Clips("LargeShock", 2);
		// Two separate sources let the hazard play two shock sounds at once.
		shock.shockSounds = new[] { Add<AudioSource>(hazard), Add<AudioSource>(hazard) };

		GameObject background = Obj("Background", level, 0, 0, 20);
		Add<SpriteRenderer>(background);
		Add<RotateBackground>(background);
		GameObject glow = Obj("LevelGlow", level, 0, 0, 19);
		Add<SpriteRenderer>(glow);
		Add<LevelGlowEffect>(glow);
		GameObject cloud = Obj("Cloud", level, -20, 10, 15);
		Add<SpriteRenderer>(cloud);
		Add<CloudMovement>(cloud).isFar = true;
		GameObject scroller = Obj("ScrollingStars", level, 0, 0, 25);
		Add<ScrollingBackgroundController>(scroller).animatedMaterial = new Material("Stars");

		// x comes from the array and y alternates with the index: i = 0 gives (-20, -13), 1 gives
		// (-7, 4), 2 gives (7, -13) and 3 gives (20, 4).
		GameObject[] teleporters = Each(4, i => Teleporter(i + 1, level, new[] { -20f, -7f, 7f, 20f }[i], i % 2 == 0 ? -13 : 4));

		GameObject zone = Obj("ControlZone", level, 0, -5);
		Box(zone, 8, 3, true);
		Add<SpriteRenderer>(zone);
		ControlZoneController zoneController = Add<ControlZoneController>(zone);
		zoneController.zoneIdle = Sprites("ZoneIdle", 8);
		zoneController.zoneGlow = Sprites("ZoneGlow", 8);
		zoneController.ControlZoneGlow = Obj("ControlZoneGlow", zone);
		Add<SpriteRenderer>(zoneController.ControlZoneGlow);

		GameObject flag = Obj("Flag", level, 0, -5.5f);
		flag.layer = FlagLayer;
		Add<Rigidbody2D>(flag).mass = 2;
		Box(flag, 1, 1.5f);
		FlagController flagController = Add<FlagController>(flag);
		flagController.goat = Sprites("Goat", 8);
		flagController.flagGoat = Add<SpriteRenderer>(flag);

		GameObject[] goals = Each(3, i => {
			// The three goals sit at (-22, -12), (20, -12) and (0, 1); each starts with its circle
			// trigger disabled.
			GameObject goal = Obj("FlagGoal" + (i + 1), level, new[] { -22f, 20f, 0f }[i], new[] { -12f, -12f, 1f }[i]);
			Add<Animator>(goal);
			Circle(goal, 2, true).enabled = false;
			Add<FlagGoalSensor>(goal);
			return goal;
		});

		// The powerup spawners beside the platform, within a double jump of the floor
		GameObject[] spawners = Each(2, i => {
			// The spawners mirror each other at x = -12 and 12, both at y = -6, one unit above the
			// platform's top.
			GameObject spawner = Obj("PowerupSpawner" + (i + 1), level, i == 0 ? -12 : 12, -6);
			spawner.tag = "PowerupSpawner";
			Box(spawner, 2, 2, true);
			Add<Animator>(spawner);
			PowerupSpawnpointController controller = Add<PowerupSpawnpointController>(spawner);
			controller.powerup = powerupPrefab;
			controller.spawnLocation = Obj("SpawnLocation", spawner);
			controller.popupText = Anim("PopupText", spawner, 0, 2).gameObject;
			return spawner;
		});

		// The zone and flag controllers exist before the manager, so their back references are set
		// once LevelManager has returned it.
		GameManager gMan = LevelManager(zone, flag, goals, teleporters);
		zoneController.gameManager = gMan.gameObject;
		flagController.gameManager = gMan;
	}
}
