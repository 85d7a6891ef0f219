// Stand-in for the Unity engine, not the engine: values, time, input, GUI, prefs and web requests, with only the
// members that the game's scripts and the player call, in plain behaviour.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using Newtonsoft.Json;

namespace UnityEngine {
	public struct Vector2 {
		public float x, y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00}, {2:0.00})", x, y, z); }
	}

	public struct Quaternion {
		/// <summary>
		/// Left all zero here, unlike Unity's identity (0, 0, 0, 1).
		/// </summary>
		public static Quaternion identity;
	}

	public struct Color {
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white { get { return new Color(1, 1, 1); } }
	}

	public struct Color32 {
		public byte r, g, b, a;

		public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
	}

	public struct Rect {
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public bool Contains(Vector2 p) { return p.x >= x && p.x < x + width && p.y >= y && p.y < y + height; }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "[{0:0},{1:0},{2:0},{3:0}]", x, y, width, height); }
	}

	public static class Screen {
		/// <summary>
		/// Fixed at 960 by 640 here; Unity reports the real screen size.
		/// </summary>
		public static readonly int width = 960, height = 640;
		public static int sleepTimeout;
	}

	// A frame is a fixed step of game time, scaled by timeScale.
	public static class Time {
		public const float fixedDeltaTime = 0.02f;
		public static float timeScale = 1;
		public static int frameCount;
		/// <summary>
		/// Unity's deltaTime is the measured length of the last frame; here every frame lasts
		/// exactly 0.02 seconds times timeScale.
		/// </summary>
		public static float deltaTime { get { return fixedDeltaTime * timeScale; } }
	}

	public static class Random {
		static System.Random random = new System.Random();

		public static void InitState(int seed) { random = new System.Random(seed); }
		// max is left out
		public static int Range(int min, int max) { return random.Next(min, max); }
		// max may come
		public static float Range(float min, float max) { return min + (max - min) * random.Next(16777217) / 16777216f; }
	}

	public enum KeyCode { LeftArrow, RightArrow }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch {
		public Vector2 position;
		public TouchPhase phase;
	}

	// Set by the host for each frame.
	public static class Input {
		public static Touch[] touches = new Touch[0];
		public static Vector3 acceleration;
		public static bool anyKeyDown;
		public static HashSet<KeyCode> keys = new HashSet<KeyCode>();

		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
	}

	public enum TextAnchor { MiddleLeft }

	public class GUIStyleState {
		public Color textColor;
	}

	public class GUIStyle {
		public GUIStyleState normal = new GUIStyleState();
		public Font font;
		public TextAnchor alignment;

		public GUIStyle() { }
		public GUIStyle(GUIStyle other) { normal.textColor = other.normal.textColor; font = other.font; alignment = other.alignment; }
	}

	public class GUISkin : Object {
		public GUIStyle label = new GUIStyle(), button = new GUIStyle();
		public GUIStyle[] customStyles = new GUIStyle[0];
	}

	// Records what OnGUI draws; the host's tap (a GUI point) presses the button under it and focuses the text field
	// under it, and the host's typed text goes into the focused field.
	public static class GUI {
		public static List<string> drawn = new List<string>();
		public static Vector2? tap;
		public static string typed;
		static Rect focus;

		static bool Draw(string kind, Rect position, object content) {
			drawn.Add(kind + " " + position + " " + (content is Object o ? o.name : content));
			return tap is Vector2 p && position.Contains(p);
		}

		public static void Label(Rect position, string text, GUIStyle style) { Draw("Label", position, text); }
		public static void Label(Rect position, Texture image, GUIStyle style) { Draw("Label", position, image); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Draw("Button", position, text); }
		public static bool Button(Rect position, Texture image, GUIStyle style) { return Draw("Button", position, image); }
		public static void Box(Rect position, string text) { Draw("Box", position, text); }

		public static string TextField(Rect position, string text, GUIStyle style) {
			if (tap is Vector2 p && position.Contains(p)) focus = position;
			if (typed != null && focus.Equals(position)) text += typed;
			Draw("TextField", position, text);
			return text;
		}
	}

	// Kept in a file.
	public static class PlayerPrefs {
		public static string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".playerprefs.json");

		static Dictionary<string, object> Read() {
			return File.Exists(file) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(file)) : new Dictionary<string, object>();
		}
		static void Write(Dictionary<string, object> prefs) { File.WriteAllText(file, JsonConvert.SerializeObject(prefs)); }
		static object Get(string key) {
			Read().TryGetValue(key, out var value);
			return value;
		}
		/// <summary>
		/// Every set reads and rewrites the whole file at once; Unity holds prefs in memory and
		/// writes them on Save or on quitting.
		/// </summary>
		static void Set(string key, object value) {
			var prefs = Read();
			prefs[key] = value;
			Write(prefs);
		}

		public static int GetInt(string key) { return Get(key) is long value ? (int)value : 0; }
		public static string GetString(string key) { return Get(key) as string ?? ""; }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static bool HasKey(string key) { return Get(key) != null; }
		public static void DeleteKey(string key) {
			var prefs = Read();
			prefs.Remove(key);
			Write(prefs);
		}
		public static void DeleteAll() { Write(new Dictionary<string, object>()); }
	}

	// The request is made at once, over HttpClient (which honours http_proxy).
	public class WWW : IDisposable {
		public string text, error;

		public WWW(string url) {
			try {
				using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) }) {
					text = client.GetStringAsync(url).Result;
				}
			}
			catch (Exception e) {
				error = e.GetBaseException().Message;
			}
		}

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
		public void Dispose() { }
	}

	public static class Mathf {
		public static float Clamp(float value, float min, float max) { return Math.Min(Math.Max(value, min), max); }
	}

	public static class Debug {
		public static void Log(object message) { Console.Error.WriteLine(message); }
	}
}
