// Stand-in for the Unity engine's objects: a plain scene of GameObjects and their components.
// Nothing is drawn; the host (play/) reads the scene and shows it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		public string name;

		/// <summary>
		/// Puts a copy of a GameObject into the scene: its name plus "(Clone)", its tag, and each
		/// component copied with its fields, then each copy woken.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			GameObject source = (GameObject)original;
			GameObject copy = new GameObject(source.name + "(Clone)") { tag = source.tag };
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach (Component component in source.components) copy.components.Add(component.CopyTo(copy));
			foreach (Component component in copy.components) Host.Call(component, "Awake");
			return copy;
		}

		/// <summary>The object leaves the scene at the end of the frame.</summary>
		public static void Destroy(Object obj) {
			Host.destroyed.Add((GameObject)obj);
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public Transform transform = new Transform();
		internal List<Component> components = new List<Component>();

		/// <summary>
		/// A new object in the scene; a prefab (inScene false) stays outside it, where nothing finds
		/// it and its components do not wake.
		/// </summary>
		public GameObject(string name, bool inScene = true) {
			this.name = name;
			if (inScene) Host.scene.Add(this);
		}

		public T AddComponent<T>() where T : Component, new() {
			T component = new T { gameObject = this };
			components.Add(component);
			if (Host.scene.Contains(this)) Host.Call(component, "Awake");
			return component;
		}

		public T GetComponent<T>() where T : Component {
			return components.OfType<T>().FirstOrDefault();
		}

		public Component GetComponent(string type) {
			return components.Find(component => component.GetType().Name == type);
		}

		public static GameObject Find(string name) {
			return Host.scene.Find(o => o.name == name);
		}

		public static GameObject FindGameObjectWithTag(string tag) {
			return Host.scene.Find(o => o.tag == tag);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag) {
			return Host.scene.FindAll(o => o.tag == tag).ToArray();
		}
	}

	public class Component : Object {
		public GameObject gameObject;

		public Transform transform {
			get { return gameObject.transform; }
		}

		public T GetComponent<T>() where T : Component {
			return gameObject.GetComponent<T>();
		}

		public Component GetComponent(string type) {
			return gameObject.GetComponent(type);
		}

		internal Component CopyTo(GameObject owner) {
			Component copy = (Component)MemberwiseClone();
			copy.gameObject = owner;
			return copy;
		}
	}

	public class MonoBehaviour : Component {
		internal bool started;
	}

	public class Transform {
		public Vector3 position;
		public Quaternion rotation;
	}

	public class SpriteRenderer : Component {
		public Sprite sprite;
		public bool enabled = true;
	}

	/// <summary>Animation is the renderer's part, which is not rebuilt: its calls are taken and do nothing.</summary>
	public class Animator : Component {
		public float speed;

		public void SetInteger(string name, int value) {
		}
	}

	public class Sprite : Object {
	}

	public class GUISkin : Object {
	}
}
