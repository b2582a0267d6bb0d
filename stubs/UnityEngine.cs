// Stand-in for the Unity engine (UnityEngine), a host program that can't be had here: only the members that the
// game's scripts, the other stand-ins and the example call, doing the plainest real work. The example is the host:
// it builds each scene when the engine loads it and runs the frames (Engine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
	internal bool gone;
	public virtual string name { get; set; }
	public static implicit operator bool(Object o) => o is not null && !o.gone;
}

public class Component : Object
{
	public GameObject gameObject;
	public Transform transform => gameObject.transform;
	public override string name => gameObject.name;
	public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
}

public class MonoBehaviour : Component
{
	internal bool awoke, started;
	public void StartCoroutine(string method) => Engine.Step(this, (IEnumerator)Engine.Call(this, method));
}

public class GameObject : Object
{
	public string tag = "Untagged";
	public Transform transform;
	internal List<Component> parts = new();
	bool self = true;

	public GameObject(string name)
	{
		this.name = name;
		parts.Add(transform = new Transform { gameObject = this });
		Engine.scene.Add(this);
	}

	internal bool Live => self && !gone && (transform.parent == null || transform.parent.gameObject.Live);
	public bool activeSelf => self;
	public bool active { get => self; set => SetActive(value); }

	public T AddComponent<T>() where T : Component, new()
	{
		var c = new T { gameObject = this };
		parts.Add(c);
		if (Live && c is MonoBehaviour m) Enable(m);
		return c;
	}

	public void SetActive(bool value)
	{
		bool was = Live;
		self = value;
		if (Live != was) Notify(Live);
	}

	public void SetActiveRecursively(bool value)
	{
		foreach (var t in transform.children.ToList()) t.gameObject.SetActiveRecursively(value);
		SetActive(value);
	}

	// Awake once, then OnEnable, or OnDisable, on this object's behaviours and its active children's
	internal void Notify(bool on)
	{
		foreach (var m in parts.OfType<MonoBehaviour>().ToList())
		{
			if (on) Enable(m);
			else Engine.Call(m, "OnDisable");
		}
		foreach (var t in transform.children.ToList())
			if (t.gameObject.self) t.gameObject.Notify(on);
	}

	static void Enable(MonoBehaviour m)
	{
		if (!m.awoke)
		{
			m.awoke = true;
			Engine.Call(m, "Awake");
		}
		Engine.Call(m, "OnEnable");
	}

	public T GetComponent<T>() where T : class => parts.OfType<T>().FirstOrDefault();

	/// <summary>
	/// Searches inactive objects too, unlike Unity, whose default search skips components on
	/// inactive objects.
	/// </summary>
	public T GetComponentInChildren<T>() where T : class =>
		GetComponent<T>() ?? transform.children.Select(t => t.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

	public void SendMessage(string method, SendMessageOptions options) => SendMessage(method, null, options);

	public void SendMessage(string method, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
	{
		bool received = false;
		foreach (var m in parts.OfType<MonoBehaviour>().ToList())
			if (m.GetType().GetMethod(method, Engine.Any) != null)
			{
				received = true;
				Engine.Call(m, method, value);
			}
		if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + method + " has no receiver!");
	}
}

public class Transform : Component
{
	public Vector3 localPosition, localScale = new(1, 1, 1), eulerAngles;
	internal List<Transform> children = new();
	Transform up;

	public Transform parent
	{
		get => up;
		set
		{
			up?.children.Remove(this);
			up = value;
			up?.children.Add(this);
		}
	}

	/// <summary>
	/// Adds up local positions only, unlike Unity, where the parents' rotation and scale also shape
	/// the world position.
	/// </summary>
	public Vector3 position
	{
		get => (up == null ? default : up.position) + localPosition;
		set => localPosition = value - (up == null ? default : up.position);
	}

	public Transform GetChild(int index) => children[index];
	/// <summary>
	/// Adds the angles with no wrapping, so turning clockwise gives a negative z; Unity keeps euler
	/// angles between 0 and 360.
	/// </summary>
	public void Rotate(float x, float y, float z) => eulerAngles += new Vector3(x, y, z);
}

// The host's side of the engine: the scene's objects, the frames, the coroutines and the loading of scenes.
public static class Engine
{
	internal const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
	public static List<GameObject> scene = new();
	public static Action<string> build;
	internal static int? next;
	static List<(MonoBehaviour by, IEnumerator routine, float due)> waiting = new();

