// The game's scenes, built in code as the Unity scenes would hold them, with blank placeholder art.
// Build index 0 the main menu, 1 to 7 the versus arena, 8 and 9 the Trials level. The tests build their scenes through it.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

// The inspector settings that only a scene sets.
public class SceneSettings
{
	/// <summary>
	/// Defaults used when Install gets no settings: mode 1 and both mods off.
	/// </summary>
	public int defaultModeForLevel = 1;
	public bool afterYouMod;
	public bool overheatMod;
}

public static partial class Scenes
{
	// Layers, as the scripts number them.
	public const int PlayerLayer = 8, WallLayer = 9, BulletLayer = 10, ShieldLayer = 11, FlagLayer = 12, DeadLayer = 13, HitboxLayer = 16, BigShotLayer = 17, OpenDoorLayer = 20, EnemyLayer = 21;

	/// <summary>
	/// Read by SavedData and LevelManager as they build; Install replaces it on each call.
	/// </summary>
	public static SceneSettings Settings = new SceneSettings();

	/// <summary>
	/// Filled by BuildPrefabs and shared by every scene built afterwards; the scene builders only
	/// hold references to them.
	/// </summary>
	static GameObject savedDataPrefab, bulletPrefab, corePrefab, powerupPrefab, sawExplosion;
	static GameObject[] explosionPrefabs;

	// Resets the engine, builds the prefabs and hands the scene loader to the engine; the caller loads the first scene.
	public static void Install(SceneSettings settings = null)
	{
		// Reset comes first so the new layer matrix and prefabs are not mixed with an earlier
		// engine state.
		Engine.Reset();
		// Settings must be in place before the prefabs are built, since SavedData reads
		// Settings.overheatMod.
		Settings = settings ?? new SceneSettings();
		SetLayerMatrix();
		Engine.Build(BuildPrefabs);
		// Load becomes the engine's loader, so a scene index reaching the engine is routed back
		// here.
		Engine.SceneLoader = Load;
	}

	static void Load(int index)
	{
		// Any index outside 0 to 7, including negatives and values above 9, falls through to
		// Trials.
		if (index == 0) {
			MainMenu();
		} else if (index >= 1 && index <= 7) {
			Arena(index);
		} else {
			Trials(index);
		}
	}

	// The project's layer collision matrix.
	static void SetLayerMatrix()
	{
		int[] bullets = { BulletLayer, BigShotLayer };
		// Both bullet layers pass through players, dead bodies and open doors. They still hit
		// walls, shields and the flag.
		foreach (int b in bullets) {
			Physics2D.IgnoreLayerCollision(b, PlayerLayer);
			Physics2D.IgnoreLayerCollision(b, DeadLayer);
			Physics2D.IgnoreLayerCollision(b, OpenDoorLayer);
		}
		// Players pass through each other, through dead bodies, open doors and enemies.
		Physics2D.IgnoreLayerCollision(PlayerLayer, PlayerLayer);
		Physics2D.IgnoreLayerCollision(PlayerLayer, DeadLayer);
		Physics2D.IgnoreLayerCollision(DeadLayer, DeadLayer);
		// Dead bodies also pass through each other and through the flag.
		Physics2D.IgnoreLayerCollision(DeadLayer, FlagLayer);
		Physics2D.IgnoreLayerCollision(PlayerLayer, OpenDoorLayer);
		Physics2D.IgnoreLayerCollision(PlayerLayer, EnemyLayer);
		// Hitboxes ignore every layer except bullets, big shots, enemies and players. HitboxLayer
		// is not excepted, so hitboxes also ignore each other.
		for (int layer = 0; layer < 32; layer++) {
			if (layer != BulletLayer && layer != BigShotLayer && layer != EnemyLayer && layer != PlayerLayer) {
				Physics2D.IgnoreLayerCollision(HitboxLayer, layer);
			}
		}
	}

	//******** Helpers ********

	public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = new GameObject(name);
		if (parent != null) {
			// With worldPositionStays false and the local position set afterwards, x, y and z are
			// relative to the parent. For example, Obj("CamPos", screenAt(0, 60), 0, 0, -30) ends
			// up at world (0, 60, -30).
			go.transform.SetParent(parent.transform, false);
		}
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static T Add<T>(GameObject go) where T : Component
	{
		return go.AddComponent<T>();
	}

