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

		public void Invoke(string methodName, float time) => EngineHost.invokes.Add(new EngineHost.Pending { owner = this, method = methodName, due = Time.time + time });
		public void CancelInvoke() => EngineHost.invokes.RemoveAll(p => p.owner == (object)this);
		public void CancelInvoke(string methodName) => EngineHost.invokes.RemoveAll(p => p.owner == (object)this && p.method == methodName);
		public bool IsInvoking() => EngineHost.invokes.Any(p => p.owner == (object)this);
		public bool IsInvoking(string methodName) => EngineHost.invokes.Any(p => p.owner == (object)this && p.method == methodName);

		public Coroutine StartCoroutine(IEnumerator routine) => StartCoroutine(routine, null);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Messages.Find(GetType(), methodName, value != null);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null), methodName);
		}
		Coroutine StartCoroutine(IEnumerator routine, string methodName)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = this, methodName = methodName };
			c.stack.Push(routine);
			EngineHost.coroutines.Add(c);
			c.Run();
			return c;
		}
		public void StopCoroutine(string methodName) => StopWhere(c => c.methodName == methodName);
		public void StopCoroutine(IEnumerator routine) => StopWhere(c => c.stack.Contains(routine));
		public void StopCoroutine(Coroutine routine) => StopWhere(c => c == routine);
		public void StopAllCoroutines() => StopWhere(c => true);
		void StopWhere(Func<Coroutine, bool> match)
		{
			foreach (Coroutine c in EngineHost.coroutines.Where(c => c.owner == this && match(c)).ToList()) c.done = true;
			EngineHost.coroutines.RemoveAll(c => c.done);
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// A running coroutine: a stack of iterators (a yielded IEnumerator runs nested) and what it waits for.
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitFor;
		internal float resumeAt;
		internal int yieldFrame;
		internal bool done;

		internal bool Ready()
		{
			if (done || Time.frameCount <= yieldFrame) return false;
			if (waitFor is WaitForSeconds) return Time.time >= resumeAt - 0.0001f;
			if (waitFor is Coroutine other) return other.done;
			if (waitFor is WWW www) return www.isDone;
			return true;
		}

		internal void Run()
		{
			while (!done)
			{
				if (owner == null) { done = true; return; }
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { done = true; EngineHost.Report(e); return; }
				if (!more)
				{
					stack.Pop();
					if (stack.Count == 0) done = true;
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator nested) { stack.Push(nested); continue; }
				waitFor = current;
				yieldFrame = Time.frameCount;
				if (current is WaitForSeconds w) resumeAt = Time.time + w.seconds;
				return;
			}
		}
	}

	/// Calls methods by name, as the engine's messages do (any access level, base classes included).
	static class Messages
	{
		static readonly Dictionary<(Type, string, bool), MethodInfo> cache = new Dictionary<(Type, string, bool), MethodInfo>();

		internal static MethodInfo Find(Type type, string name, bool withArg)
		{
			var key = (type, name, withArg);
			if (cache.TryGetValue(key, out MethodInfo found)) return found;
			MethodInfo zero = null, one = null;
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int n = m.GetParameters().Length;
					if (n == 0 && zero == null) zero = m;
					if (n == 1 && one == null) one = m;
				}
			}
			found = withArg ? (one ?? zero) : (zero ?? one);
			cache[key] = found;
			return found;
		}

		/// Calls the method on a behaviour; true when it has one. A method returning IEnumerator starts as a coroutine.
		internal static bool Call(MonoBehaviour b, string name, object arg, bool withArg)
		{
			MethodInfo m = Find(b.GetType(), name, withArg);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				object value = arg;
				if (value != null && !pt.IsInstanceOfType(value))
				{
					try { value = Convert.ChangeType(value, pt); }
					catch (Exception) { Debug.LogError("Failed to call function " + name + " of class " + b.GetType().Name + ": wrong argument type"); return true; }
				}
				if (value == null && pt.IsValueType) value = Activator.CreateInstance(pt);
				args = new[] { value };
			}
			try
			{
				object result = m.Invoke(b, args);
				if (result is IEnumerator routine) b.StartCoroutine(routine);
			}
			catch (TargetInvocationException e) { EngineHost.Report(e.InnerException ?? e); }
			return true;
		}

		internal static bool Send(GameObject g, string name, object arg)
		{
			if (!g.activeInHierarchy) return false;
			bool received = false;
			foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
				if (!b.destroyed) received |= Call(b, name, arg, arg != null);
			return received;
		}
	}

	/// Awake, OnEnable and OnDisable as objects and behaviours come and go.
	static class Lifecycle
	{
		internal static void Refresh(GameObject g, Component only = null)
		{
			if (EngineHost.buildDepth > 0 || g.destroyed) return;
			bool active = g.activeInHierarchy && !g.asset;
			foreach (Component c in (only != null ? new List<Component> { only } : g.components.ToList()))
			{
				if (!(c is Behaviour b) || b.destroyed) continue;
				MonoBehaviour mb = b as MonoBehaviour;
				if (active && !b.awoken)
				{
					b.awoken = true;
					if (mb != null) Messages.Call(mb, "Awake", null, false);
				}
				bool shouldLive = active && b.enabledFlag && !b.destroyed;
				if (shouldLive && !b.live)
				{
					b.live = true;
					if (mb != null) Messages.Call(mb, "OnEnable", null, false);
				}
				else if (!shouldLive && b.live)
				{
					b.live = false;
					if (mb != null) Messages.Call(mb, "OnDisable", null, false);
				}
				if (!active && mb != null) mb.StopAllCoroutines();
			}
			if (only == null)
				foreach (Transform child in g.transform.children.ToList()) Refresh(child.gameObject);
		}
	}

	/// Instantiate: copies an object tree with fresh components whose serialized fields come from the original.
	static class Cloner
	{
		internal static Object Clone(Object original)
		{
			if (original is Component comp)
			{
				GameObject copyObject = (GameObject)Clone(comp.gameObject);
				return copyObject.components[comp.gameObject.components.IndexOf(comp)];
			}
			if (!(original is GameObject source))
			{
				Object o = (Object)Activator.CreateInstance(original.GetType());
				CopyFields(original, o, original.GetType(), x => x);
				o.name = original.name + "(Clone)";
				return o;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = CopyTree(source, null, map);
			root.name = source.name + "(Clone)";
			Func<object, object> remap = v => v is Object o && map.TryGetValue(o, out Object m) ? m : v;
			foreach (var pair in map.ToList())
				if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, from.GetType(), remap);
			Lifecycle.Refresh(root);
			return root;
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			int depth = EngineHost.prefabDepth;
			EngineHost.prefabDepth = 0;
			GameObject copy = new GameObject(source.name);
			EngineHost.prefabDepth = depth;
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.activeSelfFlag = source.activeSelfFlag;
			Transform st = source.transform, ct = copy.transform;
			ct.SetParent(parent, false);
			ct.localPosition = st.localPosition;
			ct.localScale = st.localScale;
			ct.localEulerAngles = st.localEulerAngles;
			map[source] = copy;
			map[st] = ct;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType());
				n.gameObject = copy;
				copy.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in st.children) CopyTree(child.gameObject, ct, map);
			return copy;
		}

		/// Stand-in (engine and toolkit) classes copy all their fields but [NonSerialized] ones; game scripts copy
		/// public and [SerializeField] fields of serializable types (not Hashtable, ArrayList, delegates...).
		static void CopyFields(object from, object to, Type type, Func<object, object> remap)
		{
			foreach (FieldInfo f in CopiedFields(type)) f.SetValue(to, CopyValue(f.GetValue(from), remap));
		}

		static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();
		static List<FieldInfo> CopiedFields(Type type)
		{
			if (fieldCache.TryGetValue(type, out List<FieldInfo> fields)) return fields;
			fields = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (t == typeof(Behaviour) && f.Name != "enabledFlag") continue;
					if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					if (Serializable(f.FieldType, engine)) fields.Add(f);
				}
			}
			fieldCache[type] = fields;
			return fields;
		}

		static bool Serializable(Type type, bool engine)
		{
			if (type.IsPrimitive || type.IsEnum || type.IsValueType || type == typeof(string)) return true;
			if (typeof(Object).IsAssignableFrom(type)) return true;
			if (type.IsArray) return engine || Serializable(type.GetElementType(), false);
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return engine || Serializable(type.GetGenericArguments()[0], false);
			if (typeof(ICollection).IsAssignableFrom(type)) return false;
			if (engine) return true;
			if (typeof(Delegate).IsAssignableFrom(type) || type.IsInterface || type.IsAbstract) return false;
			return type.IsDefined(typeof(SerializableAttribute), false);
		}

		static object CopyValue(object value, Func<object, object> remap)
		{
			if (value is Array array)
			{
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(remap(array.GetValue(i)), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(remap(item));
				return copy;
			}
			return remap(value);
		}
	}
}
