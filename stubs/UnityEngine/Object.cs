// Stand-in for Unity's object model (UnityEngine): Object, GameObject, Component, Behaviour, MonoBehaviour.
// Plain: components live in lists on their GameObject, messages are found by name and sent in Unity's order by Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		string nameValue = "";
		internal bool destroyed;

		// A component's name is its GameObject's, as in Unity.
		public string name {
			get { return this is Component c && (object)c.gameObject != null ? c.gameObject.name : nameValue; }
			set {
				if (this is Component c) {
					c.gameObject.name = value;
				} else {
					nameValue = value;
				}
			}
		}

		public static bool operator ==(Object a, Object b) {
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			if (aNull || bNull) {
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return o is Object other ? this == other : o == null && destroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name; }

		public static GameObject Instantiate(GameObject original) { return Cloner.Clone(original); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.CloneObject(original); }
		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
			return Cloner.Clone(original, position, rotation);
		}

		public static void Destroy(Object obj) { Engine.Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { Engine.Destroy(obj, t); }
		public static void DontDestroyOnLoad(Object obj) {
			GameObject go = obj is Component c ? c.gameObject : obj as GameObject;
			go.transform.root.gameObject.dontDestroy = true;
		}
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool dontDestroy;
		public string tag = "Untagged";
		public int layer;
		public Transform transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) {
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Engine.roots.Add(this);
			Engine.version++;
		}

		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy {
			get {
				for (Transform t = transform; t != null; t = t.parent) {
					if (!t.gameObject.activeSelfValue) {
						return false;
					}
				}
				return true;
			}
		}
		internal bool live { get { return !destroyed && Engine.roots.Contains(transform.root.gameObject); } }

		public void SetActive(bool value) {
			if (value == activeSelfValue) {
				return;
			}
			bool wasActive = activeInHierarchy;
			activeSelfValue = value;
			if (!live || Engine.building) {
				return;
			}
			if (!wasActive && activeInHierarchy) {
				Engine.Activate(this);
			} else if (wasActive && !activeInHierarchy) {
				Engine.Deactivate(this);
			}
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) {
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			Engine.version++;
			if (live && activeInHierarchy && !Engine.building) {
				Engine.Wake(c);
			}
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) {
			foreach (Component c in components) {
				if (type.IsInstanceOfType(c) && !c.destroyed) {
					return c;
				}
			}
			return null;
		}
		public T[] GetComponents<T>() {
			List<T> found = new List<T>();
			foreach (Component c in components) {
				if (c is T t && !c.destroyed) {
					found.Add(t);
				}
			}
			return found.ToArray();
		}
		public T GetComponentInChildren<T>() {
			foreach (GameObject go in transform.SelfAndDescendants()) {
				if (go == this || go.activeInHierarchy) {
					T found = go.GetComponent<T>();
					if (found != null) {
						return found;
					}
				}
			}
			return default(T);
		}
		public T[] GetComponentsInChildren<T>() {
			List<T> found = new List<T>();
			foreach (GameObject go in transform.SelfAndDescendants()) {
				if (go == this || go.activeInHierarchy) {
					found.AddRange(go.GetComponents<T>());
				}
			}
			return found.ToArray();
		}
		public T GetComponentInParent<T>() {
			for (Transform t = transform; t != null; t = t.parent) {
				if (t == transform || t.gameObject.activeInHierarchy) {
					T found = t.gameObject.GetComponent<T>();
					if (found != null) {
						return found;
					}
				}
			}
			return default(T);
		}

		/// <summary>
		/// Only the whole name is compared in this stub, so a path such as "Parent/Child" finds
		/// nothing unless an object has that exact name, unlike Unity, which follows such a path
		/// down the hierarchy.
		/// </summary>
		public static GameObject Find(string name) {
			foreach (GameObject go in Engine.ActiveObjects()) {
				if (go.name == name) {
					return go;
				}
			}
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) {
			foreach (GameObject go in Engine.ActiveObjects()) {
				if (go.tag == tag) {
					return go;
				}
			}
			return null;
		}
		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) {
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in Engine.ActiveObjects()) {
				if (go.tag == tag) {
					found.Add(go);
				}
			}
			return found.ToArray();
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		internal bool awoken;
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
		public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
	}

	public class Behaviour : Component {
		internal bool enabledValue = true;
		public bool enabled {
			get { return enabledValue; }
			set {
				if (value == enabledValue) {
					return;
				}
				enabledValue = value;
				if (awoken && gameObject.live && gameObject.activeInHierarchy) {
					Engine.Send(this, value ? "OnEnable" : "OnDisable");
				}
			}
		}
	}

	public class Coroutine : YieldInstruction {
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal MonoBehaviour owner;
		internal object waitingOn;
		internal float waitUntil;
		internal bool done;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public Coroutine StartCoroutine(string methodName) {
			MethodInfo m = Engine.FindMessage(GetType(), methodName);
			return StartCoroutine((IEnumerator)m.Invoke(this, null));
		}
		public void StopAllCoroutines() { Engine.StopCoroutines(this); }
		/// <summary>
		/// Writes to standard error in this stub, unlike Unity, which sends the message to its log
		/// as Debug.Log does.
		/// </summary>
		public static void print(object message) { Console.Error.WriteLine(message); }
	}
}
