// Stand-in for the Unity engine, not the engine: the scene, its objects and components, and the frame that runs the
// scripts, with only the members that the game's scripts and the player call, in plain behaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	// The host's side: the objects of the scene and one frame at a time.
	public static class Engine {
		public static List<GameObject> objects = new List<GameObject>();
		public static Action<string> buildLevel;
		public static string level;
		internal static string levelToLoad;
		internal static List<GameObject> destroys = new List<GameObject>();
		internal static List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();
		static HashSet<MonoBehaviour> awoken = new HashSet<MonoBehaviour>(), started = new HashSet<MonoBehaviour>();
		static HashSet<(SphereCollider, SphereCollider)> touching = new HashSet<(SphereCollider, SphereCollider)>();

		public static void Reset() {
			objects.Clear();
			destroys.Clear();
			coroutines.Clear();
			touching.Clear();
			levelToLoad = null;
			Time.timeScale = 1;
		}

		public static void Frame() {
			Time.frameCount++;
			var behaviours = objects.Where(o => o.active).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
			// Awake runs here, in the first frame after a behaviour is added, and only on active
			// objects; Unity calls Awake as soon as the component is added to an active object.
			foreach (var b in behaviours.Where(awoken.Add).ToList()) {
				Call(b, "Awake");
			}
			foreach (var b in behaviours.Where(b => b.enabled && started.Add(b)).ToList()) {
				Call(b, "Start");
			}
			Each(behaviours, "FixedUpdate");
			Each(behaviours, "Update");
			// Each coroutine moves one step per frame whatever it yields, and it keeps running
			// while its object is inactive. Unity honours waits such as WaitForSeconds and stops
			// coroutines when the object is deactivated.
			foreach (var c in coroutines.ToList()) {
				if (!c.owner || !c.routine.MoveNext()) coroutines.Remove(c);
			}
			Triggers();
			GUI.drawn.Clear();
			Each(behaviours, "OnGUI");
			foreach (var o in destroys) Remove(o);
			destroys.Clear();
			if (levelToLoad != null) {
				foreach (var o in objects.Where(o => !o.kept).ToList()) Remove(o);
				GUI.drawn.Clear();
				level = levelToLoad;
				levelToLoad = null;
				buildLevel(level);
			}
		}

		static void Remove(GameObject o) {
			o.destroyed = true;
			objects.Remove(o);
		}

		static void Each(List<MonoBehaviour> behaviours, string method) {
			foreach (var b in behaviours) {
				if (b.enabled && b.gameObject.active && !b.gameObject.destroyed) Call(b, method);
			}
		}

		static void Call(MonoBehaviour b, string method, params object[] args) {
			b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, args);
		}

		internal static List<SphereCollider> Colliders() {
			return objects.Where(o => o.active).SelectMany(o => o.components.OfType<SphereCollider>()).ToList();
		}

		// OnTriggerEnter, on both sides, for the pairs of colliders that overlap now and did not in the last frame.
		static void Triggers() {
			var colliders = Colliders();
			var now = new HashSet<(SphereCollider, SphereCollider)>();
			for (int i = 0; i < colliders.Count; i++) {
				for (int j = i + 1; j < colliders.Count; j++) {
					SphereCollider a = colliders[i], b = colliders[j];
					var d = a.transform.position - b.transform.position;
					// Any two overlapping sphere colliders raise OnTriggerEnter here, with no
					// Rigidbody or isTrigger needed, unlike Unity.
					if (d.x * d.x + d.y * d.y + d.z * d.z > (a.radius + b.radius) * (a.radius + b.radius)) continue;
					now.Add((a, b));
					if (touching.Contains((a, b))) continue;
					Send(a.gameObject, b);
					Send(b.gameObject, a);
				}
			}
			touching = now;
		}

		static void Send(GameObject o, Collider other) {
			foreach (var b in o.components.OfType<MonoBehaviour>().ToList()) {
				if (b.enabled) Call(b, "OnTriggerEnter", other);
			}
		}
	}

	public class Object {
		public string name;
		internal bool destroyed;

		public static bool operator ==(Object a, Object b) {
			bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static Object Instantiate(Object original) {
			// Only a GameObject can be cloned here; Unity also instantiates components.
			return ((GameObject)original).Clone();
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			var clone = (GameObject)Instantiate(original);
			// The rotation argument is ignored, unlike in Unity, which applies it to the clone.
			clone.transform.position = position;
			return clone;
		}
		public static void Destroy(Object obj) {
			Engine.destroys.Add((GameObject)obj);
		}
		public static void DontDestroyOnLoad(Object target) {
			((GameObject)target).kept = true;
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public bool active = true;
		public Transform transform;
		internal bool kept;
		internal List<Component> components = new List<Component>();

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public T AddComponent<T>() where T : Component, new() {
			var c = new T { gameObject = this };
			components.Add(c);
			return c;
		}
		public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public static GameObject Find(string name) {
			return Engine.objects.FirstOrDefault(o => o.active && o.name == name);
		}

		internal GameObject Clone() {
			var clone = (GameObject)MemberwiseClone();
			clone.name += "(Clone)";
			clone.kept = false;
			clone.components = components.Select(c => c.CloneFor(clone)).ToList();
			clone.transform = clone.GetComponent<Transform>();
			Engine.objects.Add(clone);
			return clone;
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }

		public bool CompareTag(string tag) { return gameObject.tag == tag; }
		public Component GetComponent(string type) { return gameObject.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }

		internal Component CloneFor(GameObject owner) {
			var c = (Component)MemberwiseClone();
			c.gameObject = owner;
			return c;
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		// Runs to the first yield now, then a step each frame after Update.
		public void StartCoroutine(IEnumerator routine) {
			if (routine.MoveNext()) Engine.coroutines.Add((this, routine));
		}
		public static void print(object message) { Debug.Log(message); }
	}

	public class Transform : Component {
		public Vector3 position, localScale = new Vector3(1, 1, 1), eulerAngles;

		public void Rotate(float x, float y, float z) { eulerAngles += new Vector3(x, y, z); }
		public void Translate(Vector3 translation) { position += translation; }
		/// <summary>
		/// Only the position is subtracted here; Unity's version also undoes rotation and scale.
		/// </summary>
		public Vector3 InverseTransformPoint(Vector3 point) { return point - position; }
	}

	// Orthographic, at (0, 0, -10), looking along +z; it shows 2.4 units above and below its centre.
	public class Camera : Behaviour {
		const float SIZE = 2.4f;
		static Camera mainCamera;

		public static Camera main {
			get {
				if (!mainCamera) {
					// When no camera exists, this stub makes one, where Unity's Camera.main gives
					// null.
					var o = new GameObject("Main Camera") { kept = true };
					o.transform.position = new Vector3(0, 0, -10);
					mainCamera = o.AddComponent<Camera>();
				}
				return mainCamera;
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 p) {
			var c = transform.position;
			return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2 * SIZE * Screen.width / Screen.height, c.y + (p.y / Screen.height - 0.5f) * 2 * SIZE, c.z + p.z);
		}
		public Ray ScreenPointToRay(Vector3 p) {
			return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), new Vector3(0, 0, 1));
		}
	}

	public static class Physics {
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) {
			hit = new RaycastHit();
			foreach (var c in Engine.Colliders()) {
				Vector3 d = c.transform.position - ray.origin, v = ray.direction;
				float t = d.x * v.x + d.y * v.y + d.z * v.z;
				if (t >= 0 && t <= maxDistance && d.x * d.x + d.y * d.y + d.z * d.z - t * t <= c.radius * c.radius) {
					maxDistance = t;
					hit.collider = c;
				}
			}
			return hit.collider != null;
		}
	}

	public struct Ray {
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit {
		public Collider collider;
	}

	public class Collider : Component { }

	public class SphereCollider : Collider {
		public float radius = 0.5f;
	}

	public class Rigidbody : Component {
		/// <summary>
		/// Empty here, and this Rigidbody simulates nothing (no gravity or motion), unlike Unity's.
		/// </summary>
		public void WakeUp() { }
	}

	public class Renderer : Component {
		Material material_;
		bool own;

		// Like the engine's: reading it gives this renderer a copy of its own.
		public Material material {
			get {
				if (!own && material_ != null) material_ = new Material(material_);
				own = true;
				return material_;
			}
			set { material_ = value; own = false; }
		}
	}

	public class AudioSource : Behaviour {
		public bool isPlaying;

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
	}

	public class GUIText : Behaviour {
		public string text;
	}

	public class GUITexture : Behaviour {
		public Texture texture;
	}

	public class Texture : Object { }

	public class Font : Object { }

	public class Material : Object {
		public Texture mainTexture;

		public Material() { }
		public Material(Material source) { name = source.name; mainTexture = source.mainTexture; }
	}

	public static class Resources {
		public static Dictionary<string, Object> assets = new Dictionary<string, Object>();

		public static Object Load(string path) {
			assets.TryGetValue(path, out var asset);
			return asset;
		}
	}

	public static class Application {
		// Loads at the end of the frame.
		public static void LoadLevel(string name) { Engine.levelToLoad = name; }
	}
}
