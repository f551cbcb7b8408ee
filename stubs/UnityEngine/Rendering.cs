// Stand-in for Unity's rendering, animation and sound (UnityEngine, UnityEngine.UI, UnityEngine.Audio, TMPro), kept as state:
// no pixels and no sound, only what the scripts set and read back.
using System.Collections.Generic;

namespace UnityEngine {

	public class Texture2D : Object {
		public Texture2D() { }
		public Texture2D(string name) { this.name = name; }
	}

	public class Sprite : Object {
		public Sprite() { }
		public Sprite(string name) { this.name = name; }
	}

	public class Material : Object {
		public Color color = Color.white;
		public Dictionary<string, float> floats = new Dictionary<string, float>();
		public Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();
		public Dictionary<string, Vector2> textureOffsets = new Dictionary<string, Vector2>();

		public Material() { }
		public Material(string name) { this.name = name; }

		public void SetFloat(string property, float value) { floats[property] = value; }
		public void SetTexture(string property, Texture2D value) { textures[property] = value; }
		public void SetTextureOffset(string property, Vector2 value) { textureOffsets[property] = value; }

		internal Material Copy() {
			Material m = new Material(name);
			m.color = color;
			m.floats = new Dictionary<string, float>(floats);
			m.textures = new Dictionary<string, Texture2D>(textures);
			m.textureOffsets = new Dictionary<string, Vector2>(textureOffsets);
			return m;
		}
	}

	public class Renderer : Component {
		public bool enabled = true;
		/// <summary>
		/// Unlike Unity, whose material getter gives each renderer its own copy on first read, this
		/// is a plain field: renderers given the same Material share it, and a change shows through
		/// every holder.
		/// </summary>
		public Material material = new Material();
		public int sortingOrder;
	}

	public class SpriteRenderer : Renderer {
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class TrailRenderer : Renderer {
		public float time = 5f;
		public float widthMultiplier = 1f;
	}

	public class LineRenderer : Renderer {
		public Vector3[] positions = new Vector3[2];
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}

	public class TextMesh : Component {
		public string text = "";
	}

	public class Gradient {
		public GradientColorKey[] colorKeys = new GradientColorKey[0];
		public GradientAlphaKey[] alphaKeys = new GradientAlphaKey[0];
		public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) {
			this.colorKeys = colorKeys;
			this.alphaKeys = alphaKeys;
		}
	}

	public struct GradientColorKey {
		public Color color;
		public float time;
		public GradientColorKey(Color color, float time) { this.color = color; this.time = time; }
	}

	public struct GradientAlphaKey {
		public float alpha;
		public float time;
		public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
	}

	public class ParticleSystem : Component {
		public int emitted;
		internal Gradient lifetimeColor;

		public void Emit(int count) { emitted += count; }
		public ColorOverLifetimeModule colorOverLifetime { get { return new ColorOverLifetimeModule(this); } }

		public struct ColorOverLifetimeModule {
			ParticleSystem system;
			internal ColorOverLifetimeModule(ParticleSystem system) { this.system = system; }
			public MinMaxGradient color {
				get { return new MinMaxGradient(system.lifetimeColor); }
				set { system.lifetimeColor = value.gradient; }
			}
		}

		public struct MinMaxGradient {
			public Gradient gradient;
			public MinMaxGradient(Gradient gradient) { this.gradient = gradient; }
		}
	}

	public class RuntimeAnimatorController : Object {
		public RuntimeAnimatorController() { }
		public RuntimeAnimatorController(string name) { this.name = name; }
	}

	public struct AnimatorStateInfo {
		internal string stateName;
		public bool IsName(string name) { return stateName == name; }
	}

