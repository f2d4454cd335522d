// Stand-in for the game engine (UnityEngine): the frame loop the host drives, Time and Application.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	/// What the host (example app, tests) calls to run the game: frames, scenes, quit and pause.
	public static class EngineHost
	{
		/// Game time of one frame.
		public static float frameTime = 1f / 30f;
		/// When true, exceptions thrown by game scripts propagate to the host; otherwise they are logged, as the engine does.
		public static bool throwExceptions;

		internal class Pending { public MonoBehaviour owner; public string method; public double due; }
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Pending> invokes = new List<Pending>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Object> destroys = new List<Object>();
		internal static int prefabDepth;
		internal static bool building;
		static bool inFrame;
		static object pendingLevel;

		/// Makes a prefab: an object tree outside the scene (no Awake, Update or Find) that Instantiate copies.
		/// Objects created inside build (children included) belong to the prefab.
		public static GameObject Prefab(string name, Action<GameObject> build)
		{
			prefabDepth++;
			try
			{
				GameObject g = new GameObject(name);
				build(g);
				return g;
			}
			finally { prefabDepth--; }
		}

		/// Runs build with Awake and OnEnable held back until it returns, as a scene load does: the
		/// builder can add components and then set their fields before they wake.
		public static void Build(Action build)
		{
			building = true;
			try { build(); }
			finally { building = false; }
			foreach (GameObject g in LiveObjects().Where(g => g.transform.parent == null)) Lifecycle.Refresh(g);
		}

		/// Runs one frame: Start, Update, Invoke, coroutines, then destroys and a level load.
		public static void Step()
		{
			Time.deltaTime = frameTime;
			Time.clock += frameTime;
			Time.frameCount++;
			Input.BeginFrame();
			inFrame = true;
			try
			{
				List<MonoBehaviour> behaviours = LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
				foreach (MonoBehaviour b in behaviours)
					if (b.live && !b.started) { b.started = true; Messages.Call(b, "Start", null); }
				foreach (MonoBehaviour b in behaviours)
					if (b.live && b.started) Messages.Call(b, "Update", null);
				foreach (Pending p in invokes.Where(p => p.due <= Time.clock + 0.0001).OrderBy(p => p.due).ToList())
				{
					invokes.Remove(p);
					Messages.Call(p.owner, p.method, null);
				}
				foreach (Coroutine c in coroutines.ToList())
					if (c.Ready()) c.Run();
				coroutines.RemoveAll(c => c.done);
			}
			finally { inFrame = false; }
			foreach (Object obj in destroys.ToList()) DestroyNow(obj);
			destroys.Clear();
			if (pendingLevel != null) { object level = pendingLevel; pendingLevel = null; Application.Load(level); }
			Input.EndFrame();
		}

		/// Runs frames until the given game time has passed.
		public static void Advance(float seconds)
		{
			double end = Time.clock + seconds - frameTime * 0.5;
			do Step(); while (Time.clock < end);
		}

		/// The player quits: every object gets OnApplicationQuit.
		public static void Quit() => SendToAll("OnApplicationQuit", null);
		/// The player pauses or resumes: every object gets OnApplicationPause(paused).
		public static void Pause(bool paused) => SendToAll("OnApplicationPause", paused);

		/// Destroys every object and forgets scenes' live state, time, invokes, coroutines and the platform (for tests).
		public static void Reset()
		{
			foreach (GameObject g in objects.ToList()) DestroyNow(g);
			invokes.Clear(); coroutines.Clear(); destroys.Clear();
			pendingLevel = null;
			Time.clock = Time.deltaTime = 0; Time.frameCount = 0; Time.levelLoadTime = 0;
			Application.loadedLevel = 0; Application.loadedLevelName = ""; Application.platform = Application.host;
			PlayerPrefs.Forget();
			Input.Clear();
		}

		internal static void SendToAll(string message, object arg)
		{
			foreach (GameObject g in LiveObjects()) Messages.Send(g, message, arg);
		}

		internal static List<GameObject> LiveObjects() => objects.ToList();

		internal static void Report(Exception e)
		{
			if (throwExceptions) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e).Throw();
			Console.Error.WriteLine("Exception: " + e);
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			if (obj is GameObject g)
			{
				foreach (Transform child in g.transform.children.ToList()) DestroyNow(child.gameObject);
				foreach (Component c in g.components) DestroyComponent(c);
				g.transform.parent?.children.Remove(g.transform);
				g.destroyed = true;
				objects.Remove(g);
			}
			else
			{
				Component c = (Component)obj;
				DestroyComponent(c);
				c.gameObject.components.Remove(c);
			}
		}

		static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				mb.live = false;
				mb.StopAllCoroutines();
				invokes.RemoveAll(p => p.owner == mb);
			}
			c.destroyed = true;
		}

		internal static void RequestLoad(object level)
		{
			if (inFrame) pendingLevel = level; else Application.Load(level);
		}
	}

	public static class Time
	{
		/// The game clock, kept in double precision so that frames add up exactly over long play.
		internal static double clock;
		public static float time => (float)clock;
		public static float deltaTime { get; internal set; }
		internal static int frameCount;
		internal static float levelLoadTime;
		/// Game time: the stand-in has no wall clock.
		public static float realtimeSinceStartup => time;
		public static float timeSinceLevelLoad => time - levelLoadTime;
	}

	public static class Application
	{
		static readonly List<(int index, string name, Action build)> scenes = new List<(int, string, Action)>();
		static string dataPath = Path.Combine(Path.GetTempPath(), "gamebook-data");

		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; } = "";
		internal static readonly RuntimePlatform host =
			OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
		public static RuntimePlatform platform { get; set; } = host;
		/// Where PlayerPrefs and saved games live; the host sets it.
		public static string persistentDataPath
		{
			get { Directory.CreateDirectory(dataPath); return dataPath; }
			set { dataPath = value; }
		}

		/// Host: registers a scene; build makes its objects when the level loads.
		public static void RegisterScene(int index, string name, Action build)
		{
			scenes.RemoveAll(s => s.index == index || s.name == name);
			scenes.Add((index, name, build));
		}

		public static void LoadLevel(int index) => EngineHost.RequestLoad(index);
		public static void LoadLevel(string name) => EngineHost.RequestLoad(name);

		internal static void Load(object level)
		{
			var scene = scenes.First(s => level is int i ? s.index == i : s.name == (string)level);
			foreach (GameObject g in EngineHost.LiveObjects())
				if (g.transform.parent == null && !g.keepOnLoad) EngineHost.DestroyNow(g);
			loadedLevel = scene.index;
			loadedLevelName = scene.name;
			Time.levelLoadTime = Time.time;
			EngineHost.Build(scene.build);
			EngineHost.SendToAll("OnLevelWasLoaded", scene.index);
		}

		public static void OpenURL(string url) => Console.WriteLine("open url: " + url);
	}
}
