// Stand-in for UnityEngine.GameObject (Unity engine): a node of the scene tree with its components, active flags, component lookup and SendMessage/BroadcastMessage by reflection.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal Transform m_transform;
		internal bool m_activeSelf = true;
		// A template is a prefab loaded by Resources.Load (or a copy being built): not in the scene, no callbacks run on it.
		internal bool m_template;
		public int layer;
		public string tag = "Untagged";
		public bool isStatic;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] components) : this(name, false) { foreach (Type t in components) AddComponent(t); }
		internal GameObject(string name, bool template)
		{
			this.name = name;
			m_template = template;
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			if (!template) PlayerLoop.s_objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_transform; } }
		public bool activeSelf { get { return m_activeSelf; } }
		// Active with all its parents, ignoring whether it is a template (component lookups on prefabs see it as active).
		internal bool activeInTree { get { for (Transform t = m_transform; t != null; t = t.m_parent) if (!t.m_gameObject.m_activeSelf) return false; return true; } }
		public bool activeInHierarchy { get { return !m_template && !m_destroyed && activeInTree; } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (m_activeSelf == value) return;
			bool was = activeInHierarchy;
			m_activeSelf = value;
			if (was != activeInHierarchy) PlayerLoop.ActivationChanged(this, !was);
		}
		public void SetActiveRecursively(bool state) { foreach (Transform t in GetComponentsInChildren<Transform>(true)) t.gameObject.SetActive(state); }
		/// <summary>
		/// Plain string compare; an undefined tag just gives false, while Unity logs an error.
		/// </summary>
		public bool CompareTag(string t) { return tag == t; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string className) { Type t = ViewLoader.FindType(className); return t == null ? null : AddComponent(t); }
		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return m_transform;
			var c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = this;
			m_components.Add(c);
			if (!m_template && c is MonoBehaviour mb)
			{
				PlayerLoop.s_behaviours.Add(mb);
				if (activeInHierarchy) PlayerLoop.Wake(mb);
			}
			return c;
		}

		public T GetComponent<T>() { foreach (Component c in m_components) if (c is T t) return t; return default(T); }
		public Component GetComponent(Type type) { foreach (Component c in m_components) if (type.IsInstanceOfType(c)) return c; return null; }
		public Component GetComponent(string type) { foreach (Component c in m_components) if (c.GetType().Name == type || c.GetType().FullName == type) return c; return null; }
		public T[] GetComponents<T>() { var l = new List<T>(); foreach (Component c in m_components) if (c is T t) l.Add(t); return l.ToArray(); }
		public Component[] GetComponents(Type type) { return GetComponents<Component>().FindAll(type); }

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { T[] a = GetComponentsInChildren<T>(includeInactive); return a.Length > 0 ? a[0] : default(T); }
		public Component GetComponentInChildren(Type type) { Component[] a = GetComponentsInChildren(type, false); return a.Length > 0 ? a[0] : null; }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { var l = new List<T>(); Collect(m_transform, includeInactive, l); return l.ToArray(); }
		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return GetComponentsInChildren<Component>(includeInactive).FindAll(type); }
		static void Collect<T>(Transform t, bool includeInactive, List<T> l)
		{
			GameObject go = t.m_gameObject;
			if (!includeInactive && !go.activeInTree) return;
			foreach (Component c in go.m_components) if (c is T x) l.Add(x);
			foreach (Transform ch in t.m_children.ToArray()) Collect(ch, includeInactive, l);
		}
		/// <summary>
		/// Neither overload skips inactive objects, unlike Unity; only the generic one skips a
		/// destroyed component.
		/// </summary>
		public T GetComponentInParent<T>() { for (Transform t = m_transform; t != null; t = t.m_parent) { T c = t.m_gameObject.GetComponent<T>(); if (c != null && (!(c is Object o) || o)) return c; } return default(T); }
		public Component GetComponentInParent(Type type) { for (Transform t = m_transform; t != null; t = t.m_parent) { Component c = t.m_gameObject.GetComponent(type); if (c != null) return c; } return null; }

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!PlayerLoop.Deliver(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			bool any = false;
			foreach (Transform t in GetComponentsInChildren<Transform>()) any |= PlayerLoop.Deliver(t.m_gameObject, methodName, parameter);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool any = false;
			for (Transform t = m_transform; t != null; t = t.m_parent) any |= PlayerLoop.Deliver(t.m_gameObject, methodName, value);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessageUpwards " + methodName + " has no receiver!");
		}

		// Unity 4 shortcut properties.
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		// Finds an active object by name, or by path "a/b/c" (a leading "/" means a root).
		public static GameObject Find(string name)
		{
			string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (GameObject go in PlayerLoop.s_objects.ToArray())
			{
				if (go.m_destroyed || !go.activeInHierarchy || go.name != parts[0]) continue;
				if (name.StartsWith("/") && go.m_transform.m_parent != null) continue;
				if (parts.Length == 1) return go;
				Transform t = go.m_transform.Find(parts[1]);
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
		/// <summary>
		/// A tag that is not defined gives null here, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindWithTag(string tag) { GameObject[] a = FindGameObjectsWithTag(tag); return a.Length > 0 ? a[0] : null; }
		public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
		/// <summary>
		/// Searches s_objects, which holds only objects built as non-templates, in the order they
		/// were created.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) { return PlayerLoop.s_objects.FindAll(g => !g.m_destroyed && g.activeInHierarchy && g.tag == tag).ToArray(); }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	static class ComponentArrays
	{
		internal static Component[] FindAll(this Component[] a, Type type) { return Array.FindAll(a, c => type.IsInstanceOfType(c)); }
	}
}