	static TextMeshPro Text(string name, GameObject parent, float x, float y, string text = "")
	{
		// The text gets its own child object at (x, y), so its position is independent of the
		// parent's other parts.
		TextMeshPro t = Add<TextMeshPro>(Obj(name, parent, x, y));
		t.text = text;
		return t;
	}

	static Animator Anim(string name, GameObject parent, float x = 0, float y = 0)
	{
		return Add<Animator>(Obj(name, parent, x, y));
	}

	static Sprite[] Sprites(string prefix, int count)
	{
		Sprite[] sprites = new Sprite[count];
		for (int i = 0; i < count; i++) {
			// Names are zero-padded to four digits, e.g. Sprites("Goat", 8) yields "Goat_0000" to
			// "Goat_0007", and 1440 frames end at "_1439".
			sprites[i] = new Sprite(prefix + "_" + i.ToString("0000"));
		}
		return sprites;
	}

	static AudioClip Clip(string name)
	{
		return new AudioClip(name);
	}

	static AudioClip[] Clips(string prefix, int count)
	{
		AudioClip[] clips = new AudioClip[count];
		for (int i = 0; i < count; i++) {
			// Clip names are not padded: Clips("Beam", 2) yields "Beam0" and "Beam1".
			clips[i] = Clip(prefix + i);
		}
		return clips;
	}

	static BoxCollider2D Box(GameObject go, float w, float h, bool trigger = false)
	{
		BoxCollider2D box = Add<BoxCollider2D>(go);
		box.size = new Vector2(w, h);
		// Colliders are solid unless trigger is passed as true.
		box.isTrigger = trigger;
		return box;
	}

	static CircleCollider2D Circle(GameObject go, float r, bool trigger = false)
	{
		CircleCollider2D circle = Add<CircleCollider2D>(go);
		circle.radius = r;
		circle.isTrigger = trigger;
		return circle;
	}

	static GameObject Wall(string name, GameObject parent, float x, float y, float w, float h)
	{
		GameObject wall = Obj(name, parent, x, y);
		// On WallLayer, walls count as ground for the players' ground check and block lasers and
		// bullet starts, since those masks include WallLayer.
		wall.layer = WallLayer;
		Add<SpriteRenderer>(wall);
		Box(wall, w, h);
		return wall;
	}

	static T[] Each<T>(int count, Func<int, T> make)
	{
		// make runs in index order from 0, so objects are created in that order. A count of 0
		// returns an empty array without calling make.
		T[] items = new T[count];
		for (int i = 0; i < count; i++) {
			items[i] = make(i);
		}
		return items;
	}

	static int Mask(params int[] layers)
	{
		int mask = 0;
		foreach (int layer in layers) {
			// Each layer sets one bit, e.g. Mask(WallLayer, PlayerLayer) = (1 << 9) | (1 << 8) =
			// 768. A repeated layer changes nothing.
			mask |= 1 << layer;
		}
		return mask;
	}

	//******** Prefabs, built once and kept outside the scenes ********

	static void BuildPrefabs()
	{
		savedDataPrefab = Engine.MakePrefab(SavedData());
		bulletPrefab = Engine.MakePrefab(Bullet());
		corePrefab = Engine.MakePrefab(Pickup("PlayerCore", true));
		powerupPrefab = Engine.MakePrefab(Pickup("Powerup", false));
		// Four explosions with gibs, one per character index. Only the saw explosion is built
		// without them.
		explosionPrefabs = Each(4, i => Engine.MakePrefab(Explosion("Explosion" + i, true)));
		sawExplosion = Engine.MakePrefab(Explosion("SawExplosion", false));
	}

	static GameObject SavedData()
	{
		GameObject data = Obj("SavedMatchData");
		data.tag = "SavedData";
		// The overheat flag is copied from Settings when this runs, not read again later.
		Add<SavedMatchData>(data).overheat = Settings.overheatMod;
		GameObject music = Obj("Music", data);
		// The music object is a tagged child of the saved data, so the AudioManager travels with
		// it.
		music.tag = "Music";
		AudioManager audio = Add<AudioManager>(music);
		audio.mixer = new AudioMixer { name = "MasterMixer" };
		audio.musicSource = Add<AudioSource>(music);
		audio.menuMusic = Clip("MenuMusic");
		// Three battle clips: AudioManager picks battleMusic[track - 1], so tracks 1 to 3 fit.
		audio.battleMusic = Clips("BattleMusic", 3);
		audio.victoryMusic = Clip("VictoryMusic");
		return data;
	}