	internal static object Call(object target, string method, object value = null)
	{
		var m = target.GetType().GetMethod(method, Any);
		return m?.Invoke(target, m.GetParameters().Length == 1 ? new[] { value } : null);
	}

	internal static void Step(MonoBehaviour by, IEnumerator routine)
	{
		// A coroutine started during an Update that yields null, or anything but WaitForSeconds,
		// resumes later in that same frame. Unity resumes it after the next frame's Update.
		if (routine.MoveNext()) waiting.Add((by, routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
	}

	public static void Frame(float deltaTime)
	{
		Time.deltaTime = deltaTime;
		Time.time += deltaTime;
		foreach (var m in scene.Where(g => g.Live).SelectMany(g => g.parts.OfType<MonoBehaviour>()).ToList())
		{
			if (!m.gameObject.Live) continue;
			if (!m.started)
			{
				m.started = true;
				Call(m, "Start");
			}
			Call(m, "Update");
		}
		foreach (var w in waiting.Where(w => w.due <= Time.time).ToList())
		{
			waiting.Remove(w);
			if (w.by) Step(w.by, w.routine);
		}
		Input.key = KeyCode.None;
		if (next is int level)
		{
			next = null;
			Load(level);
		}
	}

	// leaves the current scene (OnDisable, its objects gone) and has the host build the new one
	public static void Load(int level)
	{
		foreach (var g in scene.Where(g => g.transform.parent == null && g.Live).ToList()) g.Notify(false);
		foreach (var c in scene.SelectMany(g => g.parts)) c.gone = c.gameObject.gone = true;
		scene = new();
		waiting.Clear();
		Application.loadedLevel = level;
		build(Application.loadedLevelName);
	}
}

public static class Application
{
	public static string[] levels;
	public static int loadedLevel;
	public static SystemLanguage systemLanguage = SystemLanguage.English;
	public static int levelCount => levels.Length;
	public static string loadedLevelName => levels[loadedLevel];
	public static void LoadLevel(int index) => Engine.next = index;
	public static void LoadLevel(string name) => LoadLevel(Array.IndexOf(levels, name));
}

public enum SystemLanguage { English, French, Italian, German, Spanish, Japanese, Chinese, Korean, Portuguese, Russian, Turkish, Dutch }
public enum KeyCode { None, Escape }
public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

public static class Time
{
	public static float deltaTime, time;
}

public class WaitForSeconds
{
	internal float seconds;
	public WaitForSeconds(float seconds) => this.seconds = seconds;
}

// set by the host for each frame: the key pressed, and the mouse as the one finger
public static class Input
{
	public static KeyCode key;
	public static bool mouseDown;
	public static Vector3 mousePosition;
	public static bool GetKeyDown(KeyCode k) => k == key;
}

public static class Screen
{
	public static int width = 1024, height = 768;
}

public static class PlayerPrefs
{
	/// <summary>
	/// Kept in memory for the run only, unlike Unity, which saves the keys to disk.
	/// </summary>
	static Dictionary<string, object> keys = new();
	public static bool HasKey(string key) => keys.ContainsKey(key);
	public static void DeleteKey(string key) => keys.Remove(key);
	public static void DeleteAll() => keys.Clear();
	public static float GetFloat(string key) => keys.GetValueOrDefault(key) is float f ? f : 0;
	public static void SetFloat(string key, float value) => keys[key] = value;
	public static string GetString(string key) => keys.GetValueOrDefault(key) as string ?? "";
	public static void SetString(string key, string value) => keys[key] = value;
}

public static class Debug
{
	public static void Log(object message) => Console.WriteLine(message);
	public static void LogError(object message) => Console.WriteLine("error: " + message);
}

public class Texture : Object { }
public class TextAsset : Object { public string text; }

// the game's resources folder: text assets, and a blank placeholder atlas where the folder has its file
public static class Resources
{
	static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");

	public static Object Load(string name, Type type)
	{
		string path = Path.Combine(folder, name);
		if (type == typeof(UIAtlas))
			return File.Exists(path + ".png") ? new UIAtlas { name = name, texture = new Texture { name = name } } : null;
		return File.Exists(path + ".txt") ? new TextAsset { name = name, text = File.ReadAllText(path + ".txt") } : null;
	}

	/// <summary>
	/// Both do nothing here, unlike Unity, which frees the memory of unused assets.
	/// </summary>
	public static void UnloadAsset(Object asset) { }
	public static void UnloadUnusedAssets() { }
}

public struct Rect
{
	public Rect(float x, float y, float width, float height) { }
}

public static class GUI
{
	/// <summary>
	/// Draws nothing and always gives false, unlike Unity, which draws the button and gives true
	/// when it is clicked.
	/// </summary>
	public static bool Button(Rect position, string text) => false;
}

public class AddComponentMenu : Attribute
{
	public AddComponentMenu(string menuName) { }
}

public struct Vector2
{
	public float x, y;
	public Vector2(float x, float y) { this.x = x; this.y = y; }
	public float sqrMagnitude => x * x + y * y;
	public static Vector2 operator -(Vector2 a, Vector2 b) => new(a.x - b.x, a.y - b.y);
	public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
	public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);
}

public struct Vector3
{
	public float x, y, z;
	public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
	public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
	public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
	public static Vector3 operator *(Vector3 a, float f) => new(a.x * f, a.y * f, a.z * f);
	public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
}

public struct Color
{
	public float r, g, b, a;
	public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
}

public static class Mathf
{
	public static float Abs(float f) => Math.Abs(f);
	public static float Ceil(float f) => MathF.Ceiling(f);
	public static int RoundToInt(float f) => (int)Math.Round(f);
}

// the plainest camera: one world unit a screen pixel, looking along z
public class Camera : Component
{
	/// <summary>
	/// Takes the first camera in the scene list, whatever its tag or state, unlike Unity, which
	/// takes the first enabled camera tagged MainCamera.
	/// </summary>
	public static Camera main => Engine.scene.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
	public Vector3 ScreenToWorldPoint(Vector3 p) => new(p.x, p.y, transform.position.z + p.z);
	public Ray ScreenPointToRay(Vector3 p) => new() { origin = new(p.x, p.y, transform.position.z) };
}

public struct Ray { public Vector3 origin; }
public struct RaycastHit { public Collider collider; }

public struct Bounds
{
	public Vector3 center, size;

