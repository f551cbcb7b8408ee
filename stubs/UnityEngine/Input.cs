// Stand-in for Unity's input, screen and editor bits (UnityEngine): KeyCode, Input, Screen, Cursor, SystemInfo, Debug, inspector attributes.
// Plain: the host sets keys and the mouse; the engine calls Input.NextFrame once a frame to work out Down and Up.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	// Unity's own numbers
	public enum KeyCode {
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		RightShift = 303,
		LeftShift = 304,
		RightControl = 305,
		LeftControl = 306,
		RightAlt = 307,
		LeftAlt = 308,
		Mouse0 = 323,
		Mouse1 = 324,
		Mouse2 = 325,
	}

	public static class Input {
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> current = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> previous = new HashSet<KeyCode>();
		static Vector3 mouse;

		public static Vector3 mousePosition { get { return mouse; } }

		public static bool GetKey(KeyCode key) { return current.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return current.Contains(key) && !previous.Contains(key); }
		public static bool GetKey(string name) { return GetKey(KeyFromName(name)); }
		public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }

		// The attached pads' names, as the operating system gives them: a DualShock 4 is Sony's "Wireless Controller"
		public static string[] GetJoystickNames() {
			var devices = InControl.InputManager.Devices;
			string[] names = new string[devices.Count];
			for (int i = 0; i < names.Length; i++) {
				names[i] = devices[i].Name == "PlayStation 4 Controller" ? "Sony Computer Entertainment Wireless Controller" : devices[i].Name;
			}
			return names;
		}

		// Host: press or release a key; seen from the next frame
		public static void SetKey(KeyCode key, bool down) {
			if (down) {
				held.Add(key);
			} else {
				held.Remove(key);
			}
		}

		// Host: move the mouse (pixels, origin bottom left)
		public static void SetMousePosition(Vector3 pos) { mouse = pos; }

		// Engine: once at the start of each frame
		public static void NextFrame() {
			previous.Clear();
			previous.UnionWith(current);
			current.Clear();
			current.UnionWith(held);
		}

		// Host: no keys down, mouse at the origin
		public static void Reset() {
			held.Clear();
			current.Clear();
			previous.Clear();
			mouse = Vector3.zero;
		}

		// Unity's key names, as in Input.GetKey("left shift")
		public static KeyCode KeyFromName(string name) {
			if (name == null) {
				throw new ArgumentException("Input Key named: " + name + " is unknown");
			}
			string n = name.ToLowerInvariant();
			if (n.Length == 1) {
				char c = n[0];
				if (c >= 'a' && c <= 'z') {
					return KeyCode.A + (c - 'a');
				}
				if (c >= '0' && c <= '9') {
					return KeyCode.Alpha0 + (c - '0');
				}
			}
			switch (n) {
				case "backspace": return KeyCode.Backspace;
				case "tab": return KeyCode.Tab;
				case "return": return KeyCode.Return;
				case "escape": return KeyCode.Escape;
				case "space": return KeyCode.Space;
				case "delete": return KeyCode.Delete;
				case "up": return KeyCode.UpArrow;
				case "down": return KeyCode.DownArrow;
				case "right": return KeyCode.RightArrow;
				case "left": return KeyCode.LeftArrow;
				case "right shift": return KeyCode.RightShift;
				case "left shift": return KeyCode.LeftShift;
				case "right ctrl": return KeyCode.RightControl;
				case "left ctrl": return KeyCode.LeftControl;
				case "right alt": return KeyCode.RightAlt;
				case "left alt": return KeyCode.LeftAlt;
				case "mouse 0": return KeyCode.Mouse0;
				case "mouse 1": return KeyCode.Mouse1;
				case "mouse 2": return KeyCode.Mouse2;
			}
			throw new ArgumentException("Input Key named: " + name + " is unknown");
		}
	}

	public static class Screen {
		// A monitor's list: sizes repeat for each refresh rate, sorted as Unity sorts them
		static readonly Resolution[] modes = {
			new Resolution(800, 600, 60),
			new Resolution(1024, 768, 60),
			new Resolution(1280, 720, 60),
			new Resolution(1280, 720, 144),
			new Resolution(1366, 768, 60),
			new Resolution(1600, 900, 60),
			new Resolution(1920, 1080, 60),
			new Resolution(1920, 1080, 144),
			new Resolution(2560, 1440, 60),
			new Resolution(2560, 1440, 144),
		};
		static Resolution current = new Resolution(1920, 1080, 60);

		public static int width { get { return current.width; } }
		public static int height { get { return current.height; } }
		public static bool fullScreen { get; set; } = true;
		public static Resolution[] resolutions { get { return (Resolution[])modes.Clone(); } }
		public static Resolution currentResolution { get { return current; } }

		public static void SetResolution(int width, int height, bool fullscreen) {
			current = new Resolution(width, height, current.refreshRate);
			fullScreen = fullscreen;
		}

		// Back to 1920 x 1080 @ 60Hz, full screen
		public static void Reset() {
			current = new Resolution(1920, 1080, 60);
			fullScreen = true;
		}
	}

	public enum CursorLockMode {
		None,
		Locked,
		Confined,
	}

	public static class Cursor {
		public static bool visible { get; set; } = true;
		public static CursorLockMode lockState { get; set; } = CursorLockMode.None;
	}

	public static class SystemInfo {
		// No graphics device here
		public static Rendering.GraphicsDeviceType graphicsDeviceType { get { return Rendering.GraphicsDeviceType.Null; } }
	}

	// Quiet: Log and LogWarning keep and print nothing; errors go to standard error
	public static class Debug {
		public static void Log(object message) { }
		public static void LogWarning(object message) { }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute {
		public readonly string header;
		public HeaderAttribute(string header) { this.header = header; }
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class SpaceAttribute : Attribute {
		public readonly float height;
		public SpaceAttribute() { height = 8f; }
		public SpaceAttribute(float height) { this.height = height; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class RangeAttribute : Attribute {
		public readonly float min;
		public readonly float max;
		public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspectorAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeFieldAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponentAttribute : Attribute {
		public Type m_Type0;
		public RequireComponentAttribute(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}

namespace UnityEngine.Rendering {

	// Unity's own numbers
	public enum GraphicsDeviceType {
		Direct3D11 = 2,
		Null = 4,
		Metal = 16,
		OpenGLCore = 17,
		Direct3D12 = 18,
		Vulkan = 21,
	}
}