	static GameObject Bullet()
	{
		GameObject bullet = Obj("Bullet");
		bullet.tag = "Bullet";
		bullet.layer = BulletLayer;
		Rigidbody2D body = Add<Rigidbody2D>(bullet);
		body.mass = 5;
		// With no gravity and bounciness 1, a bullet keeps a straight path and its speed off each
		// bounce.
		body.gravityScale = 0;
		Circle(bullet, 0.14f).bounciness = 1;
		Add<ParticleSystem>(bullet);
		Add<AudioSource>(bullet);
		BulletController controller = Add<BulletController>(bullet);
		controller.bulletHit = Clip("BulletHit");
		// Eight sprite variants are built inactive under the bullet, with the controller holding
		// them by index.
		controller.BulletSpriteObject = Each(8, i => {
			GameObject sprite = Obj("BulletSprite" + i, bullet);
			Add<SpriteRenderer>(sprite);
			Add<Animator>(sprite);
			Add<TrailRenderer>(sprite);
			sprite.SetActive(false);
			return sprite;
		});
		return bullet;
	}

	static GameObject Pickup(string name, bool core)
	{
		GameObject pickup = Obj(name);
		Add<SpriteRenderer>(pickup);
		Add<Animator>(pickup);
		Add<AudioSource>(pickup);
		// The pickup's circle is a trigger, so players pass through it.
		Circle(pickup, 1f, true);
		PowerupAndPickupController controller = Add<PowerupAndPickupController>(pickup);
		controller.isCore = core;
		// Only the core gets the extra light child; the powerup prefab has none.
		if (core) {
			GameObject light = Obj("coreLight", pickup);
			Add<SpriteRenderer>(light);
			Add<Animator>(light);
		}
		return pickup;
	}

	static GameObject Explosion(string name, bool gibs)
	{
		GameObject explosion = Obj(name);
		ExplosionControlScript script = Add<ExplosionControlScript>(explosion);
		script.includeGibbedBits = gibs;
		if (gibs) {
			GameObject[] parts = Each(7, i => {
				GameObject part = Obj(new[] { "Head", "Torso", "Arm1", "Arm2", "Hips", "Leg1", "Leg2" }[i], explosion);
				// Each gib part is scaled to a third; the seven are then handed to the script by
				// their fixed array positions.
				part.transform.localScale = new Vector3(0.3333f, 0.3333f, 0.3333f);
				Add<SpriteRenderer>(part);
				Add<Rigidbody2D>(part);
				return part;
			});
			script.head = parts[0];
			script.torso = parts[1];
			script.arm1 = parts[2];
			script.arm2 = parts[3];
			script.hips = parts[4];
			script.leg1 = parts[5];
			script.leg2 = parts[6];
		}
		return explosion;
	}

	//******** The player robot, as every scene holds it ********

	static CharacterSpriteArray[] torsoOff, torsoShieldArm, torsoShieldLights;
	static Sprite[] gunLightFrames;

	static CharacterSpriteArray[] CharacterSprites(string prefix, int count)
	{
		// One array per character 0 to 3, named prefix, character, then frame, e.g.
		// "TorsoOff2_0359" for the last of 360.
		return Each(4, c => new CharacterSpriteArray { character = Sprites(prefix + c, count) });
	}

