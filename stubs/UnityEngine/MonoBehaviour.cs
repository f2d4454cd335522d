// Stand-in for the game engine (UnityEngine): MonoBehaviour, coroutines, Invoke, messages and Instantiate's copying.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public static void print(object message) => Debug.Log(message);

		public void Invoke(string methodName, float time) => EngineHost.invokes.Add(new EngineHost.Pending { owner = this, method = methodName, due = Time.clock + time });

		public void StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = this, routine = routine };
			EngineHost.coroutines.Add(c);
			c.Run();
		}
		public void StopAllCoroutines()
		{
			foreach (Coroutine c in EngineHost.coroutines.Where(c => c.owner == this)) c.done = true;
			EngineHost.coroutines.RemoveAll(c => c.done);
		}
	}

	public sealed class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// A running coroutine and what it waits for: the next frame, or WaitForSeconds.
	sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal double resumeAt;
		internal int yieldFrame;
		internal bool done;

		internal bool Ready() => !done && Time.frameCount > yieldFrame && Time.clock >= resumeAt - 0.0001;

		internal void Run()
		{
			bool more;
			try { more = routine.MoveNext(); }
			catch (Exception e) { done = true; EngineHost.Report(e); return; }
			if (!more) { done = true; return; }
			yieldFrame = Time.frameCount;
			resumeAt = routine.Current is WaitForSeconds w ? Time.clock + w.seconds : 0;
		}
	}

	/// Calls methods by name, as the engine's messages do (any access level, base classes included).
	static class Messages
	{
		static readonly Dictionary<(Type, string, bool), MethodInfo> cache = new Dictionary<(Type, string, bool), MethodInfo>();

		/// The method with one parameter when there is an argument (else one without), or the one without.
		static MethodInfo Find(Type type, string name, bool withArg)
		{
			var key = (type, name, withArg);
			if (cache.TryGetValue(key, out MethodInfo found)) return found;
			MethodInfo zero = null, one = null;
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name) continue;
					int n = m.GetParameters().Length;
					if (n == 0 && zero == null) zero = m;
					if (n == 1 && one == null) one = m;
				}
			}
			found = withArg ? (one ?? zero) : zero;
			cache[key] = found;
			return found;
		}

		/// Calls the method on a behaviour, with arg when it is not null and the method takes one; true when it has the method.
		internal static bool Call(MonoBehaviour b, string name, object arg)
		{
			MethodInfo m = Find(b.GetType(), name, arg != null);
			if (m == null) return false;
			try { m.Invoke(b, m.GetParameters().Length == 1 ? new[] { arg } : null); }
			catch (TargetInvocationException e) { EngineHost.Report(e.InnerException); }
			return true;
		}

		internal static bool Send(GameObject g, string name, object arg)
		{
			if (!g.activeInHierarchy) return false;
			bool received = false;
			foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
				received |= Call(b, name, arg);
			return received;
		}
	}

	/// Awake and OnEnable as objects and behaviours come and go; going inactive stops coroutines.
	static class Lifecycle
	{
		internal static void Refresh(GameObject g, Component only = null)
		{
			if (EngineHost.building) return;
			bool active = g.activeInHierarchy && !g.asset;
			foreach (Component c in (only != null ? new List<Component> { only } : g.components.ToList()))
			{
				if (!(c is Behaviour b)) continue;
				MonoBehaviour mb = b as MonoBehaviour;
				if (active && !b.awoken)
				{
					b.awoken = true;
					if (mb != null) Messages.Call(mb, "Awake", null);
				}
				bool wasLive = b.live;
				b.live = active && b.enabledFlag;
				if (b.live && !wasLive && mb != null) Messages.Call(mb, "OnEnable", null);
				if (!active && mb != null) mb.StopAllCoroutines();
			}
			if (only == null)
				foreach (Transform child in g.transform.children.ToList()) Refresh(child.gameObject);
		}
	}

	/// Instantiate: copies an object tree with fresh components whose public fields (and enabled) come
	/// from the original; references into the original point into the copy.
	static class Cloner
	{
		internal static GameObject Clone(GameObject source)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = CopyTree(source, null, map);
			root.name = source.name + "(Clone)";
			Func<object, object> remap = v => v is Object o && map.TryGetValue(o, out Object m) ? m : v;
			foreach (var pair in map)
				if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, remap);
			Lifecycle.Refresh(root);
			return root;
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.tag = source.tag;
			copy.activeSelf = source.activeSelf;
			Transform st = source.transform, ct = copy.transform;
			ct.SetParent(parent, false);
			ct.localPosition = st.localPosition;
			ct.localScale = st.localScale;
			ct.localEulerAngles = st.localEulerAngles;
			map[source] = copy;
			map[st] = ct;
			foreach (Component c in source.components.Where(c => !(c is Transform)))
			{
				Component n = (Component)Activator.CreateInstance(c.GetType());
				n.gameObject = copy;
				copy.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in st.children) CopyTree(child.gameObject, ct, map);
			return copy;
		}

		/// Copies the public fields the engine serializes: values, strings, objects and arrays of them.
		static void CopyFields(Component from, Component to, Func<object, object> remap)
		{
			if (from is Behaviour b) ((Behaviour)to).enabledFlag = b.enabledFlag;
			foreach (FieldInfo f in from.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (f.IsInitOnly || !Serializable(f.FieldType)) continue;
				object value = f.GetValue(from);
				if (value is Array array)
				{
					Array copy = (Array)array.Clone();
					for (int i = 0; i < copy.Length; i++) copy.SetValue(remap(copy.GetValue(i)), i);
					value = copy;
				}
				f.SetValue(to, remap(value));
			}
		}

		static bool Serializable(Type type) =>
			type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type) || (type.IsArray && Serializable(type.GetElementType()));
	}
}
