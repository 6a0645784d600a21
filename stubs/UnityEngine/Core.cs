// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform, RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Start")]
[assembly: InternalsVisibleTo("GameTests")]

namespace UnityEngine
{
	public class Object
	{
		string m_Name = "";
		internal bool destroyed;

		public string name
		{
			get { var c = this as Component; return c != null && !ReferenceEquals(c.m_GameObject, null) ? c.m_GameObject.m_Name : m_Name; }
			set { var c = this as Component; if (c != null && !ReferenceEquals(c.m_GameObject, null)) c.m_GameObject.m_Name = value; else m_Name = value; }
		}

		internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static bool operator ==(Object x, Object y)
		{
			bool xn = IsNull(x), yn = IsNull(y);
			if (xn || yn) return xn && yn;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public static implicit operator bool(Object exists) { return !IsNull(exists); }

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object)) return false;
			return this == (Object)other;
		}

		public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null); }

		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, null); }

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Cloner.Clone(original, position, rotation);
		}

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			if (obj is Transform) { Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead."); return; }
			Engine.ScheduleDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (IsNull(obj)) return;
			if (obj is Transform) { Debug.LogError("Can't destroy Transform component of '" + obj.name + "'."); return; }
			Engine.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			// This stub marks the object's root, where Unity only accepts a root object and logs a
			// warning for a child.
			if (go != null) go.transform.root.gameObject.dontDestroyOnLoad = true;
		}
	}

	public sealed class GameObject : Object
	{
		internal static List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_Active = true;
		internal bool asset;
		internal bool dontDestroyOnLoad;
		/// <summary>
		/// Any string is accepted here, where Unity throws for a tag that is not defined.
		/// </summary>
		internal string tag = "Untagged";
		public int layer { get; set; }

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool rectTransform)
		{
			this.name = name;
			m_Transform = rectTransform ? new RectTransform() : new Transform();
			m_Transform.m_GameObject = this;
			components.Add(m_Transform);
			all.Add(this);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_Active; } }

		public bool activeInHierarchy
		{
			get
			{
				if (destroyed || !m_Active) return false;
				var p = m_Transform.m_Parent;
				return p == null ? !asset : p.m_GameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (m_Active == value || destroyed) return;
			var before = Engine.ActiveBehaviours(this);
			m_Active = value;
			Engine.Transition(this, before);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		internal Component AddComponent(Type type)
		{
			// Only the one-type RequireComponent exists in this stub; Unity also takes two or
			// three types.
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (rc.m_Type0 != null && GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
			var c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = this;
			components.Add(c);
			var b = c as Behaviour;
			if (b != null) Engine.Register(b);
			if (b != null && !Engine.loading && activeInHierarchy) Engine.Wake(b);
			return c;
		}

		public T GetComponent<T>() { foreach (var c in components) if (!c.destroyed && c is T) return (T)(object)c; return default(T); }

		public Component GetComponent(Type type)
		{
			foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		internal T[] GetComponents<T>()
		{
			var l = new List<T>();
			foreach (var c in components) if (!c.destroyed && c is T) l.Add((T)(object)c);
			return l.ToArray();
		}

		internal T GetComponentInChildren<T>(bool includeInactive) where T : class
		{
			if (!includeInactive && !activeInHierarchy) return null;
			var t = GetComponent<T>();
			if (t != null) return t;
			foreach (var ch in m_Transform.children)
			{
				t = ch.m_GameObject.GetComponentInChildren<T>(includeInactive);
				if (t != null) return t;
			}
			return null;
		}

		internal void SendMessageInternal(string method)
		{
			foreach (var c in components.ToArray())
			{
				var b = c as MonoBehaviour;
				if (b != null && !b.destroyed && b.m_Enabled) Engine.Send(b, method);
			}
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (var go in all)
					if (go.m_Transform.m_Parent == null && go.name == parts[0] && go.activeInHierarchy)
					{
						var t = go.m_Transform.Find(parts[1]);
						if (t != null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
					}
				return null;
			}
			foreach (var go in all) if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;
		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject == null ? null : m_GameObject.m_Transform; } }
		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;
		internal bool awoken;
		internal bool started;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (!awoken || m_GameObject == null || !m_GameObject.activeInHierarchy) return;
				Engine.Send(this, value ? "OnEnable" : "OnDisable");
			}
		}

		internal virtual void StopAllCoroutinesInternal() { }
	}

	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		public MonoBehaviour() { }

		public Coroutine StartCoroutine(IEnumerator routine) { return StartRoutine(routine, null); }

		public Coroutine StartCoroutine(string methodName)
		{
			var m = Engine.FindMethod(GetType(), methodName);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return StartRoutine((IEnumerator)m.Invoke(this, null), methodName);
		}

		Coroutine StartRoutine(IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (m_GameObject == null || !m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { routine = routine, owner = this, methodName = methodName };
			coroutines.Add(co);
			Engine.Step(co);
			return co;
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (var co in coroutines.ToArray()) if (co.routine == routine) co.Stop();
		}

		public void StopCoroutine(string methodName)
		{
			foreach (var co in coroutines.ToArray()) if (co.methodName == methodName) co.Stop();
		}

		public void StopAllCoroutines() { StopAllCoroutinesInternal(); }

		internal override void StopAllCoroutinesInternal()
		{
			foreach (var co in coroutines.ToArray()) co.Stop();
		}
	}

	public enum Space { World, Self }

	public class Transform : Component
	{
		internal Transform m_Parent;
		internal readonly List<Transform> children = new List<Transform>();
		internal Vector3 m_LocalPosition = Vector3.zero;
		internal Quaternion m_LocalRotation = Quaternion.identity;
		internal Vector3 m_LocalScale = Vector3.one;

		internal Transform root { get { var t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
		public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		internal Vector3 lossyScale
		{
			get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		internal Vector3 TransformPoint(Vector3 p)
		{
			var local = m_LocalRotation * Vector3.Scale(m_LocalScale, p) + m_LocalPosition;
			return m_Parent == null ? local : m_Parent.TransformPoint(local);
		}

		internal Vector3 InverseTransformPoint(Vector3 p)
		{
			var inParent = m_Parent == null ? p : m_Parent.InverseTransformPoint(p);
			var v = Quaternion.Inverse(m_LocalRotation) * (inParent - m_LocalPosition);
			return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
		}

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public Transform parent { get { return m_Parent; } set { SetParent(value); } }

		public void SetParent(Transform p)
		{
			if (p == m_Parent) return;
			var before = Engine.ActiveBehaviours(m_GameObject);
			var pos = position; var rot = rotation; var scale = lossyScale;
			if (m_Parent != null) m_Parent.children.Remove(this);
			m_Parent = p;
			if (p != null) p.children.Add(this);
			position = pos; rotation = rot;
			var ps = p == null ? Vector3.one : p.lossyScale;
			m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			Engine.Transition(m_GameObject, before);
		}

		internal void SetParentLocal(Transform p)
		{
			if (m_Parent != null) m_Parent.children.Remove(this);
			m_Parent = p;
			if (p != null) p.children.Add(this);
		}

		public Transform Find(string n)
		{
			var t = this;
			foreach (var part in n.Split('/'))
			{
				Transform found = null;
				foreach (var c in t.children) if (c.m_GameObject.name == part) { found = c; break; }
				if (found == null) return null;
				t = found;
			}
			return t;
		}

		public Transform FindChild(string n) { return Find(n); }

		public Transform GetChild(int index) { return children[index]; }

		public int childCount { get { return children.Count; } }

		public void LookAt(Vector3 worldPosition)
		{
			var d = worldPosition - position;
			if (d != Vector3.zero) rotation = Quaternion.LookRotation(d);
		}

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			m_LocalRotation = m_LocalRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
		}

		public void Translate(Vector3 translation, Space relativeTo = Space.Self) { position = position + (relativeTo == Space.World ? translation : rotation * translation); }

		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
	}

	public sealed class RectTransform : Transform
	{
		public enum Axis { Horizontal, Vertical }
		public enum Edge { Left, Right, Top, Bottom }
		internal Vector2 sizeDelta = new Vector2(100f, 100f);

		/// <summary>
		/// Assumes a centred pivot and takes sizeDelta as the full size; in Unity the rect follows
		/// the pivot and how far apart the anchors are.
		/// </summary>
		public Rect rect { get { return new Rect(-sizeDelta.x / 2f, -sizeDelta.y / 2f, sizeDelta.x, sizeDelta.y); } }

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			if (axis == Axis.Horizontal) sizeDelta.x = size; else sizeDelta.y = size;
		}

		/// <summary>
		/// Only sets the size and moves localPosition inside the parent's rect, where Unity also
		/// moves the anchors and pivot to that edge. Without a RectTransform parent, the position
		/// is measured from a zero-sized rect at the origin.
		/// </summary>
		public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
		{
			bool horizontal = edge == Edge.Left || edge == Edge.Right;
			SetSizeWithCurrentAnchors(horizontal ? Axis.Horizontal : Axis.Vertical, size);
			var parentRect = m_Parent is RectTransform ? ((RectTransform)m_Parent).rect : new Rect(0f, 0f, 0f, 0f);
			var p = m_LocalPosition;
			if (edge == Edge.Left) p.x = parentRect.xMin + inset + size / 2f;
			else if (edge == Edge.Right) p.x = parentRect.xMax - inset - size / 2f;
			else if (edge == Edge.Bottom) p.y = parentRect.yMin + inset + size / 2f;
			else p.y = parentRect.yMax - inset - size / 2f;
			m_LocalPosition = p;
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal string methodName;
		internal bool done;
		internal int wakeFrame;
		internal float wakeTime;
		internal bool endOfFrame;
		internal Coroutine waitFor;

		internal void Stop()
		{
			done = true;
			owner.coroutines.Remove(this);
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal Type m_Type0;
		/// <summary>
		/// Stores only one required type, unlike Unity's overloads that take up to three.
		/// </summary>
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}
