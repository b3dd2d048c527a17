// Stand-in for the Unity engine and its UI: plain, with no rendering, sound or physics. The host
// registers scenes and prefabs as code and runs the frames (Engine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		/// <summary>A prefab carries the function that builds a fresh copy of it in the scene.</summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// Calls the prefab's builder instead of copying the original. An original that is not
			// a prefab has no builder, and anything but a GameObject fails the cast, whereas Unity
			// clones any object.
			GameObject g = ((GameObject)original).build();
			g.name = original.name + "(Clone)";
			g.transform.position = position;
			g.transform.rotation = rotation;
			return g;
		}
		/// <summary>
		/// Removes the object at once and accepts only GameObjects, whereas Unity destroys at the
		/// end of the frame and also accepts components.
		/// </summary>
		public static void DestroyObject(Object o) => Engine.Remove((GameObject)o);
		public static void DontDestroyOnLoad(Object o) => ((GameObject)o).keep = true;
		public static T FindObjectOfType<T>() where T : Object =>
			Engine.scene.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public Transform transform;
		public bool activeSelf = true, keep, inScene = true;
		public Func<GameObject> build;
		List<Component> components = new List<Component>();

		public GameObject(string name = "GameObject")
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.scene.Add(this);
		}
		public GameObject gameObject => this;
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public void SetActive(bool value) => activeSelf = value;
		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T { gameObject = this };
			components.Add(c);
			return c;
		}
		public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() where T : class => components.OfType<T>().ToArray();
		public T GetComponentInChildren<T>() where T : class => GetComponent<T>() ?? transform.children.Where(c => c.gameObject.activeSelf)
			.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
		public T GetComponentInParent<T>() where T : class => GetComponent<T>() ?? transform.parent?.gameObject.GetComponentInParent<T>();
		public static GameObject Find(string name) => Engine.scene.Find(g => g.name == name && g.activeInHierarchy);
		public void SendMessage(string methodName, object value = null)
		{
			// Prints nothing when no behaviour has a method of that name, whereas Unity's default
			// logs an error.
			foreach (MonoBehaviour b in GetComponents<MonoBehaviour>()) Engine.Call(b, methodName, value);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public Rigidbody rigidbody => gameObject.rigidbody;
		public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
		public T GetComponentInChildren<T>() where T : class => gameObject.GetComponentInChildren<T>();
		public bool CompareTag(string tag) => gameObject.tag == tag;
	}

	public class Behaviour : Component { public bool enabled = true; }

	public class MonoBehaviour : Behaviour
	{
		internal bool awake, started;
		public void StartCoroutine(IEnumerator routine) => Engine.Step(this, routine);
	}

	/// <summary>One position and one rotation serve for local and world alike.</summary>
	public class Transform : Component, IEnumerable
	{
		public Vector3 position, localScale = Vector3.one;
		public Quaternion rotation = Quaternion.identity;
		public Transform parent { get; private set; }
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition { get => position; set => position = value; }
		public Quaternion localRotation { get => rotation; set => rotation = value; }
		/// <summary>
		/// worldPositionStays is ignored, so the position never changes on reparenting.
		/// </summary>
		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			parent?.children.Remove(this);
			parent = p;
			p?.children.Add(this);
		}
		public Transform Find(string n) => children.Find(c => c.gameObject.name == n);
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
	}

	public class RectTransform : Component
	{
		public Vector3 localPosition { get => transform.localPosition; set => transform.localPosition = value; }
	}

	public class Rigidbody : Component { public Vector3 velocity, angularVelocity; }
	public class Collider : Component { }
	public class Collision { public Collider collider; }
	public class TextMesh : Component { public string text = ""; }
	public class Camera : Behaviour { public static Camera main => Object.FindObjectOfType<Camera>(); }

	/// <summary>A started clip plays for length seconds of frame time.</summary>
	public class AudioSource : Behaviour
	{
		public float length = 1;
		float end = -1;
		public bool isPlaying => Time.time < end;
		public void Play()
		{
			end = Time.time + length;
			Debug.Log(gameObject.name + " plays its sound");
		}
	}

	public static class Application
	{
		public static int targetFrameRate;
		public static string loadedLevelName;
		public static void LoadLevel(string name) => Engine.pending = name;
		public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
	}

	public static class Screen { public static int sleepTimeout; }
	public static class SleepTimeout { public const int NeverSleep = -1; }

	public static class PlayerPrefs
	{
		internal static Dictionary<string, object> values = new Dictionary<string, object>();
		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string defaultValue) => values.GetValueOrDefault(key) as string ?? defaultValue;
		public static int GetInt(string key) => values.GetValueOrDefault(key) is int i ? i : 0;
		public static void SetString(string key, string value) => values[key] = value;
		public static void SetInt(string key, int value) => values[key] = value;
		/// <summary>
		/// Does nothing, unlike Unity, which writes to disk; values live only in memory, and
		/// Engine.Reset clears them.
		/// </summary>
		public static void Save() { }
	}

	public static class Resources
	{
		public static Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
		public static T Load<T>(string path) where T : Object => prefabs.GetValueOrDefault(path) as T;
	}

	public class WaitForSeconds
	{
		public float seconds;
		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	public static class Time { public static float deltaTime, time; }
	public static class Random
	{
		static System.Random random = new System.Random();
		public static int Range(int min, int max) => random.Next(min, max);
	}
	public static class Debug { public static void Log(object message) => Console.WriteLine(message); }

	public enum KeyCode { None, Escape, Space, Return }

	/// <summary>The host sets the keys down for one frame, the buttons held and the axes.</summary>
	public static class Input
	{
		public static HashSet<KeyCode> down = new HashSet<KeyCode>();
		public static HashSet<string> held = new HashSet<string>();
		public static Dictionary<string, float> axes = new Dictionary<string, float>();
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static bool GetButton(string name) => held.Contains(name);
		public static float GetAxis(string name) => axes.GetValueOrDefault(name);
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => new Vector3(Mathf.Lerp(a.x, b.x, t), Mathf.Lerp(a.y, b.y, t), Mathf.Lerp(a.z, b.z, t));
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", x, y, z);
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(double x, double y, double z, double w) { this.x = (float)x; this.y = (float)y; this.z = (float)z; this.w = (float)w; }
		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		/// <summary>Degrees, turned about z, then x, then y.</summary>
		public static Quaternion Euler(Vector3 e)
		{
			double r = Math.PI / 360, cx = Math.Cos(e.x * r), sx = Math.Sin(e.x * r), cy = Math.Cos(e.y * r), sy = Math.Sin(e.y * r),
				cz = Math.Cos(e.z * r), sz = Math.Sin(e.z * r);
			return new Quaternion(cy * sx * cz + sy * cx * sz, sy * cx * cz - cy * sx * sz, cy * cx * sz - sy * sx * cz, cy * cx * cz + sy * sx * sz);
		}

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			double d = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w, s = d < 0 ? -1 : 1, ka = 1 - t, kb = s * t;
			if (d * s < 0.9995)
			{
				double th = Math.Acos(d * s);
				ka = Math.Sin(ka * th) / Math.Sin(th);
				kb = s * Math.Sin(t * th) / Math.Sin(th);
			}
			return new Quaternion(ka * a.x + kb * b.x, ka * a.y + kb * b.y, ka * a.z + kb * b.z, ka * a.w + kb * b.w);
		}
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white => new Color(1, 1, 1);
		public static bool operator ==(Color p, Color q) => p.r == q.r && p.g == q.g && p.b == q.b && p.a == q.a;
		public static bool operator !=(Color p, Color q) => !(p == q);
		public override bool Equals(object o) => o is Color c && c == this;
		public override int GetHashCode() => (r, g, b, a).GetHashCode();
	}

	public static class Mathf
	{
		public static float Abs(float f) => Math.Abs(f);
		public static int Min(int a, int b) => Math.Min(a, b);
		public static int Max(int a, int b) => Math.Max(a, b);
		public static float Clamp01(float t) => Math.Clamp(t, 0, 1);
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
	}

	/// <summary>
	/// The host's side: the scenes by name, the objects in the scene, the frames and the calls by name.
	/// </summary>
	public static class Engine
	{
		public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		public static List<GameObject> scene = new List<GameObject>();
		internal static string pending;
		static double clock;
		static List<(MonoBehaviour owner, IEnumerator routine, double at)> routines = new List<(MonoBehaviour, IEnumerator, double)>();

		public static void Reset()
		{
			scene.Clear();
			routines.Clear();
			PlayerPrefs.values.Clear();
			Input.held.Clear();
			Input.axes.Clear();
			pending = null;
			clock = Time.time = Screen.sleepTimeout = Application.targetFrameRate = 0;
		}

		public static GameObject Prefab(string name, Func<GameObject> build)
		{
			GameObject g = new GameObject(name) { build = build };
			Remove(g);
			Resources.prefabs[name] = g;
			return g;
		}

		/// <summary>Awake and Start once on each enabled behaviour of an active object, Update, then the coroutines.</summary>
		public static void Frame(float dt = 1 / 30f)
		{
			Load();
			clock += dt;
			Time.deltaTime = dt;
			Time.time = (float)clock;
			MonoBehaviour[] all = Behaviours();
			for (int stage = 0; stage < 3; stage++)
				foreach (MonoBehaviour b in all) Run(b, stage);
			foreach (var r in routines.ToArray())
				if (clock >= r.at - 1e-6)
				{
					routines.Remove(r);
					if (r.owner.gameObject.inScene) Step(r.owner, r.routine);
				}
			Input.down.Clear();
			Load();
		}

		static MonoBehaviour[] Behaviours() => scene.SelectMany(g => g.GetComponents<MonoBehaviour>()).ToArray();
		static bool Live(MonoBehaviour b) => b.enabled && b.gameObject.inScene && b.gameObject.activeInHierarchy;

		static void Run(MonoBehaviour b, int stage)
		{
			// A disabled behaviour gets no Awake here, whereas Unity calls Awake on an active
			// object's behaviours whether they are enabled or not.
			if (!Live(b)) return;
			if (!b.awake) { b.awake = true; Call(b, "Awake"); }
			if (stage > 0 && !b.started && Live(b)) { b.started = true; Call(b, "Start"); }
			if (stage > 1 && Live(b)) Call(b, "Update");
		}

		/// <summary>Builds the scene that Application.LoadLevel asked for, after removing what DontDestroyOnLoad does not keep.</summary>
		public static void Load()
		{
			if (pending == null) return;
			foreach (GameObject g in scene.ToArray())
			{
				GameObject root = g;
				while (root.transform.parent != null) root = root.transform.parent.gameObject;
				if (!root.keep) Remove(g);
			}
			Application.loadedLevelName = pending;
			pending = null;
			Debug.Log("Level " + Application.loadedLevelName);
			scenes[Application.loadedLevelName]();
			foreach (MonoBehaviour b in Behaviours()) Run(b, 0);
		}

		public static void Remove(GameObject g)
		{
			g.transform.SetParent(null);
			scene.Remove(g);
			g.inScene = false;
			foreach (Transform c in g.transform) Remove(c.gameObject);
		}

		internal static void Step(MonoBehaviour owner, IEnumerator routine)
		{
			// Only WaitForSeconds delays a coroutine; any other yield is scheduled for now. A
			// coroutine stepped before the frame's coroutine pass therefore resumes within that
			// same frame, whereas Unity's yield return null waits a frame.
			if (routine.MoveNext()) routines.Add((owner, routine, clock + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
		}

		/// <summary>Calls a method by name, private ones too; an exception is printed and the frame goes on.</summary>
		public static void Call(object target, string method, params object[] args)
		{
			MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			// Arguments are passed only to a method that takes parameters, and a missing method is
			// ignored.
			try { m?.Invoke(target, m.GetParameters().Length == 0 ? null : args); }
			catch (TargetInvocationException e) { Debug.Log(e.InnerException); }
		}

		/// <summary>A message to every active object, as Photon sends them.</summary>
		public static void Broadcast(string method, object value = null)
		{
			foreach (GameObject g in scene.ToArray())
				if (g.inScene && g.activeInHierarchy) g.SendMessage(method, value);
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : MonoBehaviour { public string text = ""; }
	public class Image : MonoBehaviour { public Color color = Color.white; }
	public class InputField : MonoBehaviour { public string text = ""; }
	public class Button : MonoBehaviour { }
	public class ScrollRect : MonoBehaviour { public float verticalNormalizedPosition; }
	public class Slider : MonoBehaviour { public float value; }
	public class Toggle : MonoBehaviour { public bool isOn; }
}
