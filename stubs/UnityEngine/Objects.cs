// Stand-in for the Unity engine, which is not rebuilt: its objects, components and value types,
// only as far as the game's scripts call them. Nothing is rendered or simulated.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum CursorMode { Auto }

	public class Object {
		public string name;

		/// <summary>
		/// Unity also gives false for a destroyed object; here only a null reference does.
		/// </summary>
		public static implicit operator bool (Object exists) {
			return (object)exists != null;
		}
	}

	public class GameObject : Object {
		public Transform transform;
		internal List<Component> components = new List<Component>();
		private bool active = true;

		public GameObject (string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		internal bool activeInHierarchy {
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive (bool value) {
			active = value;
		}

		public T AddComponent<T> () where T : Component, new() {
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T> () where T : Component {
			foreach (Component component in components) {
				if (component is T) {
					return (T)component;
				}
			}
			return null;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public NetworkView networkView { get { return gameObject.GetComponent<NetworkView>(); } }
	}

	public class MonoBehaviour : Component {
		internal bool started = false;
	}

	public class Transform : Component {
		public Vector3 position;
		public Transform parent;
	}

	public class Collider : Component {
		public bool isTrigger;
	}

	public class BoxCollider : Collider { }

	public class NetworkView : Component {
		// Every view belongs to this copy: there is no other peer.
		public bool isMine { get { return true; } }
	}

	public class Texture : Object { }

	public class Texture2D : Texture { }

	public class Font : Object { }

	public struct Vector2 {
		public float x, y;
		public static Vector2 zero { get { return new Vector2(); } }
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(); } }
	}

	public struct Quaternion {
		/// <summary>
		/// This identity is all zeros, whereas Unity's identity has w = 1.
		/// </summary>
		public static Quaternion identity { get { return new Quaternion(); } }
	}

	// Nothing is drawn, so the GUI matrix carries no transform.
	public struct Matrix4x4 {
		public static Matrix4x4 TRS (Vector3 position, Quaternion rotation, Vector3 scale) {
			return new Matrix4x4();
		}
	}

	public struct Color {
		public float r, g, b, a;

		public Color (float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color green { get { return new Color(0, 1, 0, 1); } }
	}

	public static class Mathf {
		public static int Min (int a, int b) {
			return Math.Min(a, b);
		}
	}

	public static class Random {
		private static System.Random generator = new System.Random();

		// The maximum is excluded.
		public static int Range (int min, int max) {
			return generator.Next(min, max);
		}
	}
}