	public static PlayerController Player(int num, float x, float y)
	{
		// The null check makes the large tables (360, 720 and 1440 frames) get built once, not
		// once per player.
		if (torsoOff == null) {
			torsoOff = CharacterSprites("TorsoOff", 360);
			torsoShieldArm = CharacterSprites("TorsoShieldArm", 360);
			torsoShieldLights = CharacterSprites("TorsoShieldLight", 720);
			gunLightFrames = Sprites("GunLight", 1440);
		}
		GameObject player = Obj("Player" + num, null, x, y);
		player.tag = "Player" + num;
		// PlayerLayer is the layer that SetLayerMatrix makes bullets and other players pass
		// through.
		player.layer = PlayerLayer;
		Rigidbody2D body = Add<Rigidbody2D>(player);
		body.mass = 18;
		Circle(player, 1f);

		// The ground check sits 1.05 below the centre, just outside the body's circle of radius 1.
		GameObject groundCheck = Obj("GroundCheck", player, 0, -1.05f);
		GameObject arm = Obj("Arm", player);
		// The bullet origin and shield are children of the arm, so they turn with it: the muzzle
		// 1.6 out, the shield 1 out and half a unit nearer the camera.
		GameObject bulletOrigin = Obj("BulletOrigin", arm, 1.6f, 0);
		GameObject shield = Obj("Shield", arm, 1f, 0, -0.5f);
		Add<SpriteRenderer>(shield);
		Animator shieldAnim = Add<Animator>(shield);
		Add<ParticleSystem>(shield);
		ShieldController shieldController = Add<ShieldController>(shield);
		shieldController.shieldDamageSound = Add<AudioSource>(shield);
		shieldController.damageSoundEffects = Clips("ShieldHit", 2);
		GameObject front = Obj("ShieldFront", shield, 0.3f, 0);
		GameObject back = Obj("ShieldBack", shield, -0.3f, 0);
		GameObject trigger = Obj("ShieldTrigger", shield, 0.5f, 0);
		foreach (GameObject part in new[] { front, back, trigger }) {
			part.layer = ShieldLayer;
			// The shield's three colliders sit on ShieldLayer and start inactive.
			part.SetActive(false);
		}
		// The front and back plates are 0.3 x 2.4 polygons at ±0.3; the trigger is a 0.6 x 2.6 box
		// slightly ahead of them.
		shieldController.shieldFront = Add<PolygonCollider2D>(front);
		((PolygonCollider2D)shieldController.shieldFront).size = new Vector2(0.3f, 2.4f);
		shieldController.shieldBack = Add<PolygonCollider2D>(back);
		((PolygonCollider2D)shieldController.shieldBack).size = new Vector2(0.3f, 2.4f);
		shieldController.shieldTrigger = Box(trigger, 0.6f, 2.6f, true);
		Add<ShieldTriggerDetector>(trigger);
		shieldController.player = player;
		GameObject cracks = Obj("ShieldCracks", shield);
		Add<SpriteRenderer>(cracks);

		PlayerController controller = Add<PlayerController>(player);
		// Player numbers are 1-based in names and tags but 0-based here, e.g. Player3 gets
		// playerNum 2. Each starts on the character of the same index.
		controller.playerNum = num - 1;
		controller.chosenCharacter = num - 1;
		controller.groundCheck = groundCheck.transform;
		// Ground is walls only. Lasers also stop at players and shields, while bullet starts are
		// blocked by walls and players.
		controller.whatIsGround = Mask(WallLayer);
		controller.arm = arm;
		controller.laserPointer = Obj("LaserPointer", player);
		Add<LineRenderer>(controller.laserPointer);
		controller.laserPointer.SetActive(false);
		controller.laserBlockers = Mask(WallLayer, PlayerLayer, ShieldLayer);
		controller.bulletOrigin = bulletOrigin.transform;
		controller.bullet = bulletPrefab;
		controller.bulletStartBlockers = Mask(WallLayer, PlayerLayer);
		controller.muzzleEffects = Anim("MuzzleEffects", bulletOrigin);
		controller.shield = shield;
		controller.shieldCollider1 = front;
		controller.shieldCollider2 = back;
		controller.shieldCollider3 = trigger;
		controller.shieldCracks = cracks;
		controller.cracks1 = new Sprite("Cracks1");
		controller.cracks2 = new Sprite("Cracks2");
		controller.body = Obj("Body", player);
		Add<SpriteRenderer>(controller.body);
		controller.gunLight = Obj("GunLight", arm);
		Add<SpriteRenderer>(controller.gunLight);
		controller.shieldLight = Obj("ShieldLight", player);
		Add<SpriteRenderer>(controller.shieldLight);
		controller.boostJet = Anim("BoostJet", player);
		controller.repulsorPowerup = Obj("RepulsorPowerup", player);
		Add<SpriteRenderer>(controller.repulsorPowerup);
		controller.repulsorSpriteObject = Obj("RepulsorSprite", controller.repulsorPowerup);
		Add<SpriteRenderer>(controller.repulsorSpriteObject);
		// The repulsor and its sprite child start inactive, and the laser pointer above does too.
		controller.repulsorPowerup.SetActive(false);
		controller.repulsorNormalFrames = Each(10, i => new Texture2D("RepulsorNormal" + i));
		controller.repulsorSpriteFrames = Sprites("Repulsor", 10);
		// The repulsor acts on both bullet layers.
		controller.repulsorEnemyAffectedLayers = Mask(BulletLayer, BigShotLayer);
		controller.beamStart = Obj("BeamStart", bulletOrigin);
		Add<SpriteRenderer>(controller.beamStart).enabled = false;
		controller.beamEnd = BeamPiece("BeamEnd", bulletOrigin, Vector3.one);
		// The beam is an end piece at full scale plus ten mid pieces at scale (0.5, 0.2, 0.2),
		// each hidden with its collider disabled by BeamPiece.
		controller.beamMid = Each(10, i => BeamPiece("BeamMid" + i, bulletOrigin, new Vector3(0.5f, 0.2f, 0.2f)));
		controller.TorsoOffSprites = torsoOff;
		controller.TorsoShieldArmSprites = torsoShieldArm;
		controller.TorsoShieldLights = torsoShieldLights;
		controller.gunLightFrames = gunLightFrames;
		controller.legs = Obj("Legs", player);
		Add<SpriteRenderer>(controller.legs);
		Add<Animator>(controller.legs);
		// One legs animator controller per character index, 0 to 3.
		controller.LegControllers = Each(4, i => new RuntimeAnimatorController("Legs" + i));
		// Players share the four prefabs built in BuildPrefabs, not their own copies.
		controller.charExplosion = explosionPrefabs;
		controller.playerCore = corePrefab;
		controller.jumpAudioSource = Add<AudioSource>(Obj("JumpAudio", player));
		controller.shootAudioSource = Add<AudioSource>(Obj("ShootAudio", player));
		controller.overheatAudioSource = Add<AudioSource>(Obj("OverheatAudio", player));
		controller.overheatAudioSource.clip = Clip("Overheat");
		controller.jumpSFX1 = Clip("Jump1");
		controller.jumpSFX2 = Clip("Jump2");
		controller.gunfireSound = Clip("Gunfire");
		controller.beamSound = Clip("Beam");

		controller.playerHitbox = Obj("Hitbox", player);
		controller.playerHitbox.layer = HitboxLayer;
		// The hitbox is a trigger of radius 0.9 on HitboxLayer, so it only meets bullets, big
		// shots, enemies and players.
		Circle(controller.playerHitbox, 0.9f, true);
		PlayerHitboxController hitbox = Add<PlayerHitboxController>(controller.playerHitbox);
		hitbox.attachedEntity = player;
		return controller;
	}

