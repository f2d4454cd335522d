// Stand-in for the game engine (UnityEngine): PlayerPrefs, Resources, Input, Screen and Physics.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	/// Preferences kept in a line file under Application.persistentDataPath: "type<TAB>key<TAB>value", escaped.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

		internal static void Forget() => values = null;

		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, object>();
				if (!File.Exists(FilePath)) return values;
				foreach (string line in File.ReadAllLines(FilePath))
				{
					string[] f = line.Split('\t');
					string key = Unescape(f[1]), v = Unescape(f[2]);
					if (f[0] == "i") values[key] = int.Parse(v, CultureInfo.InvariantCulture);
					else if (f[0] == "f") values[key] = float.Parse(v, CultureInfo.InvariantCulture);
					else values[key] = v;
				}
				return values;
			}
		}

		static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		static string Unescape(string s)
		{
			var sb = new System.Text.StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}

		static void Set(string key, object value)
		{
			Values[key] = value;
			var lines = Values.Select(p => (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t" + Escape(p.Key) + "\t" +
				Escape(Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
			File.WriteAllLines(FilePath, lines);
		}
		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetFloat(string key, float value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value);
		public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	/// Reads AppContext.BaseDirectory/Resources (the build copies src/Resources there).
	public static class Resources
	{
		public static readonly string rootPath = Path.Combine(AppContext.BaseDirectory, "Resources");

		/// A .json file gives a TextAsset; a sound (.mp3, or any name in a sound folder) a placeholder
		/// AudioClip; anything else, missing art included, a blank placeholder Texture.
		public static Object Load(string path)
		{
			string name = Path.GetFileName(path);
			string dir = Path.Combine(rootPath, Path.GetDirectoryName(path));
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, name + ".*").FirstOrDefault() : null;
			string extension = Path.GetExtension(file ?? "");
			if (extension == ".json") return new TextAsset { name = name, text = File.ReadAllText(file) };
			if (extension == ".mp3" || path.ToLowerInvariant().Contains("sound")) return new AudioClip { name = name };
			return new Texture { name = name };
		}
		public static T Load<T>(string path) where T : Object => Load(path) as T;

		public static void UnloadUnusedAssets() => GC.Collect();
	}

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	/// Mouse input the host sets; it applies to the next frame (button down/up edges are worked out per frame).
	/// A desktop player has no touches.
	public static class Input
	{
		static Vector3 nextMouse, mouse;
		static readonly bool[] nextButtons = new bool[3], buttons = new bool[3], previous = new bool[3];

		/// Host: the mouse position in screen pixels for the next frame.
		public static void SetMousePosition(Vector3 position) => nextMouse = position;
		/// Host: a mouse button is held (true) or released (false) from the next frame on.
		public static void SetMouseButton(int button, bool down) => nextButtons[button] = down;

		internal static void BeginFrame()
		{
			mouse = nextMouse;
			for (int i = 0; i < 3; i++) buttons[i] = nextButtons[i];
		}
		internal static void EndFrame()
		{
			for (int i = 0; i < 3; i++) previous[i] = buttons[i];
		}
		internal static void Clear()
		{
			nextMouse = mouse = Vector3.zero;
			for (int i = 0; i < 3; i++) nextButtons[i] = buttons[i] = previous[i] = false;
		}

		public static Vector3 mousePosition => mouse;
		public static bool GetMouseButton(int button) => buttons[button];
		public static bool GetMouseButtonDown(int button) => buttons[button] && !previous[button];
		public static bool GetMouseButtonUp(int button) => !buttons[button] && previous[button];
		public static int touchCount => 0;
		public static Touch GetTouch(int index) => throw new ArgumentOutOfRangeException(nameof(index), "a desktop player has no touches");
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1024;
		public static int height { get; private set; } = 768;
		/// Host: the window size the game sees (the stand-in has no window, so fullscreen changes nothing).
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width; Screen.height = height;
		}
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance) => Raycast(ray, out hit, distance, -1);

		/// Hits the nearest active, enabled BoxCollider whose box contains the ray's x/y (a flat hit test);
		/// a box of no width or height is not hit.
		/// Every object is on the default layer 0, so a mask without it hits nothing.
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
		{
			hit = new RaycastHit();
			float nearest = distance;
			if ((layerMask & 1) == 0) return false;
			foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
			{
				if (!box.enabled) continue;
				Vector3 s = box.transform.lossyScale;
				Vector3 c = box.transform.TransformPoint(box.center);
				float hw = Math.Abs(box.size.x * s.x) / 2, hh = Math.Abs(box.size.y * s.y) / 2;
				if (hw == 0 || hh == 0 || Math.Abs(ray.origin.x - c.x) > hw || Math.Abs(ray.origin.y - c.y) > hh) continue;
				float d = Math.Abs(c.z - ray.origin.z);
				if (d > nearest || (hit.collider != null && d >= nearest)) continue;
				nearest = d;
				hit.collider = box;
			}
			return hit.collider != null;
		}
	}
}
