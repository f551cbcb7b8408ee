// The start: builds the scenes, runs the Steam stand-in client, starts at scene 0 and reads commands from standard input,
// one a line, advancing frames as they say. `show` prints what the screen holds, as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using InControl;
using TMPro;
using UnityEngine;

public static class Program
{
	static List<InputDevice> pads = new List<InputDevice>();

	public static void Main()
	{
		Scenes.Install();
		SteamManager.StartClient();
		Engine.LoadScene(0);
		Engine.Step();
		string line;
		while ((line = Console.ReadLine()) != null && !Application.quitRequested) {
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) {
				continue;
			}
			try {
				Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
			} catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException) {
				Console.WriteLine("? " + line + ": " + e.Message);
			}
		}
		if (Application.quitRequested) {
			Console.WriteLine("The game quit.");
		}
	}

	// A key by its KeyCode name (Return, Mouse0, UpArrow) or its Unity input name (return, up, left shift).
	public static KeyCode Key(string name)
	{
		return char.IsLetter(name[0]) && Enum.TryParse(name, true, out KeyCode key) ? key : Input.KeyFromName(name);
	}

	static float Number(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	static void Run(string[] w)
	{
		switch (w[0]) {
			case "key":
				Press(() => Input.SetKey(Key(w[1]), true), () => Input.SetKey(Key(w[1]), false), 0);
				break;
			case "hold":
				Press(() => Input.SetKey(Key(w[1]), true), () => Input.SetKey(Key(w[1]), false), Number(w[2]));
				break;
			case "down":
				Input.SetKey(Key(w[1]), true);
				Engine.Step();
				break;
			case "up":
				Input.SetKey(Key(w[1]), false);
				Engine.Step();
				break;
			case "mouse":
				Input.SetMousePosition(new Vector3(Number(w[1]), Number(w[2]), 0));
				Engine.Step();
				break;
			case "pad":
				Pad(w);
				break;
			case "steam":
				SteamManager.OpenOverlay(w.Length < 3 || w[2] != "close");
				Engine.Step();
				break;
			case "wait":
				Engine.Run(Number(w[1]));
				break;
			case "show":
				Console.Write(Show());
				break;
			default:
				throw new ArgumentException("unknown command");
		}
	}

	// pad add NAME | pad remove N | pad N BUTTON | pad N hold BUTTON SECONDS | pad N stick X Y | pad N aim X Y
	static void Pad(string[] w)
	{
		if (w[1] == "add") {
			pads.Add(InputManager.AttachDevice(string.Join(" ", w.Skip(2))));
			Engine.Step();
			return;
		}
		if (w[1] == "remove") {
			InputDevice gone = pads[int.Parse(w[2]) - 1];
			pads.Remove(gone);
			InputManager.DetachDevice(gone);
			Engine.Step();
			return;
		}
		InputDevice pad = pads[int.Parse(w[1]) - 1];
		if (w[2] == "stick") {
			pad.SetLeftStick(Number(w[3]), Number(w[4]));
			Engine.Step();
		} else if (w[2] == "aim") {
			pad.SetRightStick(Number(w[3]), Number(w[4]));
			Engine.Step();
		} else if (w[2] == "hold") {
			InputControlType button = Enum.Parse<InputControlType>(w[3]);
			Press(() => pad.SetButton(button, true), () => pad.SetButton(button, false), Number(w[4]));
		} else {
			InputControlType button = Enum.Parse<InputControlType>(w[2]);
			Press(() => pad.SetButton(button, true), () => pad.SetButton(button, false), 0);
		}
	}

	// Holds a key or button for the time given (one frame at the least), then lets it go.
	static void Press(Action down, Action up, float seconds)
	{
		down();
		Engine.Step();
		Engine.Run(seconds - Engine.FrameTime);
		up();
		Engine.Step();
	}

	// What the screen holds: the scene, the managers' guiMode and every visible text.
	public static string Show()
	{
		System.Text.StringBuilder s = new System.Text.StringBuilder();
		s.Append("scene " + Application.loadedLevel);
		foreach (GameObject go in Engine.AllObjects()) {
			if (go.activeInHierarchy) {
				MainMenuManager menu = go.GetComponent<MainMenuManager>();
				GameManager gMan = go.GetComponent<GameManager>();
				if (menu != null) {
					s.Append(" | menu: " + menu.guiMode);
				}
				if (gMan != null && !gMan.isMainMenuDemo) {
					s.Append(" | game: " + gMan.guiMode);
				}
			}
		}
		s.AppendLine();
		foreach (string text in VisibleTexts()) {
			s.AppendLine("  " + text.Replace("\n", " / "));
		}
		return s.ToString();
	}

	public static List<string> VisibleTexts()
	{
		List<string> texts = new List<string>();
		Camera cam = Camera.main;
		MainMenuManager menu = Engine.AllObjects().Select(go => go.GetComponent<MainMenuManager>()).FirstOrDefault(m => m != null);
		TMP_Text[] menuEntries = menu == null ? new TMP_Text[0] : new TMP_Text[] { menu.versusText, menu.trialsText, menu.optionsText, menu.quitText };
		foreach (GameObject go in Engine.AllObjects()) {
			if (!go.activeInHierarchy) {
				continue;
			}
			TMP_Text tmp = go.GetComponent<TMP_Text>();
			TextMesh mesh = go.GetComponent<TextMesh>();
			string text = tmp != null && tmp.enabled ? tmp.text : mesh != null ? mesh.text : null;
			if (string.IsNullOrWhiteSpace(text)) {
				continue;
			}
			if (tmp is TextMeshProUGUI ? OnScreen(go) : InView(cam, go.transform.position)) {
				// Selected: a glowing text, or the main menu's entry drawn with its base material among those drawn off
				bool selected = tmp != null && tmp.fontMaterial != null && (tmp.fontMaterial.name.Contains("Glow") || menuEntries.Contains(tmp) && tmp.fontMaterial == menu.menuTextBase);
				texts.Add((selected ? "> " : "") + text.Trim());
			}
		}
		texts.AddRange(GUI.labels);
		return texts;
	}

	static bool InView(Camera cam, Vector3 p)
	{
		if (cam == null) {
			return false;
		}
		Vector3 c = cam.transform.position;
		float halfH = cam.orthographicSize, halfW = halfH * 16f / 9f;
		return Mathf.Abs(p.x - c.x) <= halfW && Mathf.Abs(p.y - c.y) <= halfH;
	}

	// A screen-space text is on screen unless a window holding it has slid off.
	static bool OnScreen(GameObject go)
	{
		for (Transform t = go.transform; t != null; t = t.parent) {
			RectTransform rect = t.GetComponent<RectTransform>();
			if (rect != null && Mathf.Abs(rect.anchoredPosition.y) > 200) {
				return false;
			}
		}
		return true;
	}
}
