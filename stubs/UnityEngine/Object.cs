// Stand-in for UnityEngine.Object (Unity engine): names, Unity's fake null for destroyed objects, Destroy (at frame end) / DestroyImmediate, Instantiate (deep copy of an object tree, references inside the tree re-pointed to the copy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int s_nextId;
		int m_id = ++s_nextId;
		string m_name = "";
		internal bool m_destroyed;
		public HideFlags hideFlags;

		public virtual string name { get { return m_name; } set { m_name = value ?? ""; } }
		public int GetInstanceID() { return m_id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override int GetHashCode() { return m_id; }
		public override bool Equals(object o) { return (o is null || o is Object) && this == (Object)o; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }
		public static bool operator ==(Object a, Object b) { bool an = IsNull(a), bn = IsNull(b); return an || bn ? an && bn : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (!IsNull(obj)) PlayerLoop.QueueDestroy(obj, t); }
		public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) PlayerLoop.DestroyNow(obj); }
		/// <summary>
		/// The flag is ignored here, so assets are destroyed like any other object, unlike Unity,
		/// which refuses to destroy an asset unless this argument is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { DestroyImmediate(obj); }
		public static void DestroyObject(Object obj) { Destroy(obj); }
		public static void DestroyObject(Object obj, float t) { Destroy(obj, t); }
		/// <summary>
		/// This does nothing in this stub, unlike Unity, which keeps the target and its hierarchy
		/// alive when a new scene loads; here SceneManager.LoadScene only logs, so no object is
		/// unloaded anyway.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { }

		public static Object FindObjectOfType(Type type) { foreach (Object o in FindObjectsOfType(type)) return o; return null; }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object[] FindObjectsOfType(Type type)
		{
			var list = new List<Object>();
			foreach (GameObject go in PlayerLoop.s_objects)
			{
				if (go.m_destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) list.Add(go);
				foreach (Component c in go.m_components) if (type.IsInstanceOfType(c)) list.Add(c);
			}
			return list.ToArray();
		}
		public static T[] FindObjectsOfType<T>() where T : Object { return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o); }

		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, true, position, rotation); }
		public static Object Instantiate(Object original) { return Clone(original, false, Vector3.zero, Quaternion.identity); }

		static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo == null)
			{
				// An object outside a GameObject tree gets a shallow member copy here, so its
				// lists and other reference fields stay shared with the original, unlike Unity,
				// which copies the serialized fields into new values.
				Object copy = (Object)original.MemberwiseClone();
				copy.m_id = ++s_nextId;
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CopyNode(srcGo, null, map, pairs);
			foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
			root.name = srcGo.name + "(Clone)";
			if (place) { root.transform.position = position; root.transform.rotation = rotation; }
			PlayerLoop.Materialize(root);
			return (Object)map[original];
		}

		static GameObject CopyNode(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var dst = new GameObject(src.name, true);
			dst.layer = src.layer; dst.tag = src.tag; dst.m_activeSelf = src.m_activeSelf;
			Transform st = src.transform, dt = dst.transform;
			dt.m_localPosition = st.m_localPosition; dt.m_localRotation = st.m_localRotation; dt.m_localScale = st.m_localScale;
			if (parent != null) { dt.m_parent = parent; parent.m_children.Add(dt); }
			map[src] = dst; map[st] = dt;
			foreach (Component c in src.m_components)
			{
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.m_gameObject = dst;
				dst.m_components.Add(n);
				map[c] = n;
				pairs.Add(new KeyValuePair<Component, Component>(c, n));
			}
			foreach (Transform child in st.m_children) CopyNode(child.gameObject, dt, map, pairs);
			return dst;
		}

		// Unity copies serialized fields: public or [SerializeField], not [NonSerialized], not readonly. Stand-in types (this assembly) are copied whole.
		internal static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
			if (f.DeclaringType.Assembly == typeof(Object).Assembly) return true;
			if (f.IsInitOnly) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), true) || f.Name.StartsWith("<");
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			if (src is Behaviour b) ((Behaviour)dst).m_enabled = b.m_enabled;
			for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (IsSerialized(f)) { object v = CopyValue(f.GetValue(src), map, 0); if (v != Skip) f.SetValue(dst, v); }
		}

		// Values of other reference types (dictionaries, plain objects) are not serialized: the copy keeps its own initial value.
		static readonly object Skip = new object();
		static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
			if (depth > 7) return Skip;
			if (v is Array a)
			{
				Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) { object e = CopyValue(a.GetValue(i), map, depth + 1); n.SetValue(e == Skip ? null : e, i); }
				return n;
			}
			Type t = v.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) { object c = CopyValue(e, map, depth + 1); n.Add(c == Skip ? null : c); }
				return n;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && !(v is IEnumerable) && !(v is Delegate))
			{
				object n = Activator.CreateInstance(t, true);
				for (; t != null && t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsStatic && !f.IsDefined(typeof(NonSerializedAttribute), false)) { object e = CopyValue(f.GetValue(v), map, depth + 1); if (e != Skip) f.SetValue(n, e); }
				return n;
			}
			return Skip;
		}
	}

	[Flags]
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }
}