	// A beam piece at its scale in the scene, 2.56 x 0.6 units at that scale
	static GameObject BeamPiece(string name, GameObject parent, Vector3 scale)
	{
		GameObject piece = Obj(name, parent);
		piece.transform.localScale = scale;
		Add<SpriteRenderer>(piece).enabled = false;
		Add<DeathBeamBehaviour>(piece);
		// Dividing by the scale keeps the collider's scaled size fixed. For a mid piece at (0.5,
		// 0.2), the local size is 2.56 / 0.5 = 5.12 by 0.6 / 0.2 = 3.
		Box(piece, 2.56f / scale.x, 0.6f / scale.y, true).enabled = false;
		return piece;
	}

	//******** Teleporter, as every scene holds it ********

	static GameObject Teleporter(int num, GameObject parent, float x, float y)
	{
		GameObject tele = Obj("Teleporter" + num, parent, x, y);
		Add<DeathBeamBehaviour>(tele);
		// The teleporter's 2.4 x 3 trigger starts disabled, as does the bubble's circle below.
		Box(tele, 2.4f, 3f, true).enabled = false;
		Add<AudioSource>(tele);
		Obj("Teleporter_SpawnLocation", tele, 0, 0.5f);
		// The glow parts and the bubble start inactive; the particles, text, button icon, front
		// and back start active.
		Add<SpriteRenderer>(Obj("Teleporter_Glow", tele)).gameObject.SetActive(false);
		Add<SpriteRenderer>(Obj("Teleporter_Glow_Back", tele)).gameObject.SetActive(false);
		Anim("Teleporter_Particles", tele);
		Animator bubble = Anim("Teleporter_Bubble", tele);
		Circle(bubble.gameObject, 1.5f, true).enabled = false;
		bubble.gameObject.SetActive(false);
		// The text stands 2 above the teleporter, with the button icon at 2.5.
		TextMeshPro text = Text("Teleporter_Text", tele, 0, 2);
		Add<ScreenShake>(text.gameObject);
		Anim("Teleporter_ButtonIcon", tele, 0, 2.5f);
		Add<SpriteRenderer>(Obj("Teleporter_Front", tele));
		Add<SpriteRenderer>(Obj("Teleporter_Back", tele));
		return tele;
	}

