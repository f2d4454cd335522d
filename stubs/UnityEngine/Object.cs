// Stand-in for the game engine (UnityEngine): Object, GameObject, Component, Behaviour and Transform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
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

		/// Copies a GameObject tree (Cloner).
		public static Object Instantiate(GameObject original) => Cloner.Clone(original);

		/// Destroys at the end of the frame.
		public static void Destroy(Object obj) => EngineHost.destroys.Add(obj);
		public static void DestroyImmediate(Object obj) => EngineHost.DestroyNow(obj);
		/// <summary>
		/// Marks any GameObject, child or not, unlike Unity, where only root objects survive a
		/// scene load.
		/// </summary>
		public static void DontDestroyOnLoad(GameObject target) => target.keepOnLoad = true;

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
		internal bool asset, keepOnLoad;
		public string tag = "Untagged";
		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			asset = EngineHost.prefabDepth > 0;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			if (!asset) EngineHost.objects.Add(this);
		}

		public bool activeSelf { get; internal set; } = true;
		public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public void SetActive(bool value)
		{
			if (activeSelf == value) return;
			activeSelf = value;
			Lifecycle.Refresh(this);
		}

		public T AddComponent<T>() where T : Component
		{
			T c = Activator.CreateInstance<T>();
			c.gameObject = this;
			components.Add(c);
			if (c is TextMesh && GetComponent<Renderer>() == null) AddComponent<Renderer>();
			Lifecycle.Refresh(this, c);
			return c;
		}

		public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		internal T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return new T[0];
			return components.OfType<T>().Concat(transform.children.SelectMany(child => child.gameObject.GetComponentsInChildren<T>(includeInactive))).ToArray();
		}

		public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Messages.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
		}
		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			if (!Broadcast(methodName) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver! (" + name + ")");
		}
		bool Broadcast(string methodName)
		{
			bool received = Messages.Send(this, methodName, null);
			foreach (Transform child in transform.children.ToList())
				received |= child.gameObject.Broadcast(methodName);
			return received;
		}

		public Renderer renderer => GetComponent<Renderer>();

		/// <summary>
		/// Compares the whole name only, while Unity also reads a name containing / as a path
		/// through the hierarchy.
		/// </summary>
		public static GameObject Find(string name) => EngineHost.LiveObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		/// <summary>
		/// An undefined tag gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) => EngineHost.LiveObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public Renderer renderer => GetComponent<Renderer>();
		public AudioSource audio => GetComponent<AudioSource>();
		public Collider collider => GetComponent<Collider>();
		public Camera camera => GetComponent<Camera>();

		public Component GetComponent(Type type) => gameObject.GetComponent(type);
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.GetComponentsInChildren<T>(includeInactive);

		public void SendMessage(string methodName, object value, SendMessageOptions options) => gameObject.SendMessage(methodName, value, options);
		public void BroadcastMessage(string methodName, SendMessageOptions options) => gameObject.BroadcastMessage(methodName, options);
	}

	public class Behaviour : Component
	{
		internal bool enabledFlag = true;
		internal bool awoken, live, started;
		public bool enabled
		{
			get { return enabledFlag; }
			set { if (enabledFlag == value) return; enabledFlag = value; Lifecycle.Refresh(gameObject, this); }
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;
		public Vector3 localPosition, localScale = Vector3.one, localEulerAngles;

		public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }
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
				localScale = new Vector3(worldScale.x / ps.x, worldScale.y / ps.y, worldScale.z / ps.z);
			}
			Lifecycle.Refresh(gameObject);
		}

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
			set
			{
				if (parentTransform == null) { localPosition = value; return; }
				Vector3 s = parentTransform.lossyScale, d = value - parentTransform.position;
				localPosition = new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
			}
		}
		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale;
			return position + new Vector3(p.x * s.x, p.y * s.y, p.z * s.z);
		}

		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
	}
}
