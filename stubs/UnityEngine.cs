// Stand-in for the Unity engine (namespaces UnityEngine and UnityEngine.UI): no rendering or
// physics, only what src/, the level manager and the host call. Engine, at the end, is the player
// loop that the host drives: Start, Update, coroutines on scaled time and scene loading.
global using Vector3 = System.Numerics.Vector3;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public static Object FindObjectOfType(Type type) =>
			Engine.objects.Where(o => o.activeSelf).SelectMany(o => o.components).FirstOrDefault(type.IsInstanceOfType);
	}

	public class GameObject : Object {
		public string name, tag;
		public int layer;
		public readonly Transform transform;
		internal readonly List<Component> components = new();
		public bool activeSelf { get; private set; } = true;

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public void SetActive(bool value) => activeSelf = value;
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public T AddComponent<T>() where T : Component, new() {
			var component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		// As Unity sends messages: the named method, private ones too, on each MonoBehaviour.
		public void SendMessage(string method, object value = null) {
			// A name that no behaviour has does nothing here, whereas Unity's SendMessage by
			// default logs an error for a missing receiver.
			foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
				behaviour.Call(method, value);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		public void StartCoroutine(string method) => StartCoroutine((IEnumerator)Call(method, null));
		/// <summary>
		/// Every yield must be a WaitForSeconds here; Unity also accepts null and other yield
		/// values, which this stub's cast rejects with an InvalidCastException.
		/// </summary>
		public void StartCoroutine(IEnumerator routine) => Engine.Resume(routine);

		internal object Call(string method, object value) {
			var found = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return found?.Invoke(this, BindingFlags.DoNotWrapExceptions, null,
				found.GetParameters().Length > 0 ? new[] { value } : null, null);
		}
	}

	public class Transform : Component {
		public Vector3 position;
		public Quaternion rotation = Quaternion.Identity;

		public void Rotate(float x, float y, float z) =>
			rotation *= Quaternion.CreateFromYawPitchRoll(Radians(y), Radians(x), Radians(z));

		public void LookAt(Transform target) => LookAt(target.position);

		public void LookAt(Vector3 target) {
			var d = target - position;
			rotation = Quaternion.CreateFromYawPitchRoll(MathF.Atan2(d.X, d.Z), -MathF.Atan2(d.Y, new Vector2(d.X, d.Z).Length()), 0);
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle) {
			var turn = Quaternion.CreateFromAxisAngle(Vector3.Normalize(axis), Radians(angle));
			position = point + Vector3.Transform(position - point, turn);
			rotation = turn * rotation;
		}

		static float Radians(float degrees) => degrees * MathF.PI / 180;
	}

	public class Canvas : Behaviour { }
	public class Collider : Component { }

	public class Rigidbody : Component {
		public RigidbodyConstraints constraints;
	}

	/// <summary>
	/// Only two flags, worth 1 and 2; Unity's FreezePosition and FreezeRotation are 14 and 112,
	/// each a union of per-axis flags.
	/// </summary>
	[Flags]
	public enum RigidbodyConstraints { FreezePosition = 1, FreezeRotation = 2 }

	public class Animation : Component {
		public string clip;
		/// <summary>
		/// Play stores the name in clip; in Unity clip is the default AnimationClip, which Play
		/// leaves unchanged.
		/// </summary>
		public void Play(string name) => clip = name;
	}

	public class AnimationClip : Object { }

	public class WaitForSeconds {
		public readonly float seconds;
		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	public enum ScreenOrientation { Portrait, Landscape }
	public enum RuntimePlatform { LinuxPlayer, Android }
	public enum KeyCode { Escape }

	public static class Screen {
		public static ScreenOrientation orientation;
	}

	public static class Time {
		public static float timeScale = 1, deltaTime;
	}

	public static class Mathf {
		public static int FloorToInt(float f) => (int)MathF.Floor(f);
	}

	public static class Debug {
		public static void LogError(object message) => Console.Error.WriteLine(message);
	}

	public static class Input {
		public static bool GetKeyUp(KeyCode key) => Engine.keysUp.Contains(key);
	}

	// Kept in memory for the run.
	public static class PlayerPrefs {
		static readonly Dictionary<string, int> ints = new();
		public static int GetInt(string key) => ints.GetValueOrDefault(key);
		public static void SetInt(string key, int value) => ints[key] = value;
		public static void Save() { }
		public static void DeleteAll() => ints.Clear();
	}

	public static class Application {
		public static RuntimePlatform platform;
		public static bool isEditor;
		public static int loadedLevel;
		public static string loadedLevelName;

		public static void LoadLevel(int index) => LoadLevel(Engine.scenes[index]);

		/// <summary>
		/// An unknown name still loads here, with loadedLevel -1, whereas Unity logs an error and
		/// loads nothing.
		/// </summary>
		public static void LoadLevel(string name) {
			loadedLevel = Array.IndexOf(Engine.scenes, name);
			loadedLevelName = Engine.sceneToLoad = name;
		}

		public static void OpenURL(string url) => Console.WriteLine("Application.OpenURL " + url);

		public static void Quit() {
			Console.WriteLine("Application.Quit");
			Engine.quit = true;
		}
	}

	/// <summary>The player loop that Unity runs around the scripts; the host calls Frame.</summary>
	public static class Engine {
		public static string[] scenes;
		public static string sceneToLoad;
		public static bool quit;
		public static readonly List<GameObject> objects = new();
		public static readonly HashSet<KeyCode> keysUp = new();
		static float time;
		static readonly List<(IEnumerator routine, float until)> routines = new();

		public static void Clear() {
			objects.Clear();
			routines.Clear();
		}

		// Runs a coroutine to its next WaitForSeconds, which counts scaled time.
		internal static void Resume(IEnumerator routine) {
			if (routine.MoveNext())
				routines.Add((routine, time + ((WaitForSeconds)routine.Current).seconds));
		}

		public static void Frame(float seconds) {
			Time.deltaTime = seconds * Time.timeScale;
			time += Time.deltaTime;
			var behaviours = objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
			foreach (var b in behaviours.Where(b => b.enabled && b.gameObject.activeSelf && !b.started)) {
				b.started = true;
				b.Call("Start", null);
			}
			foreach (var b in behaviours.Where(b => b.enabled && b.gameObject.activeSelf && b.started))
				b.Call("Update", null);
			foreach (var r in routines.Where(r => time >= r.until).ToList()) {
				routines.Remove(r);
				Resume(r.routine);
			}
			keysUp.Clear();
		}
	}
}

namespace UnityEngine.UI {
	public class Text : Component {
		public string text;
	}

	public class Button : Component { }
}