	public float SqrDistance(Vector3 p) => Out(p.x, center.x, size.x) + Out(p.y, center.y, size.y) + Out(p.z, center.z, size.z);

	static float Out(float p, float center, float size)
	{
		float d = Math.Max(Math.Abs(p - center) - size / 2, 0);
		return d * d;
	}
}

public class Collider : Component
{
	public Vector3 size;
	public Bounds bounds => new() { center = transform.position, size = new(size.x * transform.localScale.x, size.y * transform.localScale.y, size.z * transform.localScale.z) };
}

public class BoxCollider : Collider { }

// over the colliders of active objects
public static class Physics
{
	static IEnumerable<Collider> All => Engine.scene.Where(g => g.Live).SelectMany(g => g.parts.OfType<Collider>());

	public static bool Raycast(Ray ray, out RaycastHit hit)
	{
		hit = new() { collider = All.Where(c => c.bounds.SqrDistance(new(ray.origin.x, ray.origin.y, c.bounds.center.z)) == 0).OrderBy(c => c.bounds.center.z).FirstOrDefault() };
		return hit.collider;
	}

	public static Collider[] OverlapSphere(Vector3 position, float radius) => All.Where(c => c.bounds.SqrDistance(position) <= radius * radius).ToArray();
}

public class AudioClip : Object { }

public class AudioSource : Component
{
	public void Play() => Debug.Log("sound " + name);
}

public class Animation : Component
{
	public void Play() => Debug.Log("animation " + name);
}

public class ParticleSystem : Component
{
	public void Play() => Debug.Log("particles " + name + " play");
	public void Stop() => Debug.Log("particles " + name + " stop");
	public void Clear() => Debug.Log("particles " + name + " clear");
}

public class ParticleEmitter : Component
{
	public void Emit() => Debug.Log("particles " + name + " emit at " + transform.position);
}