	// Parameters are kept as set; the current state is the one the host names (no state machine runs).
	public class Animator : Behaviour {
		public RuntimeAnimatorController runtimeAnimatorController;
		public float speed = 1f;
		public string currentState = "";
		public Dictionary<string, object> parameters = new Dictionary<string, object>();
		public HashSet<string> triggers = new HashSet<string>();

		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && (bool)v; }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public int GetInteger(string name) { return parameters.TryGetValue(name, out object v) ? (int)v : 0; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public float GetFloat(string name) { return parameters.TryGetValue(name, out object v) ? (float)v : 0f; }
		public void SetTrigger(string name) { triggers.Add(name); }
		public void ResetTrigger(string name) { triggers.Remove(name); }
		/// <summary>
		/// The layer argument is ignored here, unlike Unity, where each layer has its own current
		/// state; every layer reports currentState.
		/// </summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo { stateName = currentState }; }
	}

	public class AudioClip : Object {
		public AudioClip() { }
		public AudioClip(string name) { this.name = name; }
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float pitch = 1f;
		public float volume = 1f;
		public bool loop;
		public bool ignoreListenerPause;
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
		/// <summary>
		/// Does nothing in this stub, unlike Unity, which plays the clip once alongside whatever
		/// the source is playing; clip and isPlaying stay as they were.
		/// </summary>
		public void PlayOneShot(AudioClip clip) { }
	}

	public static class AudioListener {
		public static bool pause;
	}

	public class Camera : Behaviour {
		public Rect rect = new Rect(0, 0, 1, 1);
		public float orthographicSize = 5f;

		static Camera mainCached;
		static int mainVersion = -1;

		// The first camera tagged MainCamera, looked up again only when the hierarchy has changed.
		public static Camera main {
			get {
				if (mainVersion != Engine.version || mainCached == null || !mainCached.gameObject.activeInHierarchy) {
					mainVersion = Engine.version;
					GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
					mainCached = go != null ? go.GetComponent<Camera>() : null;
				}
				return mainCached;
			}
		}

		float Aspect { get { return (Screen.width * rect.width) / (Screen.height * rect.height); } }

		public Vector3 WorldToScreenPoint(Vector3 world) {
			Vector3 center = transform.position;
			float halfH = orthographicSize, halfW = orthographicSize * Aspect;
			float vx = (world.x - center.x + halfW) / (2 * halfW);
			float vy = (world.y - center.y + halfH) / (2 * halfH);
			return new Vector3((rect.x + vx * rect.width) * Screen.width, (rect.y + vy * rect.height) * Screen.height, world.z - center.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 screen) {
			Vector3 center = transform.position;
			float halfH = orthographicSize, halfW = orthographicSize * Aspect;
			float vx = (screen.x / Screen.width - rect.x) / rect.width;
			float vy = (screen.y / Screen.height - rect.y) / rect.height;
			return new Vector3(center.x - halfW + vx * 2 * halfW, center.y - halfH + vy * 2 * halfH, center.z + screen.z);
		}
	}

	public static class GUI {
		public static List<string> labels = new List<string>();
		public static void Label(Rect position, string text) { labels.Add(text); }
	}

	public class RectTransform : Transform {
		public Vector2 anchoredPosition;
	}
}

namespace UnityEngine.Audio {

	// The mixer: exposed parameters set in decibels and read back.
	public class AudioMixer : Object {
		public Dictionary<string, float> parameters = new Dictionary<string, float>();
		/// <summary>
		/// Always returns true and stores any name here, unlike Unity, which returns false when the
		/// mixer exposes no parameter of that name.
		/// </summary>
		public bool SetFloat(string name, float value) { parameters[name] = value; return true; }
		public bool GetFloat(string name, out float value) { return parameters.TryGetValue(name, out value); }
	}
}

namespace UnityEngine.UI {

	public class Image : Behaviour {
		public Sprite sprite;
		public Color color = Color.white;
		public float fillAmount = 1f;
	}
}

namespace TMPro {
	using UnityEngine;

	public class TMP_Text : Behaviour {
		public string text = "";
		public Color color = Color.white;
		public Material fontMaterial;
		public float fontSize = 36f;
	}

	public class TextMeshPro : TMP_Text { }

	public class TextMeshProUGUI : TMP_Text { }
}
