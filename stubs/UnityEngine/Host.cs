// Stand-in for the Unity engine's frame loop and static services, and the one entry its host
// (play/, or a test) drives it by: scenes registered by name, and one frame at a time.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public static class Host {
		/// <summary>The live GameObjects, in the order they were made.</summary>
		public static readonly List<GameObject> scene = new List<GameObject>();
		/// <summary>What builds each scene, by name, for Load and Application.LoadLevel.</summary>
		public static readonly Dictionary<string, System.Action> scenes = new Dictionary<string, System.Action>();
		/// <summary>The boxes and buttons that OnGUI showed in the last frame.</summary>
		public static readonly List<(Rect rect, string text, bool button)> shown = new List<(Rect, string, bool)>();
		internal static readonly List<GameObject> destroyed = new List<GameObject>();
		internal static string key;
		internal static string click;
		internal static string level;

		public static void Load(string name) {
			scene.Clear();
			scenes[name]();
		}

		/// <summary>
		/// Runs one frame at the given time: Start for behaviours that have not started, then Update,
		/// then OnGUI, for every behaviour in the scene. key is the one key down in this frame; click
		/// clicks the button whose label starts with it.
		/// </summary>
		public static void Frame(float time, string key = null, string click = null) {
			Time.time = time;
			Host.key = key;
			Host.click = click;
			shown.Clear();
			MonoBehaviour[] live = scene.SelectMany(o => o.components).OfType<MonoBehaviour>().ToArray();
			foreach (MonoBehaviour behaviour in live.Where(b => !b.started)) {
				behaviour.started = true;
				Call(behaviour, "Start");
			}
			foreach (MonoBehaviour behaviour in live) Call(behaviour, "Update");
			foreach (MonoBehaviour behaviour in live) Call(behaviour, "OnGUI");
			scene.RemoveAll(destroyed.Contains);
			destroyed.Clear();
			if (level != null) {
				Load(level);
				level = null;
			}
		}

		internal static void Call(Component component, string method) {
			component.GetType().GetMethod(method, System.Type.EmptyTypes)?.Invoke(component, null);
		}
	}

	public static class Application {
		/// <summary>At the end of the frame the scene is emptied and built again by its name.</summary>
		public static void LoadLevel(string name) {
			Host.level = name;
		}
	}

	public static class Time {
		/// <summary>Seconds since play began, as the host gives them each frame.</summary>
		public static float time { get; internal set; }
	}

	public static class Input {
		public static bool GetKeyDown(string name) {
			return name == Host.key;
		}
	}

	public static class GUI {
		public static GUISkin skin;

		public static void Box(Rect position, string text) {
			Host.shown.Add((position, text, false));
		}

		public static bool Button(Rect position, string text) {
			Host.shown.Add((position, text, true));
			return Host.click != null && text.StartsWith(Host.click);
		}
	}

	/// <summary>The player's log: standard error.</summary>
	public static class Debug {
		public static void Log(object message) {
			System.Console.Error.WriteLine(message);
		}

		public static void LogError(object message) {
			System.Console.Error.WriteLine("Error: " + message);
		}
	}

	public static class Random {
		private static readonly System.Random random = new System.Random();

		/// <summary>From min up to max, max excluded.</summary>
		public static int Range(int min, int max) {
			return random.Next(min, max);
		}
	}

	public static class Mathf {
		public static int Min(int a, int b) {
			return System.Math.Min(a, b);
		}

		public static int Max(int a, int b) {
			return System.Math.Max(a, b);
		}

		public static int Abs(int value) {
			return System.Math.Abs(value);
		}
	}

	public struct Vector3 {
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) {
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}
	}

	public struct Quaternion {
		public static readonly Quaternion identity = new Quaternion();
	}

	public struct Rect {
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height) {
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}
}
