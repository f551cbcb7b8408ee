// Scene 0: the main menu, its screens laid out side by side for the camera to move between, and the demo game
// manager with its respawner, four teleporters and four players for the player join screen.
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// MainMenu builds the demo players and the join floor first, then the demo manager and camera,
	/// and finally each menu screen at its own spot in the world.
	/// </summary>
	static void MainMenu()
	{
		// The players stand at x = -9, -3, 3 and 9, the same x values as the teleporters below, so
		// each player starts under its own teleporter.
		PlayerController[] players = Each(4, i => Player(i + 1, -9 + i * 6, -8));

		// The floor is also the teleporters' parent. At world y -10, a local y of 1.5 puts each
		// teleporter at world y -8.5.
		GameObject floor = Wall("JoinFloor", null, 0, -10, 40, 2);
		// Enclosed as the arenas are, so every shot on the join screen meets a wall
		Wall("JoinCeiling", null, 0, 16, 44, 2);
		// The side walls are centred at y 3 with height 28, spanning y -11 to 17. They meet the
		// ceiling at 16 and reach below the floor at -10.
		Wall("JoinLeftWall", null, -21, 3, 2, 28);
		Wall("JoinRightWall", null, 21, 3, 2, 28);
		GameObject[] teleporters = Each(4, i => Teleporter(i + 1, floor, -9 + i * 6, 1.5f));

		// The demo game manager: the players beam in and play on the join screen
		GameObject demo = Obj("!GameManager");
		// This manager runs the join screen's demo play and not a match, which the isMainMenuDemo
		// flag marks.
		GameManager gMan = Add<GameManager>(demo);
		Add<AudioSource>(demo);
		gMan.isMainMenuDemo = true;
		// All four slots are set to playing, so the demo uses every player built above.
		gMan.playerPlaying = new[] { true, true, true, true };
		gMan.bullet = bulletPrefab;
		gMan.savedDataPrefab = savedDataPrefab;
		gMan.screenOverlay = Obj("DemoOverlay", demo);
		Add<SpriteRenderer>(gMan.screenOverlay);
		gMan.screenAnimations = Anim("DemoScreenAnimations", demo).gameObject;
		gMan.clockObject = Text("DemoClock", demo, 0, 200);
		gMan.controlZone = Obj("DemoControlZone", demo);
		gMan.flag = Obj("DemoFlag", demo);
		// An empty array rather than null, since the demo has no flag goals to hand over.
		gMan.flagGoals = new GameObject[0];
		// Each per-player array gets four placeholder objects under the demo root, giving the
		// manager one entry per player just as LevelManager does.
		gMan.playerIcon = Each(4, i => Add<SpriteRenderer>(Obj("DemoIcon" + i, demo)).gameObject);
		gMan.playerArrows = Each(4, i => Obj("DemoArrow" + i, demo));
		gMan.playerPowerupGUIPic = Each(4, i => Anim("DemoPowerupPic" + i, demo).gameObject);
		gMan.playerPowerupGUITimer = Each(4, i => Add<TextMesh>(Obj("DemoPowerupTimer" + i, demo)).gameObject);
		gMan.playerIconPics = Each(4, i => Obj("DemoIconPic" + i, demo));
		// MatchEnd builds its sequence under the demo root and leaves it inactive.
		gMan.matchEndSequence = MatchEnd(demo);
		PlayerRespawner respawner = Add<PlayerRespawner>(demo);
		// The respawner on the same root is flagged as the demo's own spawner.
		respawner.isMainMenuDemoSpawner = true;

		// Camera sets a local position of (0, 0, -30), then this line overrides it. The camera
		// starts 3 units above the title's camera point at (0, 100, -30).
		GameObject cam = Camera(null, 21);
		cam.transform.position = new Vector3(0, 103, -30);
		// The respawner gets the join screen's four teleporters and the menu camera, with its
		// teleporter part arrays left empty.
		Respawner(respawner, teleporters, cam);

		GameObject menu = Obj("MainMenuManager");
		Add<AudioSource>(menu);
		MainMenuManager m = Add<MainMenuManager>(menu);
		m.mainCamera = cam;
		m.gameManager = demo;
		m.savedDataPrefab = savedDataPrefab;
		// The overlay is a child of the camera at local z 1, so it moves with the camera between
		// screens.
		m.screenOverlay = Add<SpriteRenderer>(Obj("ScreenOverlay", cam, 0, 0, 1));
		m.confirmSFX = Clip("Confirm");
		m.Blip1SFX = Clip("Blip1");
		m.Blip2SFX = Clip("Blip2");
		m.gameStartSFX = Clip("GameStart");
		// The chained assignment gives all three sound volumes 0.5.
		m.confirmSFXVolume = m.BlipSFXVolume = m.gameStartSFXVolume = 0.5f;
		m.menuTextBase = new Material("MenuTextBase");
		m.menuTextGlow = new Material("MenuTextGlow");
		m.menuTextOff = new Material("MenuTextOff");

		// Title
		GameObject title = Obj("TitleScreen", null, 0, 100);
		// Every screen has its camera point at local z -30, the camera's own depth. The screens
		// sit 60 units apart, except the 40 between the title at y 100 and the main menu at y 60.
		m.camPos_Title = Obj("CamPos_Title", title, 0, 0, -30).transform;
		Text("Logo", title, 0, 6, "JETPACK MAYHEM");
		m.confButTitle = Anim("ConfirmButton", title, 0, -8);
		Text("PressStart", title, 0, -6, "PRESS START");

		// Main menu
		GameObject main = Obj("MainMenuScreen", null, 0, 60);
		m.camPos_MainMenu = Obj("CamPos_MainMenu", main, 0, 0, -30).transform;
		m.menuBox = Obj("MenuBox", main);
		m.versusText = Text("Versus", main, 0, 6, "VERSUS");
		m.trialsText = Text("Trials", main, 0, 2, "TRIALS");
		m.optionsText = Text("Options", main, 0, -2, "OPTIONS");
		m.quitText = Text("Quit", main, 0, -6, "QUIT");
		m.selectPointVersus = Obj("SelectVersus", main, -6, 6).transform;
		m.selectPointTrials = Obj("SelectTrials", main, -6, 2).transform;
		m.selectPointOptions = Obj("SelectOptions", main, -6, -2).transform;
		m.selectPointQuit = Obj("SelectQuit", main, -6, -6).transform;
		// The selection icon starts on the Versus entry's select point, both at local (-6, 6).
		m.selectionIcon = Obj("SelectionIcon", main, -6, 6).transform;
		m.loadingText = Text("Loading", main, 0, -12, "LOADING...").gameObject;
		// The loading text exists from the start but stays hidden.
		m.loadingText.SetActive(false);

		// Options
		GameObject options = Obj("OptionsScreen", null, 60, 60);
		m.camPos_OptionsScreen = Obj("CamPos_Options", options, 0, 0, -30).transform;
		string[] optionLabels = { "MUSIC VOLUME", "SFX VOLUME", "RESOLUTION", "APPLY", "CREDITS" };
		m.mainMenuOptions = new List<MainMenuOption>(Each(5, i => {
			// The options stack downward from local y 7 in steps of 3: 7, 4, 1, -2 and -5.
			GameObject go = Obj(new[] { "MusicVol", "SFXVol", "ResolutionSelect", "ResolutionConfirm", "Credits" }[i], options, 2, 7 - i * 3);
			MainMenuOption option = Add<MainMenuOption>(go);
			// The index is cast to the enum, so option i gets the enum member whose numeric value
			// is i. The names and labels arrays must follow that same numbering.
			option.menuOption = (MainMenuOption.SelectedOption)i;
			option.menuManager = m;
			// The first three options (the two volumes and resolution) step through values. Apply
			// and credits act as buttons.
			option.interactionType = i < 3 ? MainMenuOption.Interaction.ChangeSelection : MainMenuOption.Interaction.Button;
			// Only the two volume options get a maximum of 10; resolution and the buttons get 0.
			option.selectionMax = i < 2 ? 10 : 0;
			option.selectPoint = Obj("SelectPoint", go, -8, 0).transform;
			option.optionText = Text("Label", go, -4, 0, optionLabels[i]);
			option.textBaseMat = m.menuTextBase;
			option.textGlowMat = m.menuTextGlow;
			// Only stepping options get arrows and an indicator. The volumes use a plain object,
			// while resolution uses a text, created empty here.
			if (i < 3) {
				option.arrowForward = Anim("ArrowForward", go, 8, 0);
				option.arrowBack = Anim("ArrowBack", go, 2, 0);
				option.indicator = i < 2 ? Obj("Indicator", go, 3, 0).transform : Text("Indicator", go, 5, 0).transform;
			}
			return option;
		}));

		// Credits
		GameObject credits = Obj("CreditsScreen", null, 120, 60);
		m.camPos_Credits = Obj("CamPos_Credits", credits, 0, 0, -30).transform;
		Text("CreditsText", credits, 0, 0, "CREDITS");

		// Trials list
		GameObject trials = Obj("TrialsScreen", null, -60, 60);
		m.camPos_Trials = Obj("CamPos_Trials", trials, 0, 0, -30).transform;
		Text("TrialLevel1", trials, 0, 3, "TRIAL 1");
		Text("TrialLevel2", trials, 0, -3, "TRIAL 2");
		// The select points sit 6 units left of each trial label, at the same height.
		m.selectPointTrLevel1 = Obj("SelectTrLevel1", trials, -6, 3).transform;
		m.selectPointTrLevel2 = Obj("SelectTrLevel2", trials, -6, -3).transform;

		// Player join and character pick, with the demo players and teleporters above
		GameObject join = Obj("PlayerJoinScreen", null, 0, 0);
		m.camPos_PlayerJoin = Obj("CamPos_PlayerJoin", join, 0, 0, -30).transform;
		m.CharPortraits = Sprites("CharPortrait", 4);
		// The four boxes are spaced 8.7 apart from x -13, giving -13, -4.3, 4.4 and 13.1 under the
		// join screen.
		m.pSelectBox = Each(4, i => Obj("PlayerSelectBox" + (i + 1), join, -13 + i * 8.7f, -1));
		// Each box's border, portrait, text, arrows and confirm button are children of that box,
		// indexed by player.
		m.pSelectBorder = Each(4, i => Add<SpriteRenderer>(Obj("Border", m.pSelectBox[i])).gameObject);
		m.pSelectPortrait = Each(4, i => Add<SpriteRenderer>(Obj("Portrait", m.pSelectBox[i])).gameObject);
		m.pSelectText = Each(4, i => Text("Text", m.pSelectBox[i], 0, -2));
		m.charSelectArrowForward = Each(4, i => Anim("ArrowForward", m.pSelectBox[i], 2, 0));
		m.charSelectArrowBack = Each(4, i => Anim("ArrowBack", m.pSelectBox[i], -2, 0));
		m.confButPSelect = Each(4, i => Anim("ConfirmButton", m.pSelectBox[i], 0, -3));
		// The controls panels share the boxes' x positions, 2 units lower. Each holds both a PS4
		// and an Xbox variant.
		m.controls = Each(4, i => Obj("Controls" + (i + 1), join, -13 + i * 8.7f, -3));
		m.ps4Controls = Each(4, i => Obj("PS4Controls", m.controls[i]));
		m.xBoxControls = Each(4, i => Obj("XBoxControls", m.controls[i]));
		m.playerSelectConfirm = Obj("PlayerSelectConfirm", join, 0, -6);
		Text("ConfirmText", m.playerSelectConfirm, 0, 0, "HOLD TO CONFIRM");
		// The final confirm button hangs under the shared "hold to confirm" panel, not under a
		// player box.
		m.confButPSelFinal = Anim("ConfirmButton", m.playerSelectConfirm, 0, -1);

		// Match settings
		GameObject settings = Obj("MatchSettingsScreen", null, 60, 0);
		m.camPos_MatchSettings = Obj("CamPos_MatchSettings", settings, 0, 0, -30).transform;
		// The mode and bullet bounce texts start empty, unlike the two fixed labels below them.
		m.modeSelectText = Text("Mode", settings, 0, 6);
		m.bulletBounceText = Text("BulletBounce", settings, 0, 2);
		m.modificationsText = Text("Modifications", settings, 0, -2, "MODIFICATIONS");
		m.confirmText = Text("ConfirmSettings", settings, 0, -6, "CONFIRM");
		m.explanationText = Text("Explanation", settings, 10, 0);
		m.selectPointMode = Obj("SelectMode", settings, -8, 6).transform;
		m.selectPointBulletBounce = Obj("SelectBulletBounce", settings, -8, 2).transform;
		m.selectPointModifications = Obj("SelectModifications", settings, -8, -2).transform;
		m.selectPointConfirm = Obj("SelectConfirm", settings, -8, -6).transform;
		m.modeSelectArrowBack = Anim("ModeArrowBack", settings, -5, 6);
		m.modeSelectArrowForward = Anim("ModeArrowForward", settings, 5, 6);
		m.bulletBounceArrowBack = Anim("BounceArrowBack", settings, -5, 2);
		m.bulletBounceArrowForward = Anim("BounceArrowForward", settings, 5, 2);
		m.flag = Obj("DecorativeFlag", settings, 14, -6);
		// Made kinematic, so the decorative flag's body is not moved by gravity or collisions.
		Add<Rigidbody2D>(m.flag).isKinematic = true;
		Box(m.flag, 1, 1);
		FlagController flag = Add<FlagController>(m.flag);
		// The decorative flag on the settings screen is marked as such, as is its goal below.
		flag.decorative = true;
		flag.goat = Sprites("Goat", 8);
		flag.flagGoat = Add<SpriteRenderer>(m.flag);
		m.flagGoal = Obj("DecorativeGoal", settings, 18, -6);
		Add<Animator>(m.flagGoal);
		Add<FlagGoalSensor>(m.flagGoal).decorative = true;
		m.playerCore = Obj("DecorativeCore", settings, 14, -3);
		Add<SpriteRenderer>(m.playerCore);

		// Modifications
		GameObject mods = Obj("ModificationsScreen", null, 120, 0);
		m.camPos_Modifications = Obj("CamPos_Modifications", mods, 0, 0, -30).transform;
		// Each builds the seven modifications in index order, which Mod relies on to pick each
		// one's name, states and conditions.
		m.modOptions = new List<ModOption>(Each(7, i => Mod(m, mods, i)));

		// Level select
		GameObject levels = Obj("LevelSelectScreen", null, 60, -60);
		m.camPos_LevelSelect = Obj("CamPos_LevelSelect", levels, 0, 0, -30).transform;
		m.levelSelectText = Text("LevelName", levels, 0, 6);
		m.levelDescription = Text("LevelDescription", levels, 0, -6);
		m.selectPointLevel = Obj("SelectLevel", levels, -8, 6).transform;
		m.levelSelectArrowBack = Anim("LevelArrowBack", levels, -5, 6);
		m.levelSelectArrowForward = Anim("LevelArrowForward", levels, 5, 6);
		// Seven level pictures, the same count as the arena scenes 1 to 7.
		m.levelPics = Each(7, i => Add<SpriteRenderer>(Obj("LevelPic" + (i + 1), levels)).gameObject);

		// Hold buttons, the controller count and the menu's background
		RadialFill(menu, m, 0, -12, 0);
		RadialFill(menu, m, 0, -13, 3);
		Add<MasterInputManager>(menu);
		GameObject robot = Obj("BackgroundRobot", null, -40, 95);
		// A gravity scale of 0 keeps the background robot from falling while its controller moves
		// it.
		Add<Rigidbody2D>(robot).gravityScale = 0;
		Add<MenuBackgroundCharController>(robot).moveSpeed = 3;
		Anim("RobotSprite", robot);
		// The drift's targets are about the world's origin; the drawn background follows it at half the distance
		GameObject drift = Obj("CameraDrift", null, 0, 0);
		CameraDrift cameraDrift = Add<CameraDrift>(drift);
		cameraDrift.driftObject = Obj("DriftObject", drift);
		// The background sits at local z 30 under the drift object's root, far behind the screens.
		cameraDrift.background = Add<SpriteRenderer>(Obj("MenuBackground", drift, 0, 0, 30)).gameObject;
	}

	/// <summary>
	/// LevelManager also calls this with a null manager and then sets the button's game manager
	/// reference instead, so m may be null.
	/// </summary>
	static RadialFillButtonController RadialFill(GameObject parent, MainMenuManager m, float x, float y, int icon)
	{
		GameObject button = Obj("RadialFillButton" + icon, parent, x, y);
		RadialFillButtonController fill = Add<RadialFillButtonController>(button);
		fill.mainMenuMan = m;
		fill.iconToShow = icon;
		// The fill image and the animator share the button's own object.
		fill.loadingBar = Add<UnityEngine.UI.Image>(button);
		fill.buttonAnimator = Add<Animator>(button);
		return fill;
	}

	// The seven modifications, their states and the conditions under which one locks or disables another.
	static ModOption Mod(MainMenuManager m, GameObject screen, int i)
	{
		// names, states and the conditions below are all chosen by index i. Index 2 is POWERUPS,
		// and 3 to 5 are the three with a PERMANENT state.
		string[] names = { "FRIENDLY FIRE", "WEAK SHIELDS", "POWERUPS", "BIG SHOT", "BURST SHOT", "REPULSOR", "BEAM CANNON" };
		string[][] states = {
			new[] { "ON", "OFF" }, new[] { "OFF", "ON" }, new[] { "ON", "OFF", "EXTRA" },
			new[] { "ON", "OFF", "PERMANENT" }, new[] { "ON", "OFF", "PERMANENT" }, new[] { "ON", "OFF", "PERMANENT" }, new[] { "ON", "OFF" }
		};
		// The modifications stack from local y 8 in steps of 2.5, so the seventh (i = 6) sits at
		// -7.
		GameObject go = Obj("Mod" + i, screen, -6, 8 - i * 2.5f);
		ModOption mod = Add<ModOption>(go);
		mod.menuManager = m;
		mod.modHeader = Text("Header", go, 0, 0, names[i]);
		mod.arrowForward = Anim("ArrowForward", go, 14, 0);
		mod.arrowBack = Anim("ArrowBack", go, 6, 0);
		mod.textBaseMat = m.menuTextBase;
		mod.textGlowMat = m.menuTextGlow;
		// State texts are placed at x 8 + 2s between the back arrow at 6 and the forward arrow at
		// 14. So three states land at 8, 10 and 12, and two at 8 and 10.
		mod.states = new List<TextMeshPro>(Each(states[i].Length, s => Text("State" + s, go, 8 + s * 2, 0, states[i][s])));
		// Applies to BIG SHOT, BURST SHOT, REPULSOR and BEAM CANNON. conModNum 2 is POWERUPS, and
		// state 1 is its "OFF".
		if (i >= 3) {
			// With powerups off, the powerup types can't be changed
			mod.conditions.Add(new DeactivateCondition { conModNum = 2, conModState = 1, disableInteraction = true });
		}
		// BEAM CANNON (6) is excluded because its states hold no PERMANENT entry.
		if (i >= 3 && i <= 5) {
			// Only one permanent powerup at a time: another's permanent state locks this one's
			for (int other = 3; other <= 5; other++) {
				if (other != i) {
					// For i = 4 this adds conditions on mods 3 and 5. State 2 is PERMANENT in
					// each, and it is also the locked state here.
					mod.conditions.Add(new DeactivateCondition { conModNum = other, conModState = 2, lockoutState = true, lockoutStateNum = 2 });
				}
			}
		}
		return mod;
	}
}