	static void Respawner(PlayerRespawner respawner, GameObject[] teleporters, GameObject camera)
	{
		respawner.spawnPoints = teleporters;
		// The part arrays are sized to the teleporter count and left with null entries here. Only
		// spawnPoints holds the teleporters themselves.
		int n = teleporters.Length;
		respawner.teleporterSpawnLoc = new GameObject[n];
		respawner.teleporterGlow = new GameObject[n];
		respawner.teleporterGlowBack = new GameObject[n];
		respawner.teleporterParticles = new GameObject[n];
		respawner.teleporterBeam = new GameObject[n];
		respawner.teleporterText = new GameObject[n];
		respawner.teleporterIcon = new GameObject[n];
		respawner.teleporterFront = new GameObject[n];
		respawner.teleporterBack = new GameObject[n];
		// The glow, glow back and spawn icon frame counts differ: 5, 4 and 8.
		respawner.teleporterGlowSprite = Sprites("TeleporterGlow", 5);
		respawner.teleporterGlowBackSprite = Sprites("TeleporterGlowBack", 4);
		respawner.spawnIcons = Sprites("SpawnIcon", 8);
		respawner.BeamSounds = Clips("Beam", 2);
		respawner.teleporterIdleFrame = new Sprite("TeleporterIdle");
		respawner.mainCamera = camera;
	}

	//******** The camera and the game manager with its HUD, as the versus and Trials levels hold them ********

	static GameObject Camera(GameObject parent, float size)
	{
		// z -30 matches the screens' camera points; the tag marks it as the main camera.
		GameObject camera = Obj("Main Camera", parent, 0, 0, -30);
		camera.tag = "MainCamera";
		Add<Camera>(camera).orthographicSize = size;
		Add<ScreenShake>(camera);
		Add<CameraAspectRatio>(camera);
		Add<CameraAspectRatioController>(camera);
		return camera;
	}

