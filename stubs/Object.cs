// Stand-in for the engine's object model: Object (fake null once destroyed), GameObject,
// Component, Behaviour, MonoBehaviour, ScriptableObject and Transform. Our own code, written from
// what the game's scripts call; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum HideFlags { None = 0, HideAndDontSave = 61 }

	public class Object
	{
		static int nextId;
		readonly int instanceId = ++nextId;
		internal bool destroyed;
		string m_name = "";
		public HideFlags hideFlags;

		public virtual string name { get { return m_name; } set { m_name = value; } }
		public int GetInstanceID() { return instanceId; }

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object other)
		{
			if (other == null) return destroyed;
			Object o = other as Object;
			return o != null && this == o;
		}
		public override int GetHashCode() { return instanceId; }
		public override string ToString() { return destroyed ? "null" : name + " (" + GetType().FullName + ")"; }

		internal virtual void DestroyNow() { destroyed = true; }

		// The object goes at the end of the frame.
		public static void Destroy(Object obj) { if (!IsNull(obj)) StandIn.QueueDestroy(obj); }
		public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) obj.DestroyNow(); }
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject;
			if (go == null && obj is Component) go = ((Component)obj).gameObject;
			// Unity accepts only root objects, or components on them, and otherwise warns and does
			// nothing; this stub instead marks the root of whatever it is given, so the whole
			// hierarchy survives.
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static Object Instantiate(Object original) { return Cloner.Clone(original); }
		public static T FindObjectOfType<T>() where T : Object
		{
			T[] all = FindObjectsOfType<T>();
			return all.Length > 0 ? all[0] : null;
		}
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var found = new List<T>();
			// GameObject is not a Component, so FindObjectsOfType<GameObject>() finds nothing
			// here, while in Unity it returns the active GameObjects.
			foreach (GameObject go in StandIn.SceneObjects())
				if (go.activeInHierarchy) found.AddRange(go.GetComponents<T>());
			return found.ToArray();
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true;
		internal bool keepOnLoad;
		internal bool isAsset;
		Transform m_transform;
		public int layer;
		public bool isStatic;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type t in components) if (GetComponent(t) == null) AddComponent(t);
		}
		internal GameObject(string name, bool asset)
		{
			this.name = name;
			isAsset = asset;
			m_transform = new Transform();
			m_transform.gameObject = this;
			components.Add(m_transform);
			if (!asset) StandIn.Register(this);
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfFlag; } }
		public bool activeInHierarchy
		{
			get
			{
				if (isAsset || destroyed) return false;
				for (Transform t = m_transform; t != null; t = t.parent)
					if (!t.gameObject.activeSelfFlag) return false;
				return true;
			}
		}

		internal void UseRectTransform()
		{
			if (m_transform is RectTransform) return;
			RectTransform rt = new RectTransform();
			rt.gameObject = this;
			rt.CopyFrom(m_transform);
			components[components.IndexOf(m_transform)] = rt;
			m_transform = rt;
		}

		public void SetActive(bool value)
		{
			if (value == activeSelfFlag) return;
			bool was = activeInHierarchy;
			activeSelfFlag = value;
			bool now = activeInHierarchy;
			if (was != now) StandIn.ActivationChanged(this, now);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type req in new[] { rc.m_Type0, rc.m_Type1 })
					if (req != null && GetComponent(req) == null) AddComponent(req);
			if (type == typeof(RectTransform)) { UseRectTransform(); return m_transform; }
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			Cloner.FillSerializedDefaults(c);
			components.Add(c);
			StandIn.ComponentAdded(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public Component GetComponent(string type)
		{
			foreach (Component c in components) if (!c.destroyed && c.GetType().Name == type) return c;
			return null;
		}
		public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }
		public T GetComponentInChildren<T>()
		{
			// Unity returns a component only from an active GameObject unless told to include
			// inactive ones; this stub returns the object's own component even when the object is
			// inactive.
			T own = GetComponent<T>();
			if (own != null) return own;
			foreach (Transform child in transform.children)
				if (child.gameObject.activeInHierarchy || isAsset)
				{
					T c = child.gameObject.GetComponentInChildren<T>();
					if (c != null) return c;
				}
			return default(T);
		}
		public T[] GetComponentsInChildren<T>()
		{
			List<T> all = new List<T>(GetComponents<T>());
			// Unity leaves out inactive objects by default; this stub collects from every child,
			// active or not, and from the object itself in either state.
			foreach (Transform child in transform.children) all.AddRange(child.gameObject.GetComponentsInChildren<T>());
			return all.ToArray();
		}

		public static GameObject Find(string name)
		{
			// Unity also accepts a path such as parent/child; this stub matches the whole name
			// only, so a path finds nothing unless an object is literally named that way.
			foreach (GameObject go in StandIn.SceneObjects())
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		internal override void DestroyNow()
		{
			if (destroyed) return;
			if (activeInHierarchy) StandIn.ActivationChanged(this, false);
			foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyNow();
			foreach (Component c in components.ToArray()) StandIn.SendDestroy(c);
			if (transform.parent != null) transform.parent.children.Remove(transform);
			destroyed = true;
			foreach (Component c in components) c.destroyed = true;
			StandIn.Unregister(this);
		}
	}

	public class Component : Object
	{
		GameObject m_gameObject;
		public GameObject gameObject { get { return m_gameObject; } internal set { m_gameObject = value; } }
		public Transform transform { get { return m_gameObject.transform; } }
		public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }
		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
		public Component GetComponent(Type t) { return m_gameObject.GetComponent(t); }
		public Component GetComponent(string t) { return m_gameObject.GetComponent(t); }
		public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(); }
		internal virtual void Advance() { }

		internal override void DestroyNow()
		{
			if (destroyed) return;
			// Unity refuses to destroy a Transform and logs an error; this stub destroys the whole
			// GameObject instead.
			if (this is Transform) { m_gameObject.DestroyNow(); return; }
			Behaviour b = this as Behaviour;
			if (b != null && b.enableSent) StandIn.SendDisable(b);
			StandIn.SendDestroy(this);
			destroyed = true;
			m_gameObject.components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		bool m_enabled = true;
		internal bool awoken, enableSent, started;
		internal bool enabledRaw { set { m_enabled = value; } }
		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (value == m_enabled) return;
				m_enabled = value;
				if (!awoken || !gameObject.activeInHierarchy) return;
				if (value) StandIn.SendEnable(this); else StandIn.SendDisable(this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public static void print(object message) { Debug.Log(message); }
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(Type t)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(t, true);
			Cloner.FillSerializedDefaults(so);
			return so;
		}
	}

	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform m_parent;
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		internal void CopyFrom(Transform t)
		{
			localPosition = t.localPosition; localRotation = t.localRotation; localScale = t.localScale;
			m_parent = t.m_parent;
			if (m_parent != null) m_parent.children[m_parent.children.IndexOf(t)] = this;
			children.AddRange(t.children);
			foreach (Transform c in children) c.m_parent = this;
		}

		public Transform parent { get { return m_parent; } set { SetParent(value, true); } }
		public Transform root { get { Transform t = this; while (t.m_parent != null) t = t.m_parent; return t; } }
		public int childCount { get { return children.Count; } }
		public Transform FindChild(string n) { return Find(n); }
		public Transform Find(string n)
		{
			// Only direct children are searched, by exact name; Unity's Transform.Find also
			// follows slash-separated paths to deeper descendants.
			foreach (Transform c in children) if (c.name == n) return c;
			return null;
		}

		public Vector3 lossyScale
		{
			get
			{
				Vector3 s = localScale;
				for (Transform p = m_parent; p != null; p = p.m_parent) s = Vector3.Scale(s, p.localScale);
				return s;
			}
		}
		public Vector3 TransformPoint(Vector3 p)
		{
			for (Transform t = this; t != null; t = t.m_parent) p = t.localPosition + t.localRotation * Vector3.Scale(t.localScale, p);
			return p;
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (m_parent != null) p = m_parent.InverseTransformPoint(p);
			p = Quaternion.Inverse(localRotation) * (p - localPosition);
			return new Vector3(Div(p.x, localScale.x), Div(p.y, localScale.y), Div(p.z, localScale.z));
		}
		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

		public Vector3 position
		{
			get { return m_parent == null ? localPosition : m_parent.TransformPoint(localPosition); }
			set { localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return m_parent == null ? localRotation : m_parent.rotation * localRotation; }
			set { localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == m_parent) return;
			Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
			bool wasActive = gameObject.activeInHierarchy;
			if (m_parent != null) m_parent.children.Remove(this);
			m_parent = p;
			if (p != null) p.children.Add(this);
			if (worldPositionStays)
			{
				position = pos; rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			if (p != null && p.gameObject.isAsset) StandIn.MarkAsset(gameObject);
			bool nowActive = gameObject.activeInHierarchy;
			if (wasActive != nowActive) StandIn.ActivationChanged(gameObject, nowActive);
		}
	}

	public class RectTransform : Transform
	{
		public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1;
		public RequireComponent(Type t) { m_Type0 = t; }
		public RequireComponent(Type t, Type t2) { m_Type0 = t; m_Type1 = t2; }
	}
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class CreateAssetMenuAttribute : Attribute { }

	public interface ISerializationCallbackReceiver
	{
		void OnBeforeSerialize();
		void OnAfterDeserialize();
	}
}
