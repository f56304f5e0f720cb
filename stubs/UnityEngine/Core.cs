// Stand-in for Unity's object model (not Unity's code): Object, GameObject, Component, Behaviour, MonoBehaviour, attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool m_destroyed;
		string m_name = "";
		public virtual string name { get { return m_name; } set { m_name = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object u ? this == u : (o == null && IsNull(this)); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object o) { Destroy(o, 0f); }
		public static void Destroy(Object o, float t) { if (!IsNull(o)) Engine.ScheduleDestroy(o, Time.time + t); }
		public static void DestroyImmediate(Object o) { if (!IsNull(o)) Engine.DestroyNow(o); }
		public static void DontDestroyOnLoad(Object o)
		{
			GameObject go = o as GameObject ?? (o as Component)?.gameObject;
			// This stub keeps the whole hierarchy of the given object's root; Unity keeps only
			// root objects and warns when given a child.
			if (go != null) go.transform.root.gameObject.m_keep = true;
		}

		protected internal virtual Object InternalClone() { return (Object)MemberwiseClone(); }

		public static T Instantiate<T>(T original) where T : Object
		{
			Transform t = (original as GameObject)?.transform ?? (original as Component)?.transform;
			return t == null ? Instantiate(original, Vector3.zero, Quaternion.identity) : Instantiate(original, t.position, t.rotation);
		}
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			if (original is GameObject || original is Component)
			{
				GameObject src = original as GameObject ?? ((Component)(Object)original).gameObject;
				var map = new Dictionary<object, object>();
				GameObject copy = Cloner.CloneTree(src, null, map);
				copy.name = src.name + "(Clone)";
				copy.transform.position = position;
				copy.transform.rotation = rotation;
				Cloner.Remap(map);
				if (copy.activeInHierarchy) copy.Activate();
				return (T)map[original];
			}
			Object o = original.InternalClone();
			o.m_destroyed = false;
			o.name = original.name + "(Clone)";
			return (T)o;
		}
	}

	// Deep copy of a hierarchy, as Unity's serialisation does it: public and [SerializeField] fields of scripts,
	// all fields of built-in components; references into the copied hierarchy point to the copies.
	static class Cloner
	{
		internal static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			var go = new GameObject(src.name, src.transform is RectTransform);
			go.m_active = src.m_active;
			go.tag = src.tag; go.layer = src.layer;
			map[src] = go;
			map[src.transform] = go.transform;
			CopyFields(src.transform, go.transform, typeof(Component));
			go.transform.m_parent = null; go.transform.m_children = new List<Transform>();
			if (parent != null) { go.transform.m_parent = parent; parent.m_children.Add(go.transform); }
			foreach (var c in src.m_components)
			{
				if (c is Transform) continue;
				var nc = (Component)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(c.GetType());
				if (c is MonoBehaviour)
				{
					var ctor = c.GetType().GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
					nc = (Component)ctor.Invoke(null);
				}
				CopyFields(c, nc, c is MonoBehaviour ? typeof(MonoBehaviour) : typeof(Component));
				nc.m_gameObject = go; nc.m_destroyed = false;
				if (c is Behaviour b) ((Behaviour)nc).m_enabled = b.m_enabled;
				if (nc is MonoBehaviour nm) { nm.m_awoken = false; nm.m_started = false; nm.m_coroutines = new List<Coroutine>(); Engine.s_behaviours.Add(nm); }
				go.m_components.Add(nc);
				map[c] = nc;
			}
			foreach (var child in src.transform.m_children.ToArray()) CloneTree(child.gameObject, go.transform, map);
			return go;
		}

		static IEnumerable<FieldInfo> Fields(Type t, Type stop)
		{
			for (; t != null && t != stop; t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) yield return f;
		}

		static bool Serialized(FieldInfo f, bool script)
		{
			if (!script) return true;
			if (f.IsNotSerialized || f.IsInitOnly) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
		}

		static void CopyFields(object src, object dst, Type stop)
		{
			bool script = src is MonoBehaviour || !(src is Component);
			foreach (var f in Fields(src.GetType(), stop))
				if (Serialized(f, script)) f.SetValue(dst, Copy(f.GetValue(src), script));
		}

		// values stay shared (remapped later); arrays, lists and [Serializable] classes of scripts are copied
		static object Copy(object v, bool deep)
		{
			if (v == null || !deep || v is Object || v is string || v.GetType().IsValueType) return v;
			if (v is Array a) { var n = (Array)a.Clone(); for (int i = 0; i < n.Length; i++) n.SetValue(Copy(n.GetValue(i), true), i); return n; }
			Type t = v.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var l = (IList)Activator.CreateInstance(t);
				foreach (var e in (IList)v) l.Add(Copy(e, true));
				return l;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && !(v is Delegate))
			{
				var n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
				CopyFields(v, n, typeof(object));
				return n;
			}
			// Any other object, such as a Dictionary in a public field, stays shared with the
			// original here; Unity does not serialise such a field, so its copy keeps what its own
			// constructor set.
			return v;
		}

		// as Unity's serialiser: serialized strings, arrays and lists of a new script are never null
		internal static void Defaults(object o)
		{
			foreach (var f in Fields(o.GetType(), typeof(MonoBehaviour)))
				if (Serialized(f, true) && f.GetValue(o) == null)
				{
					if (f.FieldType == typeof(string)) f.SetValue(o, "");
					else if (f.FieldType.IsArray) f.SetValue(o, Array.CreateInstance(f.FieldType.GetElementType(), 0));
					else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(f.FieldType));
				}
		}

		internal static void Remap(Dictionary<object, object> map)
		{
			var seen = new HashSet<object>(ReferenceEqualityComparer.Instance);
			foreach (var o in map.Values.ToArray()) RemapIn(o, map, seen);
		}

		static bool Deep(object e) { return e != null && !(e is Object) && !(e is string) && !(e is Delegate) && !e.GetType().IsValueType && e.GetType().IsDefined(typeof(SerializableAttribute), false); }

		static void RemapIn(object o, Dictionary<object, object> map, HashSet<object> seen)
		{
			if (o == null || !seen.Add(o)) return;
			foreach (var f in Fields(o.GetType(), o is MonoBehaviour ? typeof(MonoBehaviour) : o is Component ? typeof(Component) : typeof(object)))
			{
				if (o is Transform && (f.Name == "m_parent" || f.Name == "m_children")) continue;
				object v = f.GetValue(o);
				if (v == null || v is string || (v.GetType().IsPrimitive)) continue;
				if (v is Object) { if (map.TryGetValue(v, out var n)) f.SetValue(o, n); }
				else if (v is IList l && (v is Array ? !v.GetType().GetElementType().IsValueType : v.GetType().IsGenericType))
					for (int i = 0; i < l.Count; i++) { var e = l[i]; if (e is Object && map.TryGetValue(e, out var n)) l[i] = n; else if (Deep(e)) RemapIn(e, map, seen); }
				else if (Deep(v)) RemapIn(v, map, seen);
			}
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class GameObject : Object
	{
		internal static List<GameObject> s_all = new List<GameObject>();
		internal List<Component> m_components = new List<Component>();
		internal bool m_active = true, m_keep;
		Transform m_transform;
		/// <summary>
		/// Any string can be set as a tag here; Unity throws for a tag not defined in the project.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] components) : this(name, components.Contains(typeof(RectTransform)))
		{
			foreach (var t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
		}
		internal GameObject(string name, bool rect)
		{
			this.name = name;
			m_transform = rect ? new RectTransform() : new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			s_all.Add(this);
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_active; } }
		public bool activeInHierarchy { get { return m_active && !m_destroyed && (transform.m_parent == null || transform.m_parent.gameObject.activeInHierarchy); } }
		public bool CompareTag(string t) { return tag == t; }

		public void SetActive(bool value)
		{
			if (m_active == value) return;
			bool was = activeInHierarchy;
			m_active = value;
			if (!was && activeInHierarchy) Activate();
			else if (was && !activeInHierarchy) Deactivate();
		}

		// Awake and OnEnable through the subtree that is now active
		internal void Activate()
		{
			foreach (var c in m_components.ToArray())
				if (c is MonoBehaviour m && !m.m_destroyed)
				{
					if (!m.m_awoken) { m.m_awoken = true; m.Call("Awake"); }
					if (m.enabled && activeInHierarchy) m.Call("OnEnable");
				}
			foreach (var ch in transform.m_children.ToArray()) if (ch.gameObject.m_active) ch.gameObject.Activate();
		}

		internal void Deactivate()
		{
			foreach (var c in m_components.ToArray())
				if (c is MonoBehaviour m && m.m_awoken) { if (m.enabled) m.Call("OnDisable"); m.StopAllCoroutines(); }
			foreach (var ch in transform.m_children.ToArray()) if (ch.gameObject.m_active) ch.gameObject.Deactivate();
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type t)
		{
			var c = (Component)Activator.CreateInstance(t, true);
			c.m_gameObject = this;
			if (c is MonoBehaviour) Cloner.Defaults(c);
			m_components.Add(c);
			if (c is MonoBehaviour m)
			{
				Engine.s_behaviours.Add(m);
				if (activeInHierarchy) { m.m_awoken = true; m.Call("Awake"); if (m.enabled && activeInHierarchy) m.Call("OnEnable"); }
			}
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type t) { return m_components.FirstOrDefault(c => t.IsInstanceOfType(c) && !c.m_destroyed); }
		public T[] GetComponents<T>() { return m_components.Where(c => c is T && !c.m_destroyed).Cast<T>().ToArray(); }
		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var r = new List<T>();
			Collect(r, includeInactive);
			return r.ToArray();
		}
		void Collect<T>(List<T> r, bool inactive)
		{
			if (!inactive && !activeInHierarchy) return;
			r.AddRange(GetComponents<T>());
			foreach (var ch in transform.m_children) ch.gameObject.Collect(r, inactive);
		}

		public void SendMessage(string method) { SendMessage(method, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string method, object value) { SendMessage(method, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string method, SendMessageOptions options) { SendMessage(method, null, options); }
		public void SendMessage(string method, object value, SendMessageOptions options)
		{
			if (!activeInHierarchy) return;
			bool got = false;
			foreach (var c in m_components.ToArray())
				if (c is MonoBehaviour m && !m.m_destroyed) got |= m.Call(method, value);
			if (!got && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + method + " has no receiver!");
		}

		static IEnumerable<GameObject> Live { get { return s_all.ToArray().Where(g => !g.m_destroyed && g.activeInHierarchy); } }
		/// <summary>
		/// Names are compared whole here, whereas Unity reads a '/' in the name as a path through
		/// the hierarchy.
		/// </summary>
		public static GameObject Find(string name) { return Live.FirstOrDefault(g => g.name == name); }
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) { return Live.FirstOrDefault(g => g.tag == tag); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Live.Where(g => g.tag == tag).ToArray(); }
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;
		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }
		public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }
		public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }
		public bool CompareTag(string t) { return m_gameObject.tag == t; }
		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
		public Component GetComponent(Type t) { return m_gameObject.GetComponent(t); }
		public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string method) { m_gameObject.SendMessage(method); }
		public void SendMessage(string method, object value) { m_gameObject.SendMessage(method, value); }
		public void SendMessage(string method, object value, SendMessageOptions o) { m_gameObject.SendMessage(method, value, o); }
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;
		public virtual bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				if (this is MonoBehaviour m && m_gameObject != null && m_gameObject.activeInHierarchy && m.m_awoken) m.Call(value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_awoken, m_started;
		internal List<Coroutine> m_coroutines = new List<Coroutine>();
		static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();

		internal static MethodInfo Find(Type t, string name)
		{
			if (s_methods.TryGetValue((t, name), out var m)) return m;
			for (Type k = t; k != null && k != typeof(MonoBehaviour) && m == null; k = k.BaseType)
				m = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
			return s_methods[(t, name)] = m;
		}

		// calls a message by reflection; an IEnumerator result runs as a coroutine
		internal bool Call(string name, object arg = null)
		{
			var m = Find(GetType(), name);
			if (m == null) return false;
			try
			{
				object r = m.Invoke(this, m.GetParameters().Length == 1 ? new[] { arg } : null);
				if (r is IEnumerator e) StartCoroutine(e, name);
			}
			catch (TargetInvocationException ex) { Engine.Fail(ex.InnerException); }
			return true;
		}

		public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutine(routine, null); }
		public Coroutine StartCoroutine(string method) { return StartCoroutine(method, null); }
		public Coroutine StartCoroutine(string method, object value)
		{
			var m = Find(GetType(), method);
			if (m == null) { Debug.LogError("Coroutine '" + method + "' couldn't be started!"); return null; }
			var e = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
			return StartCoroutine(e, method);
		}
		Coroutine StartCoroutine(IEnumerator routine, string method)
		{
			var c = new Coroutine { m_routine = routine, m_owner = this, m_method = method };
			m_coroutines.Add(c);
			Engine.s_coroutines.Add(c);
			c.Step();
			return c;
		}
		public void StopCoroutine(string method) { foreach (var c in m_coroutines.ToArray()) if (c.m_method == method) c.Stop(); }
		public void StopCoroutine(IEnumerator routine) { foreach (var c in m_coroutines.ToArray()) if (c.m_routine == routine) c.Stop(); }
		public void StopCoroutine(Coroutine routine) { routine?.Stop(); }
		public void StopAllCoroutines() { foreach (var c in m_coroutines.ToArray()) c.Stop(); }
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal float m_seconds; public WaitForSeconds(float seconds) { m_seconds = seconds; } }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal IEnumerator m_routine;
		internal MonoBehaviour m_owner;
		internal string m_method;
		internal bool m_done;
		internal object m_wait;
		internal float m_until;

		internal void Stop() { m_done = true; m_owner.m_coroutines.Remove(this); }

		// runs to the next yield and records what it waits for
		internal void Step()
		{
			if (m_done) return;
			bool more;
			try { more = m_routine.MoveNext(); }
			catch (Exception ex) { Engine.Fail(ex); more = false; }
			if (!more || m_done) { Stop(); return; }
			m_wait = m_routine.Current;
			if (m_wait is WaitForSeconds w) m_until = Time.time + w.m_seconds;
			else if (m_wait is IEnumerator e) m_wait = m_owner.StartCoroutine(e);
		}

		internal bool Due(int phase)
		{
			switch (m_wait)
			{
				case WaitForFixedUpdate _: return phase == 0;
				case WaitForEndOfFrame _: return phase == 2;
				case WaitForSeconds _: return phase == 1 && Time.time >= m_until - 1e-5f;
				case Coroutine c: return phase == 1 && c.m_done;
				case null: return phase == 1;
				default:
					var p = m_wait.GetType().GetProperty("isDone");
					return phase == 1 && (p == null || (bool)p.GetValue(m_wait));
			}
		}
	}

	public sealed class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		/// <summary>
		/// Only 0 or 1 in this stub; Unity reports the fraction loaded while it runs.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	/// <summary>
	/// min and max are dropped here; Unity's attribute keeps them as fields.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	/// <summary>
	/// Nothing reads this attribute here, so AddComponent does not add the required components as
	/// Unity does.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute { public RequireComponent(Type a) { } public RequireComponent(Type a, Type b) { } }
}