	// The level's game manager: camera, HUD, pause screen and match end sequence; the objects the mode uses come after.
	static GameManager LevelManager(GameObject controlZone, GameObject flag, GameObject[] goals, GameObject[] teleporters)
	{
		GameObject root = Obj("!GameManager");
		GameManager gMan = Add<GameManager>(root);
		Add<AudioSource>(root);
		// The level camera is a child of the manager root with orthographic size 16, against 21 on
		// the menu.
		GameObject camera = Camera(root, 16);
		// Mode and mod flags come from Settings as it stands when the level is built.
		gMan.defaultModeForLevel = Settings.defaultModeForLevel;
		gMan.afterYouMod = Settings.afterYouMod;
		gMan.overheatMod = Settings.overheatMod;
		gMan.savedDataPrefab = savedDataPrefab;
		gMan.bullet = bulletPrefab;
		gMan.controlZone = controlZone;
		gMan.flag = flag;
		gMan.flagGoals = goals;
		gMan.countdown = Clip("Countdown");
		gMan.startMatch = Clip("StartMatch");
		gMan.death = Clip("Death");
		gMan.confirm = Clip("Confirm");
		gMan.gunCharged = Clip("GunCharged");
		gMan.matchOver = Clip("MatchOver");

		gMan.screenOverlay = Obj("ScreenOverlay", camera, 0, 0, 1);
		Add<SpriteRenderer>(gMan.screenOverlay);
		gMan.screenAnimations = Anim("ScreenAnimations", camera).gameObject;
		gMan.clockObject = Text("Clock", root, 0, 14);
		gMan.iconCharPics = Sprites("IconChar", 4);
		// The HUD row sits at y 13, just below the clock at 14. Its icons are spaced 14 apart from
		// x -21: -21, -7, 7 and 21.
		GameObject hud = Obj("HUD", root, 0, 13);
		gMan.playerIcon = Each(4, i => {
			GameObject icon = Obj("PlayerIcon" + (i + 1), hud, -21 + i * 14, 0);
			Add<SpriteRenderer>(icon);
			Add<Animator>(icon);
			Add<ScreenShake>(icon);
			return icon;
		});
		gMan.playerIconPics = Each(4, i => Add<SpriteRenderer>(Obj("IconPic", gMan.playerIcon[i])).gameObject);
		gMan.playerPowerupGUIPic = Each(4, i => Anim("PowerupPic", gMan.playerIcon[i]).gameObject);
		gMan.playerPowerupGUITimer = Each(4, i => Add<TextMesh>(Obj("PowerupTimer", gMan.playerIcon[i], 1, 0)).gameObject);
		gMan.playerScoreBoards = Each(4, i => Text("ScoreBoard", gMan.playerIcon[i], 2, 0));
		// Each player gets five health tabs, 0.5 apart from 3 units right of its icon.
		gMan.healthTabs = Each(4, i => new HealthTabArray { numTabs = Each(5, t => Add<SpriteRenderer>(Obj("HealthTab" + t, gMan.playerIcon[i], 3 + t * 0.5f, 0)).gameObject) });
		gMan.pointScoreAnim = Each(4, i => {
			Animator anim = Anim("PointScore" + (i + 1), root);
			Add<AudioSource>(anim.gameObject);
			return anim;
		});
		gMan.playerArrows = Each(4, i => {
			GameObject pointer = Obj("PlayerPointer" + (i + 1), root);
			PlayerNamePointerController arrow = Add<PlayerNamePointerController>(pointer);
			arrow.attachedPlyrNum = i + 1;
			arrow.arrow = Anim("Arrow", pointer);
			arrow.nameTag = Text("NameTag", pointer, 0, 1.5f, "P" + (i + 1)).transform;
			// Name pointers are built inactive, each tagged "P1" to "P4" by player.
			pointer.SetActive(false);
			return pointer;
		});
		gMan.matchEndSequence = MatchEnd(root);
		// The match end's press-X button gets a hold button with no menu manager, pointed at this
		// level's manager instead.
		RadialFill(gMan.matchEndSequence.pressXButton, null, 0, 0, 0).gMan = gMan;
		PauseScreen(root);

		PlayerRespawner respawner = Add<PlayerRespawner>(root);
		Respawner(respawner, teleporters, camera);
		return gMan;
	}

	static void PauseScreen(GameObject root)
	{
		GameObject canvas = Obj("PauseScreen", root);
		Add<Image>(canvas);
		Material baseMat = new Material("PauseTextBase"), glowMat = new Material("PauseTextGlow");
		RectTransform window = Add<RectTransform>(Obj("PauseWindow", canvas));
		PauseScreenController pause = Add<PauseScreenController>(canvas);
		// The pause controller starts disabled. Its private fields are filled through Set, since
		// they are not public.
		pause.enabled = false;
		Set(pause, "pauseWindow", window);
		Set(pause, "pauseTitle", MenuEntry("Title", window.gameObject, "", baseMat, glowMat));
		Set(pause, "bulletSelector", Obj("BulletSelector", window.gameObject).transform);
		string[] labels = { "RESUME", "RESTART", "OPTIONS", "EXIT TO MENU" };
		// The four items are created in order: resume, restart, options and exit to menu. They
		// share the pause screen's base and glow materials.
		Set(pause, "menuItems", new List<MenuItem>(Each(4, i => MenuEntry("MenuItem" + i, window.gameObject, labels[i], baseMat, glowMat))));
	}

