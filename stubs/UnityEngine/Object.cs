// Stand-in for the game engine (UnityEngine): Object, GameObject, Component, Behaviour and Transform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// Marks a non-public field that Instantiate copies from the prefab, as the engine serializes it.
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	public class Object
	{
		internal bool destroyed;
		string objectName = "";
		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);
		public override bool Equals(object o) => o is Object other ? this == other : (o == null && destroyed);
		public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		public override string ToString() => name + " (" + GetType().Name + ")";

		public static Object Instantiate(Object original) => Cloner.Clone(original);
		public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original);

		public static void Destroy(Object obj) => EngineHost.ScheduleDestroy(obj, 0);
		public static void Destroy(Object obj, float delay) => EngineHost.ScheduleDestroy(obj, delay);
		public static void DestroyImmediate(Object obj) => EngineHost.DestroyNow(obj);
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject g = obj is GameObject go ? go : (obj as Component)?.gameObject;
			if (g != null) g.transform.root.gameObject.keepOnLoad = true;
		}

		public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject g in EngineHost.LiveObjects())
			{
				if (!g.activeInHierarchy) continue;
				if (type.IsAssignableFrom(typeof(GameObject))) found.Add(g);
				foreach (Component c in g.components)
					if (type.IsInstanceOfType(c)) found.Add(c);
			}
			return found.ToArray();
		}
		public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true, asset, keepOnLoad;
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] componentTypes)
		{
			this.name = name;
			asset = EngineHost.prefabDepth > 0;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			if (!asset) EngineHost.Register(this);
			foreach (Type t in componentTypes) AddComponent(t);
		}

		public GameObject gameObject => this;
		public bool activeSelf => activeSelfFlag;
		public bool activeInHierarchy => activeSelfFlag && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public void SetActive(bool value)
		{
			if (activeSelfFlag == value) return;
			activeSelfFlag = value;
			Lifecycle.Refresh(this);
		}
		public void SetActiveRecursively(bool value)
		{
			activeSelfFlag = value;
			foreach (Transform child in transform.children.ToList()) child.gameObject.SetActiveRecursively(value);
			Lifecycle.Refresh(this);
		}
		public bool CompareTag(string t) => tag == t;

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			if (c is TextMesh && GetComponent<Renderer>() == null) AddComponent<Renderer>();
			Lifecycle.Refresh(this, c);
			return c;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(string typeName) => components.FirstOrDefault(c => c.GetType().Name == typeName && !c.destroyed);
		public Component[] GetComponents(Type type) => components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray();
		public T[] GetComponents<T>() => GetComponents(typeof(T)).Cast<T>().ToArray();
		public Component GetComponentInChildren(Type type) => GetComponentsInChildren(type, false).FirstOrDefault();
		public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T));
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			List<Component> found = new List<Component>();
			CollectInChildren(type, includeInactive, found);
			return found.ToArray();
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
		void CollectInChildren(Type type, bool includeInactive, List<Component> found)
		{
			if (!includeInactive && !activeInHierarchy) return;
			found.AddRange(GetComponents(type));
			foreach (Transform child in transform.children) child.gameObject.CollectInChildren(type, includeInactive, found);
		}

		public Renderer renderer => GetComponent<Renderer>();
		public AudioSource audio => GetComponent<AudioSource>();
		public Collider collider => GetComponent<Collider>();
		public Camera camera => GetComponent<Camera>();

		public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Messages.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
		}
		public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
		public void BroadcastMessage(string methodName, object value) => BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver);
		public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Broadcast(methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver! (" + name + ")");
		}
		bool Broadcast(string methodName, object value)
		{
			bool received = Messages.Send(this, methodName, value);
			foreach (Transform child in transform.children.ToList())
				received |= child.gameObject.Broadcast(methodName, value);
			return received;
		}

		public static GameObject Find(string name)
		{
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject g in EngineHost.LiveObjects())
			{
				if (g.name != parts[0] || !g.activeInHierarchy) continue;
				if (parts.Length == 1) return g;
				Transform t = g.transform.Find(string.Join("/", parts.Skip(1)));
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag) =>
			EngineHost.LiveObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
		public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
		public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public Renderer renderer => gameObject.renderer;
		public AudioSource audio => gameObject.audio;
		public Collider collider => gameObject.collider;
		public Camera camera => gameObject.camera;
		public bool CompareTag(string t) => gameObject.tag == t;

		public Component GetComponent(Type type) => gameObject.GetComponent(type);
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public Component GetComponent(string typeName) => gameObject.GetComponent(typeName);
		public T[] GetComponents<T>() => gameObject.GetComponents<T>();
		public Component GetComponentInChildren(Type type) => gameObject.GetComponentInChildren(type);
		public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => gameObject.GetComponentsInChildren(type, includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);

		public void SendMessage(string methodName) => gameObject.SendMessage(methodName);
		public void SendMessage(string methodName, object value) => gameObject.SendMessage(methodName, value);
		public void SendMessage(string methodName, SendMessageOptions options) => gameObject.SendMessage(methodName, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => gameObject.SendMessage(methodName, value, options);
		public void BroadcastMessage(string methodName) => gameObject.BroadcastMessage(methodName);
		public void BroadcastMessage(string methodName, object value) => gameObject.BroadcastMessage(methodName, value);
		public void BroadcastMessage(string methodName, SendMessageOptions options) => gameObject.BroadcastMessage(methodName, options);
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options) => gameObject.BroadcastMessage(methodName, value, options);
	}

	public class Behaviour : Component
	{
		internal bool enabledFlag = true;
		internal bool awoken, live, started;
		public bool enabled
		{
			get { return enabledFlag; }
			set { if (enabledFlag == value) return; enabledFlag = value; if (gameObject != null) Lifecycle.Refresh(gameObject, this); }
		}
		public bool isActiveAndEnabled => enabledFlag && gameObject.activeInHierarchy;
	}

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;
		public Vector3 localPosition, localScale = Vector3.one, localEulerAngles;

		public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }
		public void SetParent(Transform newParent) => SetParent(newParent, true);
		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (newParent == parentTransform) return;
			Vector3 world = position, worldScale = lossyScale;
			parentTransform?.children.Remove(this);
			parentTransform = newParent;
			newParent?.children.Add(this);
			if (worldPositionStays)
			{
				position = world;
				Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
				localScale = new Vector3(Div(worldScale.x, ps.x, localScale.x), Div(worldScale.y, ps.y, localScale.y), Div(worldScale.z, ps.z, localScale.z));
			}
			if (newParent != null && newParent.gameObject.asset && !gameObject.asset) EngineHost.MakeAsset(gameObject);
			Lifecycle.Refresh(gameObject);
		}
		static float Div(float a, float b, float fallback) => b == 0 ? fallback : a / b;

		public Vector3 lossyScale
		{
			get
			{
				if (parentTransform == null) return localScale;
				Vector3 p = parentTransform.lossyScale;
				return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
			}
		}
		/// World position; rotations are not applied (the stand-in lays things out flat).
		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}
		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale;
			return position + new Vector3(p.x * s.x, p.y * s.y, p.z * s.z);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale, d = p - position;
			return new Vector3(Div(d.x, s.x, 0), Div(d.y, s.y, 0), Div(d.z, s.z, 0));
		}

		public Transform root => parentTransform == null ? this : parentTransform.root;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
	}
}
