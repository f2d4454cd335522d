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
		/// Exceptions thrown by game scripts so far (logged ones included).
		public static readonly List<Exception> exceptions = new List<Exception>();

		internal class Pending { public MonoBehaviour owner; public string method; public float due; }
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Pending> invokes = new List<Pending>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<(Object obj, float due)> destroys = new List<(Object, float)>();
		internal static int prefabDepth, buildDepth;
		static bool inFrame;
		static object pendingLevel;

		/// Makes a prefab: an object tree outside the scene (no Awake, Update or Find) that Instantiate copies.
		/// Objects created inside build (children included) belong to the prefab.
		public static GameObject Prefab(string name, Action<GameObject> build = null)
		{
			prefabDepth++;
			try
			{
				GameObject g = new GameObject(name);
				build?.Invoke(g);
				return g;
			}
			finally { prefabDepth--; }
		}

		/// Runs build with Awake and OnEnable held back until it returns, as a scene load does: the
		/// builder can add components and then set their fields before they wake.
		public static void Build(Action build)
		{
			buildDepth++;
			try { build(); }
			finally { buildDepth--; }
			if (buildDepth == 0)
				foreach (GameObject g in LiveObjects().Where(g => g.transform.parent == null)) Lifecycle.Refresh(g);
		}

		/// Runs one frame: Start, Update, Invoke, coroutines, LateUpdate, then destroys and a level load.
		public static void Step()
		{
			Time.deltaTime = frameTime;
			Time.time += frameTime;
			Time.frameCount++;
			Input.BeginFrame();
			inFrame = true;
			try
			{
				List<Behaviour> behaviours = LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Behaviour>().ToList();
				foreach (MonoBehaviour b in behaviours.OfType<MonoBehaviour>())
					if (b.live && !b.started) { b.started = true; Messages.Call(b, "Start", null, false); }
				Each(behaviours, "Update");
				foreach (Pending p in invokes.Where(p => p.due <= Time.time + 0.0001f).OrderBy(p => p.due).ToList())
				{
					invokes.Remove(p);
					if (p.owner == null) continue;
					if (!Messages.Call(p.owner, p.method, null, false)) Debug.LogError("Trying to Invoke method: " + p.owner.GetType().Name + "." + p.method + " couldn't be called.");
				}
				foreach (Coroutine c in coroutines.ToList())
					if (c.Ready()) c.Run();
				coroutines.RemoveAll(c => c.done);
				Each(behaviours, "LateUpdate");
			}
			finally { inFrame = false; }
			foreach (var d in destroys.Where(d => d.due <= Time.time + 0.0001f).ToList())
			{
				destroys.Remove(d);
				DestroyNow(d.obj);
			}
			if (pendingLevel != null) { object level = pendingLevel; pendingLevel = null; Application.Load(level); }
			Input.EndFrame();
		}

		static void Each(List<Behaviour> behaviours, string message)
		{
			foreach (MonoBehaviour b in behaviours.OfType<MonoBehaviour>())
				if (b.live && b.started && !b.destroyed && b.enabledFlag && b.gameObject.activeInHierarchy) Messages.Call(b, message, null, false);
		}

		/// Runs frames until the given game time has passed.
		public static void Advance(float seconds)
		{
			float end = Time.time + seconds - frameTime * 0.5f;
			do Step(); while (Time.time < end);
		}

		/// The player quits: every object gets OnApplicationQuit.
		public static void Quit() => SendToAll("OnApplicationQuit", null);
		/// The player pauses or resumes: every object gets OnApplicationPause(paused).
		public static void Pause(bool paused) => SendToAll("OnApplicationPause", paused);

		/// Destroys every object and forgets scenes' live state, time, invokes and coroutines (for tests).
		public static void Reset()
		{
			bool rethrow = throwExceptions;
			throwExceptions = false;
			try { foreach (GameObject g in objects.ToList()) DestroyNow(g); }
			finally { throwExceptions = rethrow; }
			objects.Clear(); invokes.Clear(); coroutines.Clear(); destroys.Clear();
			pendingLevel = null;
			exceptions.Clear();
			Time.time = Time.deltaTime = 0; Time.frameCount = 0; Time.levelLoadTime = 0;
			Application.loadedLevel = 0; Application.loadedLevelName = "";
			PlayerPrefs.Forget();
			Input.Clear();
		}

		internal static void SendToAll(string message, object arg)
		{
			foreach (GameObject g in LiveObjects()) Messages.Send(g, message, arg);
		}

		internal static IEnumerable<GameObject> LiveObjects() => objects.Where(g => !g.destroyed).ToList();
		internal static void Register(GameObject g) => objects.Add(g);
		internal static void MakeAsset(GameObject g)
		{
			g.asset = true;
			objects.Remove(g);
			foreach (Transform child in g.transform.children) MakeAsset(child.gameObject);
		}

		internal static void Report(Exception e)
		{
			bool seen = exceptions.Contains(e);
			if (!seen) exceptions.Add(e);
			if (throwExceptions) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e).Throw();
			if (!seen) Console.Error.WriteLine("Exception: " + e);
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			if (obj == null) return;
			if (!inFrame && delay <= 0) DestroyNow(obj);
			else destroys.Add((obj, Time.time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			if (obj is GameObject g)
			{
				foreach (Transform child in g.transform.children.ToList()) DestroyNow(child.gameObject);
				foreach (Component c in g.components.ToList()) DestroyComponent(c);
				g.transform.parent?.children.Remove(g.transform);
				g.destroyed = true;
				objects.Remove(g);
			}
			else if (obj is Component c && !(c is Transform)) { DestroyComponent(c); c.gameObject.components.Remove(c); }
			else if (!(obj is Component)) obj.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c is Behaviour b && b is MonoBehaviour mb)
			{
				if (b.live) { b.live = false; Messages.Call(mb, "OnDisable", null, false); }
				if (b.awoken) Messages.Call(mb, "OnDestroy", null, false);
				mb.StopAllCoroutines();
				mb.CancelInvoke();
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
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static int frameCount { get; internal set; }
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
		public static RuntimePlatform platform { get; set; } =
			OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
		/// Where PlayerPrefs and saved games live; the host sets it.
		public static string persistentDataPath
		{
			get { Directory.CreateDirectory(dataPath); return dataPath; }
			set { dataPath = value; PlayerPrefs.Forget(); }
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
			var scene = scenes.FirstOrDefault(s => level is int i ? s.index == i : s.name == (string)level);
			if (scene.build == null) { Debug.LogError("Level '" + level + "' couldn't be loaded because it has not been added to the build settings."); return; }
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