	static MenuItem MenuEntry(string name, GameObject parent, string label, Material baseMat, Material glowMat)
	{
		GameObject go = Obj(name, parent);
		MenuItem item = Add<MenuItem>(go);
		item.selectPoint = Obj("SelectPoint", go, -5, 0).transform;
		item.image = Add<Image>(go);
		// Menu entries use the screen-space text type, which Program.VisibleTexts checks through
		// OnScreen rather than the camera view.
		item.text = Add<TextMeshProUGUI>(go);
		item.text.text = label;
		Set(item, "textBaseMat", baseMat);
		Set(item, "textGlowMat", glowMat);
		return item;
	}

	// Sets a private serialized field, as the inspector does.
	static void Set(object target, string field, object value)
	{
		// GetField also finds public fields inherited from a base class, but not private ones
		// declared there. A name it cannot find returns null, and SetValue then throws a
		// NullReferenceException.
		target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).SetValue(target, value);
	}

	static MatchEndSequenceController MatchEnd(GameObject root)
	{
		GameObject seq = Obj("MatchEndSequence", root);
		Add<AudioSource>(seq);
		MatchEndSequenceController end = Add<MatchEndSequenceController>(seq);
		end.screenFader = Obj("ScreenFader", seq, 0, 0, -5);
		Add<SpriteRenderer>(end.screenFader);
		// The frames sit 12.5 apart from x -18.75, at y -30 below the view.
		end.plFrames = Each(4, i => Obj("PlayerFrame" + (i + 1), seq, -18.75f + i * 12.5f, -30));
		end.plPortraits = Each(4, i => Add<SpriteRenderer>(Obj("Portrait", end.plFrames[i])).gameObject);
		end.charPics = Sprites("CharPic", 4);
		end.winnerGraphic = Text("WinnerGraphic", seq, -40, 0).gameObject;
		end.plFrameBoxes = Each(4, i => Add<SpriteRenderer>(Obj("FrameBox", end.plFrames[i])).gameObject);
		end.boxFrames = Sprites("BoxFrame", 11);
		end.statBoxes = Each(4, i => Obj("StatBox", end.plFrames[i], 0, 5));
		// Each value text is a child of its label text, 3 units to its right, and the label sits
		// in the player's stat box.
		end.shotsFiredText = Each(4, i => Text("ShotsFired", Text("ShotsLabel", end.statBoxes[i], -3, 1, "SHOTS").gameObject, 3, 0));
		end.enemyHitsText = Each(4, i => Text("EnemyHits", Text("HitsLabel", end.statBoxes[i], -3, 0, "HITS").gameObject, 3, 0));
		end.selfHitsText = Each(4, i => Text("SelfHits", Text("SelfLabel", end.statBoxes[i], -3, -1, "SELF").gameObject, 3, 0));
		end.pressXButton = Obj("PressXButton", seq, 0, -30);
		end.xIcon = Add<SpriteRenderer>(Obj("XIcon", end.pressXButton)).gameObject;
		end.iconFramesPS = Sprites("IconPS", 4);
		end.iconFramesXB = Sprites("IconXB", 4);
		end.iconFramesKB = Sprites("IconKB", 4);
		end.coreScoreBoard = Each(4, i => Obj("CoreScoreBoard", end.plFrames[i], 0, 5));
		end.fragBar = Each(4, i => Obj("FragBar", end.coreScoreBoard[i]).transform);
		end.coreBar = Each(4, i => Obj("CoreBar", end.coreScoreBoard[i]).transform);
		end.masterBar = Each(4, i => Obj("MasterBar", end.coreScoreBoard[i]).transform);
		end.numFrags = Each(4, i => Text("NumFrags", end.coreScoreBoard[i], -1, 0));
		end.numCores = Each(4, i => Text("NumCores", end.coreScoreBoard[i], 1, 0));
		// Each player's master bar holds 75 graph line transforms.
		end.graphs = Each(4, i => new GraphLineArray { graphLines = Each(75, n => Obj("GraphLine" + n, end.masterBar[i].gameObject).transform) });
		// Deactivated only once all its children exist, so the whole sequence starts hidden.
		seq.SetActive(false);
		return end;
	}
}
