// Stand-in for Unity's player loop: messages, coroutines, Instantiate's cloning, deferred Destroy and level loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal const float FrameStep = 1f / 60f;
		internal static bool loading;
		internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
		internal static Action<string> sceneBuilder;
		internal static string levelName = "";
		internal static string pendingLevel;
		internal static bool quitRequested;
		internal static readonly List<string> exceptions = new List<string>();
		internal enum Phase { Idle, Update, EndOfFrame }
		internal static Phase phase;
		static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour); t = t.BaseType)
			{
				m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m != null) break;
			}
			methods[key] = m;
			return m;
		}

		internal static void Send(Behaviour b, string message)
		{
			var m = FindMethod(b.GetType(), message);
			if (m == null) return;
			try
			{
				var r = m.Invoke(b, null);
				var mb = b as MonoBehaviour;
				if (r is IEnumerator && mb != null) mb.StartCoroutine((IEnumerator)r);
			}
			catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
		}

		internal static void Report(Exception e)
		{
			exceptions.Add(e.ToString());
			Console.WriteLine("Exception: " + e);
		}

		internal static void Register(Behaviour b) { behaviours.Add(b); }

		internal static HashSet<Behaviour> ActiveBehaviours(GameObject go)
		{
			var set = new HashSet<Behaviour>();
			Collect(go, set);
			return set;
		}

		static void Collect(GameObject go, HashSet<Behaviour> set)
		{
			if (!go.activeInHierarchy) return;
			foreach (var c in go.components) if (c is Behaviour && !c.destroyed) set.Add((Behaviour)c);
			foreach (var ch in go.transform.children.ToArray()) Collect(ch.m_GameObject, set);
		}

		internal static void Activate(GameObject go) { Activate(go, new HashSet<Behaviour>()); }

		internal static void Transition(GameObject go, HashSet<Behaviour> before)
		{
			if (loading) return;
			var now = ActiveBehaviours(go);
			foreach (var b in before)
			{
				if (now.Contains(b)) continue;
				b.StopAllCoroutinesInternal();
				if (b.m_Enabled && b.awoken && !b.destroyed) Send(b, "OnDisable");
			}
			Activate(go, before);
		}

		internal static void Activate(GameObject go, HashSet<Behaviour> before)
		{
			if (loading || !go.activeInHierarchy) return;
			foreach (var c in go.components.ToArray())
			{
				var b = c as Behaviour;
				if (b == null || b.destroyed || before.Contains(b)) continue;
				if (!b.awoken) Wake(b);
				else if (b.m_Enabled) Send(b, "OnEnable");
			}
			foreach (var ch in go.transform.children.ToArray()) Activate(ch.m_GameObject, before);
		}

		internal static void Wake(Behaviour b)
		{
			b.awoken = true;
			Send(b, "Awake");
			if (b.m_Enabled && !b.destroyed && b.m_GameObject.activeInHierarchy) Send(b, "OnEnable");
		}

		internal static void BeginLoad() { loading = true; }

		internal static void EndLoad()
		{
			loading = false;
			foreach (var go in GameObject.all.ToArray())
				if (go.transform.m_Parent == null && go.activeInHierarchy) Activate(go, new HashSet<Behaviour>(Awoken()));
		}

		static IEnumerable<Behaviour> Awoken()
		{
			foreach (var b in behaviours) if (b.awoken) yield return b;
		}

		static bool Live(Behaviour b)
		{
			return !b.destroyed && b.m_Enabled && b.awoken && b.m_GameObject.activeInHierarchy;
		}

		/// <summary>
		/// Each frame advances time by a fixed 1/60 s and sends no FixedUpdate, whereas Unity's
		/// frame length varies and it runs fixed-timestep physics steps between frames.
		/// </summary>
		internal static void Frame()
		{
			Time.frameCount++;
			Time.unscaledTime += FrameStep;
			Time.m_DeltaTime = FrameStep * Time.timeScale;
			Time.m_Time += Time.m_DeltaTime;
			Input.BeginFrame();
			phase = Phase.Update;
			Physics.SendMouseMessages();
			var snapshot = behaviours.ToArray();
			foreach (var b in snapshot)
				if (b is MonoBehaviour && Live(b) && !b.started) { b.started = true; Send(b, "Start"); }
			foreach (var b in snapshot) if (b.started && Live(b)) Send(b, "Update");
			foreach (var b in snapshot) RunCoroutines(b, false);
			foreach (var b in snapshot) if (b.started && Live(b)) Send(b, "LateUpdate");
			DestroyDue();
			GUI.BeginPass();
			// OnGUI is sent once per frame here, while Unity calls it at least twice per frame,
			// for layout and repaint, plus once per input event.
			foreach (var b in behaviours.ToArray()) if (b.started && Live(b)) Send(b, "OnGUI");
			GUI.EndPass();
			phase = Phase.EndOfFrame;
			foreach (var b in behaviours.ToArray()) RunCoroutines(b, true);
			DestroyDue();
			phase = Phase.Idle;
			Input.EndFrame();
			if (pendingLevel != null) LoadLevelNow();
		}

		/// <summary>As Unity does: after the Update loop (before rendering, so before WaitForEndOfFrame), and after the frame.</summary>
		static void DestroyDue()
		{
			foreach (var d in pendingDestroy.ToArray())
				if (d.Value <= Time.m_Time) { pendingDestroy.Remove(d); DestroyNow(d.Key); }
		}

		internal static void Run(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / FrameStep));
			for (int i = 0; i < frames && !quitRequested; i++) Frame();
		}

		static void RunCoroutines(Behaviour b, bool endOfFrame)
		{
			var mb = b as MonoBehaviour;
			if (mb == null || mb.destroyed || mb.coroutines.Count == 0 || !mb.m_GameObject.activeInHierarchy) return;
			foreach (var co in mb.coroutines.ToArray())
			{
				if (co.done || co.endOfFrame != endOfFrame || co.wakeFrame > Time.frameCount) continue;
				if (co.waitFor != null) { if (co.waitFor.done) Step(co); continue; }
				if (!endOfFrame && Time.m_Time < co.wakeTime) continue;
				Step(co);
			}
		}

		internal static void Step(Coroutine co)
		{
			if (co.done) return;
			bool moved;
			try { moved = co.routine.MoveNext(); }
			catch (Exception e) { Report(e); co.Stop(); return; }
			if (!moved) { if (!co.done) co.Stop(); return; }
			if (co.done) return;
			var cur = co.routine.Current;
			co.endOfFrame = false;
			co.waitFor = null;
			co.wakeTime = 0f;
			co.wakeFrame = Time.frameCount + 1;
			if (cur is WaitForSeconds) co.wakeTime = Time.m_Time + ((WaitForSeconds)cur).seconds;
			else if (cur is WaitForEndOfFrame)
			{
				co.endOfFrame = true;
				co.wakeFrame = phase == Phase.Update ? Time.frameCount : Time.frameCount + 1;
			}
			else if (cur is Coroutine) { co.waitFor = (Coroutine)cur; co.wakeFrame = Time.frameCount; }
			else if (cur is IEnumerator) { co.waitFor = co.owner.StartCoroutine((IEnumerator)cur); if (co.waitFor == null) co.wakeFrame = Time.frameCount; }
		}

		internal static void ScheduleDestroy(Object obj, float t)
		{
			pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.m_Time + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if (Object.IsNull(obj)) return;
			var go = obj as GameObject;
			if (go != null)
			{
				bool active = go.activeInHierarchy;
				DestroyTree(go, active);
				if (go.transform.m_Parent != null) go.transform.m_Parent.children.Remove(go.transform);
				return;
			}
			var c = obj as Component;
			if (c != null)
			{
				DestroyComponent(c, c.m_GameObject.activeInHierarchy);
				c.m_GameObject.components.Remove(c);
				return;
			}
			obj.destroyed = true;
		}

		static void DestroyTree(GameObject go, bool active)
		{
			foreach (var ch in go.transform.children.ToArray()) DestroyTree(ch.m_GameObject, active && ch.m_GameObject.m_Active);
			foreach (var c in go.components.ToArray()) DestroyComponent(c, active);
			go.destroyed = true;
			GameObject.all.Remove(go);
		}

		static void DestroyComponent(Component c, bool active)
		{
			var b = c as Behaviour;
			if (b != null)
			{
				b.StopAllCoroutinesInternal();
				if (active && b.awoken && b.m_Enabled) Send(b, "OnDisable");
				if (b.awoken) Send(b, "OnDestroy");
				behaviours.Remove(b);
			}
			c.destroyed = true;
		}

		internal static void LoadLevelNow()
		{
			string name = pendingLevel;
			pendingLevel = null;
			foreach (var go in GameObject.all.ToArray())
				if (!go.destroyed && go.transform.m_Parent == null && !go.dontDestroyOnLoad) DestroyNow(go);
			pendingDestroy.Clear();
			Resources.registry.Clear();
			levelName = name;
			BeginLoad();
			try { if (sceneBuilder != null) sceneBuilder(name); }
			finally { EndLoad(); }
		}

		internal static void Shutdown()
		{
			foreach (var b in behaviours.ToArray()) if (!b.destroyed && b.awoken && b.m_GameObject.activeInHierarchy) Send(b, "OnApplicationQuit");
			Reset();
		}

		internal static void Reset()
		{
			foreach (var go in GameObject.all.ToArray()) if (!go.destroyed && go.transform.m_Parent == null) DestroyNow(go);
			GameObject.all.Clear();
			behaviours.Clear();
			pendingDestroy.Clear();
			Resources.registry.Clear();
			pendingLevel = null;
			quitRequested = false;
			levelName = "";
			Time.Reset();
			Input.Reset();
			Physics.ResetMouse();
			GUI.ResetState();
		}
	}

	internal static class Cloner
	{
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			var go = original as GameObject;
			var comp = original as Component;
			if (go == null && comp == null)
			{
				// Assets other than game objects and components get a shallow member-wise copy, so
				// their reference fields, such as a material's vector table, stay shared with the
				// original, whereas Unity's Instantiate gives the copy its own data.
				var copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var src = go ?? comp.m_GameObject;
			var map = new Dictionary<Object, Object>();
			var clone = CloneTree(src, map);
			clone.name = src.name + "(Clone)";
			clone.transform.m_LocalPosition = position ?? src.transform.position;
			clone.transform.m_LocalRotation = rotation ?? src.transform.rotation;
			foreach (var pair in map)
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			Engine.Activate(clone);
			return go != null ? clone : map[comp];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var dst = new GameObject(src.name, src.transform is RectTransform);
			dst.m_Active = src.m_Active;
			dst.layer = src.layer;
			dst.tag = src.tag;
			map[src] = dst;
			map[src.transform] = dst.transform;
			var st = src.transform;
			var dt = dst.transform;
			dt.m_LocalPosition = st.m_LocalPosition;
			dt.m_LocalRotation = st.m_LocalRotation;
			dt.m_LocalScale = st.m_LocalScale;
			if (st is RectTransform) ((RectTransform)dt).sizeDelta = ((RectTransform)st).sizeDelta;
			for (int i = 1; i < src.components.Count; i++)
			{
				var c = src.components[i];
				if (c.destroyed) continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.m_GameObject = dst;
				dst.components.Add(nc);
				var b = nc as Behaviour;
				if (b != null) { b.m_Enabled = ((Behaviour)c).m_Enabled; Engine.Register(b); }
				map[c] = nc;
			}
			foreach (var ch in st.children)
			{
				var cc = CloneTree(ch.m_GameObject, map);
				cc.transform.SetParentLocal(dt);
			}
			return dst;
		}

		static void CopyFields(Object src, Object dst, Dictionary<Object, Object> map)
		{
			for (var t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!engine && !Serialized(f)) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
				}
			}
		}

		static bool Serialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsNotSerialized) return false;
			if (!f.IsPublic && f.GetCustomAttributes(typeof(SerializeField), true).Length == 0) return false;
			return SerializableType(f.FieldType);
		}

		static bool SerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return SerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
			if (t.IsValueType) return t.Assembly == typeof(Object).Assembly || t.IsSerializable;
			return t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType;
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			var o = v as Object;
			if (o != null) { Object r; return map.TryGetValue(o, out r) ? r : o; }
			var type = v.GetType();
			if (type.IsValueType || v is string || depth > 7) return v;
			var arr = v as Array;
			if (arr != null)
			{
				var na = Array.CreateInstance(type.GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++) na.SetValue(CopyValue(arr.GetValue(i), map, depth + 1), i);
				return na;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(type);
				foreach (var e in (IList)v) nl.Add(CopyValue(e, map, depth + 1));
				return nl;
			}
			var d = v as Delegate;
			Object target;
			// A listener on an object of the cloned hierarchy calls that object's clone, as Unity's persistent listeners do.
			if (d != null && d.Target is Object && map.TryGetValue((Object)d.Target, out target)) return Delegate.CreateDelegate(type, target, d.Method);
			if (!type.IsSerializable || d != null) return v;
			var copy = Activator.CreateInstance(type, true);
			for (var t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1));
			return copy;
		}
	}
}
