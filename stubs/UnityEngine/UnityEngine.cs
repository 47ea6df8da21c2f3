// Stand-in for Unity's engine (UnityEngine), not Unity: only the members that the game's scripts, the iTween
// replacement and the example call, so that the scripts run under .NET. Engine.cs holds its frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		public string name;

		/// <summary>
		/// Only null counts as false here; in Unity a destroyed object also tests false.
		/// </summary>
		public static implicit operator bool(Object o) => o != null;

		public static GameObject Instantiate(GameObject original) => Instantiate(original, original.transform.position, original.transform.rotation);

		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
			// Copies only the object's own components, by MemberwiseClone, and no child objects,
			// which Unity's Instantiate also clones.
			GameObject copy = new GameObject(original.name + "(Clone)") { tag = original.tag, active = original.active };
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach (Component c in original.components.Skip(1)) {
				Component k = (Component)c.MemberwiseClone();
				k.gameObject = copy;
				copy.components.Add(k);
			}
			if (copy.activeInHierarchy) {
				copy.Enable();
			}
			return copy;
		}

		public static void DontDestroyOnLoad(Object target) => Engine.kept.Add(target as GameObject ?? ((Component)target).gameObject);

		public static T[] FindObjectsOfType<T>() where T : Object => Engine.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public Transform transform;
		internal bool active = true;
		internal List<Component> components = new List<Component>();

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.scene.Add(this);
		}

		public bool activeSelf => active;
		public bool activeInHierarchy => active && Engine.scene.Contains(this) && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		/// <summary>
		/// Deactivating sends nothing here, while Unity calls OnDisable.
		/// </summary>
		public void SetActive(bool value) {
			bool was = activeInHierarchy;
			active = value;
			if (!was && activeInHierarchy) {
				Enable();
			}
		}

		internal void Enable() {
			SendMessage("OnEnable");
			foreach (GameObject child in Engine.scene.Where(g => g.transform.parent == transform && g.activeInHierarchy).ToList()) {
				child.Enable();
			}
		}

		public void SendMessage(string methodName) {
			foreach (Component c in components.ToList()) {
				Engine.Call(c, methodName);
			}
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

		public T AddComponent<T>() where T : Component, new() {
			T c = new T { gameObject = this };
			components.Add(c);
			if (activeInHierarchy) {
				Engine.Call(c, "OnEnable");
			}
			return c;
		}

		/// <summary>
		/// An undefined tag just gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindWithTag(string tag) => Engine.scene.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
		public static GameObject Find(string name) => Engine.scene.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	/// <summary>
	/// Position is stored on its own, so moving a parent does not move its children, unlike Unity.
	/// </summary>
	public class Transform : Component {
		public Vector3 position;
		public Quaternion rotation;
		public Transform parent;
		public Quaternion localRotation => rotation;
	}

	public class MonoBehaviour : Component {
		internal bool started;

		public void Invoke(string methodName, float time) => Engine.timers.Add((Time.time + time, this, methodName));
		/// <summary>
		/// Returns nothing, while Unity's StartCoroutine returns a Coroutine.
		/// </summary>
		public void StartCoroutine(IEnumerator routine) => Engine.Step(this, routine);
		public static void print(object message) => Console.WriteLine(message);
	}

	public class Camera : Component {
	}

	public class WaitForSeconds {
		public float seconds;
		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta) {
			float distance = Distance(current, target);
			return distance <= maxDistanceDelta ? target : current + (target - current) * (maxDistanceDelta / distance);
		}

		public override string ToString() => $"({x:0.#}, {y:0.#}, {z:0.#})";
	}

	// Keeps a rotation as its Euler angles.
	public struct Quaternion {
		public Vector3 eulerAngles;
		public static Quaternion LookRotation(Vector3 forward) => new Quaternion { eulerAngles = new Vector3(-MathF.Asin(forward.y / forward.magnitude) * 180 / MathF.PI, MathF.Atan2(forward.x, forward.z) * 180 / MathF.PI, 0) };
	}

	public static class Time {
		public static float time, deltaTime, timeScale = 1;
	}

	public static class Random {
		static System.Random random = new System.Random();
		public static int Range(int min, int max) => random.Next(min, max);
	}

	// Kept in memory for the run.
	public static class PlayerPrefs {
		static Dictionary<string, object> prefs = new Dictionary<string, object>();
		static T Get<T>(string key, T defaultValue) => prefs.TryGetValue(key, out object value) ? (T)value : defaultValue;
		public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
		public static float GetFloat(string key, float defaultValue = 0) => Get(key, defaultValue);
		public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
		public static void SetInt(string key, int value) => prefs[key] = value;
		public static void SetFloat(string key, float value) => prefs[key] = value;
		public static void SetString(string key, string value) => prefs[key] = value;
		public static void DeleteAll() => prefs.Clear();
	}

	public static class QualitySettings {
		static int level;
		/// <summary>
		/// Only records the index; Unity applies that quality level.
		/// </summary>
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = index;
		public static int GetQualityLevel() => level;
	}

	public static class Application {
		/// <summary>
		/// Prints the URL instead of opening it.
		/// </summary>
		public static void OpenURL(string url) => Console.WriteLine("open URL " + url);
	}

	public class Sprite : Object {
	}

	public class AudioClip : Object {
	}

	// No sound device here: a clip played is printed with the volume.
	public class AudioSource : Component {
		public float volume = 1;
		public void PlayOneShot(AudioClip clip) => Console.WriteLine($"sound {clip.name} at volume {volume}");
	}

	public class SpaceAttribute : Attribute {
		public SpaceAttribute(float height) { }
	}

	public class HeaderAttribute : Attribute {
		public HeaderAttribute(string header) { }
	}

	public class TooltipAttribute : Attribute {
		public TooltipAttribute(string tooltip) { }
	}

	public class HideInInspector : Attribute {
	}
}
