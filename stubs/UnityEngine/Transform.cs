// Stand-in for Unity's Transform (UnityEngine): parent and children, local and world position, rotation and scale.
using System.Collections.Generic;

namespace UnityEngine {

	/// <summary>
	/// Keeps each object's pose as local position, rotation and scale under an optional parent, and
	/// works out world values on every read by walking up the parent chain. Reparenting moves the
	/// object between Engine.roots and the parent's children list and bumps Engine.version. By
	/// default it then rewrites the local values so the world position, rotation and scale stay as
	/// they were.
	/// </summary>
	public class Transform : Component {
		internal Transform parentValue;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent {
			get { return parentValue; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform newParent, bool worldPositionStays = true) {
			if ((object)newParent == (object)parentValue) {
				return;
			}
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			bool wasLive = gameObject.live;
			Engine.version++;
			if ((object)parentValue == null) {
				Engine.roots.Remove(gameObject);
			} else {
				parentValue.children.Remove(this);
			}
			parentValue = newParent;
			if ((object)newParent == null) {
				if (wasLive) {
					Engine.roots.Add(gameObject);
				}
			} else {
				newParent.children.Add(this);
			}
			if (worldPositionStays) {
				position = pos;
				rotation = rot;
				Vector3 parentScale = (object)parentValue == null ? Vector3.one : parentValue.lossyScale;
				localScale = new Vector3(Div(scale.x, parentScale.x), Div(scale.y, parentScale.y), Div(scale.z, parentScale.z));
			}
		}

		static float Div(float a, float b) { return b == 0 ? a : a / b; }

		public Transform root {
			get {
				Transform t = this;
				while ((object)t.parentValue != null) {
					t = t.parentValue;
				}
				return t;
			}
		}

		public Vector3 lossyScale {
			get {
				Vector3 s = localScale;
				for (Transform t = parentValue; (object)t != null; t = t.parentValue) {
					s = Vector3.Scale(s, t.localScale);
				}
				return s;
			}
		}

		public Vector3 position {
			get { return (object)parentValue == null ? localPosition : parentValue.TransformPoint(localPosition); }
			set { localPosition = (object)parentValue == null ? value : parentValue.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return (object)parentValue == null ? localRotation : parentValue.rotation * localRotation; }
			set { localRotation = (object)parentValue == null ? value : Inverse(parentValue.rotation) * value; }
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles {
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p) {
			Vector3 local = Inverse(rotation) * (p - position);
			Vector3 s = lossyScale;
			return new Vector3(Div(local.x, s.x), Div(local.y, s.y), Div(local.z, s.z));
		}
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

		public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }

		public Transform Find(string path) {
			Transform t = this;
			foreach (string part in path.Split('/')) {
				Transform next = null;
				foreach (Transform child in t.children) {
					if (child.gameObject.name == part && !child.gameObject.destroyed) {
						next = child;
						break;
					}
				}
				if (next == null) {
					return null;
				}
				t = next;
			}
			return t;
		}

		internal IEnumerable<GameObject> SelfAndDescendants() {
			yield return gameObject;
			foreach (Transform child in children.ToArray()) {
				foreach (GameObject go in child.SelfAndDescendants()) {
					yield return go;
				}
			}
		}

		static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }
	}
}
