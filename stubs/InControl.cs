// Stand-in for the InControl gamepad library: InputManager, InputDevice and its controls.
// Working: the host attaches pads and sets their buttons and sticks; InputManager.Update, once a frame, turns that into
// this frame's IsPressed, WasPressed, WasReleased and Value, and picks the ActiveDevice.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace InControl {

	// The controls the host can set
	public enum InputControlType {
		Action1,
		Action2,
		Action3,
		Action4,
		LeftBumper,
		RightBumper,
		LeftTrigger,
		RightTrigger,
		Command,
		DPadUp,
		DPadDown,
		DPadLeft,
		DPadRight,
	}

	// One button or axis
	public class InputControl {
		float value;
		float lastValue;

		public float Value { get { return value; } }
		public bool IsPressed { get { return value != 0f; } }
		internal bool HasChanged { get { return value != lastValue; } }
		public bool WasPressed { get { return value != 0f && lastValue == 0f; } }
		public bool WasReleased { get { return value == 0f && lastValue != 0f; } }

		public static implicit operator float(InputControl c) { return c.value; }

		internal void Commit(float v) {
			lastValue = value;
			value = v;
		}
	}

	// Two axes, as a stick or the d-pad
	public class TwoAxisInputControl {
		Vector2 value;
		Vector2 lastValue;

		public float X { get { return value.x; } }
		public float Y { get { return value.y; } }
		public Vector2 Value { get { return value; } }
		public bool IsPressed { get { return value.x != 0f || value.y != 0f; } }
		internal bool HasChanged { get { return value.x != lastValue.x || value.y != lastValue.y; } }
		public bool WasPressed { get { return IsPressed && lastValue.x == 0f && lastValue.y == 0f; } }
		public bool WasReleased { get { return !IsPressed && (lastValue.x != 0f || lastValue.y != 0f); } }

		internal void Commit(Vector2 v) {
			lastValue = value;
			value = v;
		}
	}

	public class InputDevice {
		// InControl's default stick dead zones (circular)
		public const float LowerDeadZone = 0.2f;
		public const float UpperDeadZone = 0.9f;

		// The device that never has input
		public static readonly InputDevice Null = new InputDevice("None", true);

		public string Name { get; private set; }

		public readonly InputControl Action1 = new InputControl();
		public readonly InputControl Action2 = new InputControl();
		public readonly InputControl Action3 = new InputControl();
		public readonly InputControl Action4 = new InputControl();
		public readonly InputControl LeftBumper = new InputControl();
		public readonly InputControl RightBumper = new InputControl();
		public readonly InputControl LeftTrigger = new InputControl();
		public readonly InputControl RightTrigger = new InputControl();
		public readonly InputControl Command = new InputControl();
		public readonly InputControl DPadUp = new InputControl();
		public readonly InputControl DPadDown = new InputControl();
		public readonly InputControl DPadLeft = new InputControl();
		public readonly InputControl DPadRight = new InputControl();
		public readonly InputControl LeftStickX = new InputControl();
		public readonly InputControl LeftStickY = new InputControl();
		public readonly InputControl RightStickX = new InputControl();
		public readonly InputControl RightStickY = new InputControl();
		public readonly TwoAxisInputControl LeftStick = new TwoAxisInputControl();
		public readonly TwoAxisInputControl RightStick = new TwoAxisInputControl();
		public readonly TwoAxisInputControl DPad = new TwoAxisInputControl();
		// Left stick and d-pad together
		public readonly TwoAxisInputControl Direction = new TwoAxisInputControl();

		public bool CommandWasPressed { get { return Command.WasPressed; } }

		// Frame of the last press or move, for ActiveDevice
		public ulong LastInputTick { get; private set; }

		readonly bool isNull;
		readonly float[] raw = new float[Enum.GetValues(typeof(InputControlType)).Length];
		Vector2 rawLeft;
		Vector2 rawRight;

		internal InputDevice(string name, bool isNull) {
			Name = name;
			this.isNull = isNull;
		}

		InputControl GetControl(InputControlType type) {
			switch (type) {
				case InputControlType.Action1: return Action1;
				case InputControlType.Action2: return Action2;
				case InputControlType.Action3: return Action3;
				case InputControlType.Action4: return Action4;
				case InputControlType.LeftBumper: return LeftBumper;
				case InputControlType.RightBumper: return RightBumper;
				case InputControlType.LeftTrigger: return LeftTrigger;
				case InputControlType.RightTrigger: return RightTrigger;
				case InputControlType.Command: return Command;
				case InputControlType.DPadUp: return DPadUp;
				case InputControlType.DPadDown: return DPadDown;
				case InputControlType.DPadLeft: return DPadLeft;
				default: return DPadRight;
			}
		}

		// Host: press or release a button (a trigger goes to 1 or 0); seen from the next InputManager.Update
		public void SetButton(InputControlType type, bool pressed) {
			if (!isNull) {
				raw[(int)type] = pressed ? 1f : 0f;
			}
		}

		// Host: stick positions, each axis in [-1, 1], up positive
		public void SetLeftStick(float x, float y) {
			if (!isNull) {
				rawLeft = new Vector2(x, y);
			}
		}
		public void SetRightStick(float x, float y) {
			if (!isNull) {
				rawRight = new Vector2(x, y);
			}
		}

		// This frame's values from what the host set
		internal void Commit(ulong tick) {
			for (int i = 0; i < raw.Length; i++) {
				GetControl((InputControlType)i).Commit(raw[i]);
			}
			Vector2 left = DeadZone(rawLeft);
			Vector2 right = DeadZone(rawRight);
			LeftStick.Commit(left);
			LeftStickX.Commit(left.x);
			LeftStickY.Commit(left.y);
			RightStick.Commit(right);
			RightStickX.Commit(right.x);
			RightStickY.Commit(right.y);
			Vector2 pad = new Vector2(DPadRight.Value - DPadLeft.Value, DPadUp.Value - DPadDown.Value);
			DPad.Commit(pad);
			Direction.Commit(new Vector2(Mathf.Clamp(left.x + pad.x, -1f, 1f), Mathf.Clamp(left.y + pad.y, -1f, 1f)));
			if (HasNewInput()) {
				LastInputTick = tick;
			}
		}

		// A control that changed and is not at rest
		bool HasNewInput() {
			for (int i = 0; i < raw.Length; i++) {
				InputControl c = GetControl((InputControlType)i);
				if (c.HasChanged && c.IsPressed) {
					return true;
				}
			}
			return (LeftStick.HasChanged && LeftStick.IsPressed) || (RightStick.HasChanged && RightStick.IsPressed);
		}

		// Circular dead zone: below the lower edge is 0, past the upper edge is full, rescaled between
		static Vector2 DeadZone(Vector2 v) {
			float m = v.magnitude;
			if (m <= LowerDeadZone) {
				return Vector2.zero;
			}
			float scaled = Mathf.Clamp01((m - LowerDeadZone) / (UpperDeadZone - LowerDeadZone));
			Vector2 r = v / m * scaled;
			return new Vector2(Mathf.Clamp(r.x, -1f, 1f), Mathf.Clamp(r.y, -1f, 1f));
		}

	}

	public static class InputManager {
		static readonly List<InputDevice> devices = new List<InputDevice>();
		static readonly ReadOnlyCollection<InputDevice> readOnly = devices.AsReadOnly();
		static InputDevice active = InputDevice.Null;
		static ulong tick;

		public static ReadOnlyCollection<InputDevice> Devices { get { return readOnly; } }

		// The pad used last; InputDevice.Null until one has input
		public static InputDevice ActiveDevice { get { return active; } }

		// Host: plug in a pad
		public static InputDevice AttachDevice(string name) {
			InputDevice d = new InputDevice(name, false);
			devices.Add(d);
			return d;
		}

		// Host: unplug a pad
		public static void DetachDevice(InputDevice d) {
			devices.Remove(d);
			if (active == d) {
				active = InputDevice.Null;
			}
		}

		// Engine: once a frame, before the scripts run
		public static void Update() {
			tick++;
			foreach (InputDevice d in devices) {
				d.Commit(tick);
			}
			foreach (InputDevice d in devices) {
				if (d.LastInputTick > active.LastInputTick) {
					active = d;
				}
			}
		}

		// Host: no pads
		public static void Reset() {
			devices.Clear();
			active = InputDevice.Null;
			tick = 0;
		}
	}
}
