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
					if (f.Length != 3) continue;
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

		public static void Save()
		{
			var lines = Values.Select(p => (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t" + Escape(p.Key) + "\t" +
				Escape(Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
			File.WriteAllLines(FilePath, lines);
		}

		static void Set(string key, object value) { Values[key] = value; Save(); }
		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetFloat(string key, float value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value ?? "");
		public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static void DeleteKey(string key) { Values.Remove(key); Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; } = "";
		public byte[] bytes { get; internal set; } = new byte[0];
	}

	/// Reads AppContext.BaseDirectory/Resources (the build copies src/Resources there).
	public static class Resources
	{
		public static string rootPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		static readonly string[] textExtensions = { ".json", ".txt", ".xml", ".bytes", ".csv" };
		static readonly string[] audioExtensions = { ".mp3", ".ogg", ".wav", ".aif", ".aiff" };
		static readonly string[] audioFolders = { "sound", "audio", "music", "voice", "sfx" };

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

		/// Text files give a TextAsset; images, sounds and missing art give blank placeholders
		/// (an AudioClip for sounds or a path in a sound folder, else a Texture2D).
		public static Object Load(string path, Type type)
		{
			string name = Path.GetFileName(path);
			string dir = Path.Combine(rootPath, Path.GetDirectoryName(path) ?? "");
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, name + ".*").OrderBy(f => f).FirstOrDefault() : null;
			string ext = file == null ? "" : Path.GetExtension(file).ToLowerInvariant();
			if (file != null && textExtensions.Contains(ext) && type.IsAssignableFrom(typeof(TextAsset)))
				return new TextAsset { name = name, text = File.ReadAllText(file), bytes = File.ReadAllBytes(file) };
			if (file == null && !typeof(Texture).IsAssignableFrom(type) && !typeof(AudioClip).IsAssignableFrom(type) && type != typeof(Object)) return null;
			bool audio = typeof(AudioClip).IsAssignableFrom(type) || (type == typeof(Object) &&
				(audioExtensions.Contains(ext) || (file == null && audioFolders.Any(f => path.ToLowerInvariant().Contains(f)))));
			if (audio) return new AudioClip { name = name };
			if (type.IsAssignableFrom(typeof(Texture2D))) return new Texture2D(256, 256) { name = name };
			return null;
		}

		public static void UnloadUnusedAssets() => GC.Collect();
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
		public int tapCount;
	}

	/// Input the host sets; it applies to the next frame (button down/up edges are worked out per frame).
	public static class Input
	{
		static Vector3 nextMouse, mouse;
		static readonly bool[] nextButtons = new bool[3], buttons = new bool[3], previous = new bool[3];
		static readonly List<Touch> nextTouches = new List<Touch>();
		static Touch[] frameTouches = new Touch[0];

		/// Host: the mouse position in screen pixels for the next frame.
		public static void SetMousePosition(Vector3 position) => nextMouse = position;
		/// Host: a mouse button is held (true) or released (false) from the next frame on.
		public static void SetMouseButton(int button, bool down) => nextButtons[button] = down;
		/// Host: a touch seen during the next frame only.
		public static void AddTouch(Vector2 position, TouchPhase phase, int fingerId = 0) =>
			nextTouches.Add(new Touch { position = position, phase = phase, fingerId = fingerId, tapCount = 1 });

		internal static void BeginFrame()
		{
			mouse = nextMouse;
			for (int i = 0; i < 3; i++) buttons[i] = nextButtons[i];
			frameTouches = nextTouches.ToArray();
			nextTouches.Clear();
		}
		internal static void EndFrame()
		{
			for (int i = 0; i < 3; i++) previous[i] = buttons[i];
		}
		internal static void Clear()
		{
			nextMouse = mouse = Vector3.zero;
			for (int i = 0; i < 3; i++) nextButtons[i] = buttons[i] = previous[i] = false;
			nextTouches.Clear();
			frameTouches = new Touch[0];
		}

		public static Vector3 mousePosition => mouse;
		public static bool GetMouseButton(int button) => buttons[button];
		public static bool GetMouseButtonDown(int button) => buttons[button] && !previous[button];
		public static bool GetMouseButtonUp(int button) => !buttons[button] && previous[button];
		public static int touchCount => frameTouches.Length;
		public static Touch GetTouch(int index) => frameTouches[index];
		public static Touch[] touches => frameTouches;
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1024;
		public static int height { get; private set; } = 768;
		public static bool fullScreen { get; set; }
		/// Host: the window size the game sees.
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width; Screen.height = height; fullScreen = fullscreen;
		}
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hit) => Raycast(ray, out hit, float.PositiveInfinity, -1);
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance) => Raycast(ray, out hit, distance, -1);

		/// Hits the nearest active, enabled BoxCollider whose box contains the ray's x/y (a flat hit test).
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
		{
			hit = new RaycastHit();
			bool found = false;
			foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
			{
				if (!box.enabled || (layerMask & (1 << box.gameObject.layer)) == 0) continue;
				Vector3 s = box.transform.lossyScale;
				Vector3 c = box.transform.TransformPoint(box.center);
				float hw = Math.Abs(box.size.x * s.x) / 2, hh = Math.Abs(box.size.y * s.y) / 2;
				if (Math.Abs(ray.origin.x - c.x) > hw || Math.Abs(ray.origin.y - c.y) > hh) continue;
				float d = Math.Abs(c.z - ray.origin.z);
				if (d > distance || (found && d >= hit.distance)) continue;
				found = true;
				hit = new RaycastHit { collider = box, point = new Vector3(ray.origin.x, ray.origin.y, c.z), distance = d };
			}
			return found;
		}
	}
}
