// Drives the scenes that example/ builds as a player does: keys and pads through the stand-ins, frames through the engine.
using System.Collections.Generic;
using System.Linq;
using InControl;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
	/// <summary>
	/// Pad numbers used by the helpers below are 1-based: pad 1 is Pads[0].
	/// </summary>
	public static List<InputDevice> Pads = new List<InputDevice>();

	// Starts at a scene with the Steam client running and pads plugged in, as the player starts the game.
	public static void Start(int scene = 0, int pads = 0, SceneSettings settings = null)
	{
		Scenes.Install(settings);
		SteamManager.StartClient();
		// Only the first pad is a PlayStation pad; every other one is an Xbox pad.
		Pads = Enumerable.Range(0, pads).Select(i => InputManager.AttachDevice(i == 0 ? "PlayStation 4 Controller" : "Xbox One Controller")).ToList();
		Engine.LoadScene(scene);
		Engine.Step();
	}

	// A versus match in scene 1 made from the level's defaults, run past its countdown.
	public static GameManager Match(int mode, int pads = 2, SceneSettings settings = null)
	{
		// A settings object passed in is changed: its defaultModeForLevel is overwritten with
		// mode.
		settings = settings ?? new SceneSettings();
		settings.defaultModeForLevel = mode;
		Start(1, pads, settings);
		// Nine seconds clears the countdown, which still shows after five; MatchTests checks both
		// times.
		Wait(9);
		Assert.Equal("InGame", Manager.guiMode);
		return Manager;
	}

	public static void Wait(float seconds)
	{
		Engine.Run(seconds);
		Assert.Empty(Engine.Errors);
	}

	public static void Key(KeyCode key, float seconds = 0)
	{
		Input.SetKey(key, true);
		Engine.Step();
		// The first frame of the hold is the Step above, so only the rest of it is run here.
		Engine.Run(seconds - Engine.FrameTime);
		Input.SetKey(key, false);
		// Waits a frame so the release is seen and checks that no errors were logged.
		Wait(Engine.FrameTime);
	}

	public static void Keys(params KeyCode[] keys)
	{
		foreach (KeyCode key in keys) {
			Key(key);
		}
	}

	public static void Button(int pad, InputControlType button, float seconds = 0)
	{
		Pads[pad - 1].SetButton(button, true);
		Engine.Step();
		Engine.Run(seconds - Engine.FrameTime);
		Pads[pad - 1].SetButton(button, false);
		Wait(Engine.FrameTime);
	}

	public static void Stick(int pad, float x, float y)
	{
		// Holds the stick for exactly one frame, a single flick for menu moves.
		Pads[pad - 1].SetLeftStick(x, y);
		Engine.Step();
		Pads[pad - 1].SetLeftStick(0, 0);
		Wait(Engine.FrameTime);
	}

	public static T Find<T>() where T : Component
	{
		// Gives the first match in Engine.AllObjects order, or null when none has a T.
		return Engine.AllObjects().Select(go => go.GetComponent<T>()).FirstOrDefault(c => c != null);
	}

	public static GameManager Manager { get { return GameObject.Find("!GameManager").GetComponent<GameManager>(); } }
	public static MainMenuManager Menu { get { return Find<MainMenuManager>(); } }
	public static SavedMatchData Saved { get { return GameObject.FindWithTag("SavedData").GetComponent<SavedMatchData>(); } }
	public static AudioManager Music { get { return GameObject.FindWithTag("Music").GetComponent<AudioManager>(); } }
	public static PlayerController Player(int num) { return GameObject.Find("Player" + num).GetComponent<PlayerController>(); }
	public static List<string> Screen { get { return Program.VisibleTexts(); } }
}
