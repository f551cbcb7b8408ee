// Drives the scenes as a player does: keys and pads through the stand-ins, frames through the engine.
using System.Linq;
using InControl;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
	public static void Start(int scene = 0, SceneSettings settings = null)
	{
		Scenes.Install(settings);
		SteamManager.StartClient();
		Engine.LoadScene(scene);
		Engine.Step();
	}

	public static void Wait(float seconds) { Engine.Run(seconds); }

	public static void Key(KeyCode key, float seconds = 0)
	{
		Input.SetKey(key, true);
		Engine.Step();
		Engine.Run(seconds - Engine.FrameTime);
		Input.SetKey(key, false);
		Engine.Step();
	}

	public static void Button(InputDevice pad, InputControlType button, float seconds = 0)
	{
		pad.SetButton(button, true);
		Engine.Step();
		Engine.Run(seconds - Engine.FrameTime);
		pad.SetButton(button, false);
		Engine.Step();
	}

	public static void Stick(InputDevice pad, float x, float y)
	{
		pad.SetLeftStick(x, y);
		Engine.Step();
		pad.SetLeftStick(0, 0);
		Engine.Step();
	}

	public static T Find<T>() where T : Component
	{
		return Engine.AllObjects().Select(go => go.GetComponent<T>()).FirstOrDefault(c => c != null);
	}

	public static GameObject Named(string name) { return GameObject.Find(name); }
}
