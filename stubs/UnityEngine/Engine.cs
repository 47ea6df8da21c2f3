// Stand-in for Unity's player loop and scene loading, not Unity: the host (the example) hands it the scene builders,
// then runs frames through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	public static class Engine {
		internal static List<GameObject> scene = new List<GameObject>(), kept = new List<GameObject>();
		internal static List<(float due, MonoBehaviour owner, object job)> timers = new List<(float, MonoBehaviour, object)>();
		static Action<int> build;

		// Starts the game afresh on scene index, with build making each scene.
		public static void Start(Action<int> builder, int index) {
			build = builder;
			kept.Clear();
			timers.Clear();
			Time.time = 0;
			Load(index);
		}

		// Takes an object that the builder made out of the scene, as Unity's assets are.
		public static void Prefab(GameObject asset) => scene.Remove(asset);

		public static void Frame(float seconds = 0.02f) {
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			MonoBehaviour[] live = Object.FindObjectsOfType<MonoBehaviour>();
			foreach (MonoBehaviour m in live.Where(m => !m.started)) {
				m.started = true;
				Call(m, "Start");
			}
			foreach (MonoBehaviour m in live.Where(m => m.gameObject.activeInHierarchy)) {
				Call(m, "FixedUpdate");
				Call(m, "Update");
			}
			foreach (var timer in timers.Where(t => t.due <= Time.time).ToList()) {
				timers.Remove(timer);
				if (timer.job is IEnumerator routine) {
					Step(timer.owner, routine);
				} else {
					Call(timer.owner, (string)timer.job);
				}
			}
			if (SceneManager.loading >= 0) {
				Load(SceneManager.loading);
			} else {
				(SceneManager.loading, SceneManager.loadingAsync) = (SceneManager.loadingAsync, -1);
			}
		}

		public static void Run(float seconds) {
			for (float end = Time.time + seconds - 0.001f; Time.time < end;) {
				Frame();
			}
		}

		static void Load(int index) {
			SceneManager.loading = SceneManager.loadingAsync = -1;
			scene.RemoveAll(g => !kept.Contains(g));
			timers.RemoveAll(t => !scene.Contains(t.owner.gameObject));
			Console.WriteLine("scene " + index + " loaded");
			build(index);
		}

		internal static void Call(object target, string method) => target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(target, null);

		internal static void Step(MonoBehaviour owner, IEnumerator routine) {
			if (routine.MoveNext()) {
				timers.Add((Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0), owner, routine));
			}
		}
	}
}

namespace UnityEngine.SceneManagement {
	public enum LoadSceneMode { Single, Additive }

	public static class SceneManager {
		internal static int loading = -1, loadingAsync = -1;
		public static void LoadScene(int sceneBuildIndex) => loading = sceneBuildIndex;
		// Done at the end of the next frame: the scene that asked for it shows meanwhile.
		public static void LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) => loadingAsync = sceneBuildIndex;
	}
}
