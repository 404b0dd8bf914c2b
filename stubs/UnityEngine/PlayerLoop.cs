// Stand-in for the Unity engine's player loop. NOT Unity API: `PlayerLoop` is the host's hook (stubs/Player and the tests) to run frames,
// feed input, reset the engine between tests and look at the scene. Internally it keeps the scene's objects and runs the MonoBehaviour
// lifecycle in Unity's order: Awake (+OnEnable) when a component becomes active in the scene, Start before its first Update,
// then each frame Update, Invoke timers, coroutines, LateUpdate, end-of-frame coroutines, pending Destroy. Exceptions from callbacks are logged and the loop goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		internal static List<GameObject> s_objects = new List<GameObject>();
		internal static List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		internal static List<Coroutine> s_coroutines = new List<Coroutine>();
		internal static List<(MonoBehaviour target, string method, float at, float repeat)> s_invokes = new List<(MonoBehaviour, string, float, float)>();
		static List<(Object obj, float at)> s_pendingDestroy = new List<(Object, float)>();
		static string s_resourcesPath;

		// ---- host API ----

		/// <summary>True once Application.Quit was called.</summary>
		public static bool QuitRequested { get { return Application.s_quit; } }

		/// <summary>Folder that Resources.Load reads views from. Default: the nearest "Resources" folder above the current directory or the program's folder.</summary>
		public static string ResourcesPath
		{
			get { return s_resourcesPath ?? (s_resourcesPath = FindResources(Directory.GetCurrentDirectory()) ?? FindResources(AppContext.BaseDirectory) ?? Path.Combine(Directory.GetCurrentDirectory(), "Resources")); }
			set { s_resourcesPath = value; Resources.s_cache.Clear(); }
		}
		static string FindResources(string dir)
		{
			for (var d = new DirectoryInfo(dir); d != null; d = d.Parent)
				if (Directory.Exists(Path.Combine(d.FullName, "Resources"))) return Path.Combine(d.FullName, "Resources");
			return null;
		}

		/// <summary>Root objects of the scene (live, in creation order).</summary>
		public static GameObject[] AllRootObjects() { return s_objects.FindAll(g => !g.m_destroyed && g.m_transform.m_parent == null).ToArray(); }

		/// <summary>Makes Input.GetKeyDown/GetKey(key) true during the next frame (GetKeyUp the frame after).</summary>
		public static void PressKey(KeyCode key) { Input.s_pendingKeys.Add(key); }

		/// <summary>A tap at a screen position during the next frame: one touch (phase Began), mouse button 0 down, mousePosition set.</summary>
		public static void Touch(Vector2 position) { Input.s_pendingTouch = position; }

		/// <summary>Runs one frame: advances Time, then Start, Update, Invoke timers, coroutines, LateUpdate, end-of-frame coroutines, pending Destroy; clears the frame's input.</summary>
		public static void RunFrame(float deltaTime)
		{
			Time.frameCount++;
			Time.unscaledDeltaTime = deltaTime;
			Time.deltaTime = deltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.unscaledTime += deltaTime;
			Time.realtimeSinceStartup += deltaTime;
			Input.BeginFrame();
			MonoBehaviour[] all = s_behaviours.ToArray();
			foreach (MonoBehaviour mb in all)
				if (!mb.m_destroyed && mb.m_onEnabled && !mb.m_started)
				{
					mb.m_started = true;
					if (Call(mb, "Start", null) is IEnumerator e && mb.m_gameObject.activeInHierarchy) mb.StartCoroutine(e);
				}
			foreach (MonoBehaviour mb in all) if (!mb.m_destroyed && mb.m_onEnabled && mb.m_started) Call(mb, "Update", null);
			RunInvokes();
			TickCoroutines(false);
			foreach (MonoBehaviour mb in all) if (!mb.m_destroyed && mb.m_onEnabled && mb.m_started) Call(mb, "LateUpdate", null);
			TickCoroutines(true);
			foreach (var p in s_pendingDestroy.ToArray())
				if (p.at <= Time.time) { s_pendingDestroy.Remove(p); DestroyNow(p.obj); }
			s_objects.RemoveAll(g => g.m_destroyed);
			s_behaviours.RemoveAll(b => b.m_destroyed);
			s_coroutines.RemoveAll(c => c.m_done);
			Input.EndFrame();
		}

		/// <summary>Destroys every object and clears the engine's statics (time, input, PlayerPrefs, quit flag, loaded views).</summary>
		public static void Reset()
		{
			foreach (GameObject go in AllRootObjects()) DestroyNow(go);
			s_objects.Clear(); s_behaviours.Clear(); s_coroutines.Clear(); s_invokes.Clear(); s_pendingDestroy.Clear();
			Time.Reset(); Input.Reset(); PlayerPrefs.DeleteAll(); Application.s_quit = false; Resources.s_cache.Clear(); s_resourcesPath = null;
			Screen.width = 960; Screen.height = 640; Random.Reset();
		}

		// ---- lifecycle ----

		static readonly Dictionary<(Type, string), MethodInfo[]> s_methods = new Dictionary<(Type, string), MethodInfo[]>();
		static MethodInfo[] Methods(Type type, string name)
		{
			if (s_methods.TryGetValue((type, name), out MethodInfo[] r)) return r;
			var list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition && !list.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition())) list.Add(m);
			return s_methods[(type, name)] = list.ToArray();
		}

		// Calls a method by name (public or private, 0 or 1 parameter) on a component; an exception is logged. found=false when no method fits.
		internal static object CallMethod(Component target, string name, object value, out bool found)
		{
			MethodInfo best = null;
			foreach (MethodInfo m in Methods(target.GetType(), name))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType || Nullable.GetUnderlyingType(ps[0].ParameterType) != null : ps[0].ParameterType.IsInstanceOfType(value))) { best = m; break; }
				if (ps.Length == 0 && best == null) best = m;
			}
			found = best != null;
			if (best == null) return null;
			try { return best.Invoke(target, best.GetParameters().Length == 0 ? null : new[] { value }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (Exception e) { Debug.LogException(e); }
			return null;
		}
		static object Call(MonoBehaviour mb, string name, object value) { return CallMethod(mb, name, value, out _); }

		// SendMessage: every MonoBehaviour on the object that has the method receives it; as in Unity, an object not active in the hierarchy receives nothing.
		internal static bool Deliver(GameObject go, string method, object value)
		{
			bool any = false;
			if (!go.activeInHierarchy) return false;
			foreach (Component c in go.m_components.ToArray())
				if (c is MonoBehaviour && !c.m_destroyed) { CallMethod(c, method, value, out bool f); any |= f; }
			return any;
		}

		internal static void Wake(MonoBehaviour mb)
		{
			if (!mb.m_awoken) { mb.m_awoken = true; Call(mb, "Awake", null); }
			if (mb.m_enabled && !mb.m_destroyed && mb.m_gameObject.activeInHierarchy) Enable(mb);
		}
		internal static void Enable(MonoBehaviour mb) { if (mb.m_onEnabled) return; mb.m_onEnabled = true; Call(mb, "OnEnable", null); }
		internal static void Disable(MonoBehaviour mb) { if (!mb.m_onEnabled) return; mb.m_onEnabled = false; Call(mb, "OnDisable", null); }

		// The object's activeInHierarchy changed: wake/enable or disable its subtree's behaviours.
		internal static void ActivationChanged(GameObject go, bool active)
		{
			if (!go.m_template && active == go.activeInHierarchy) Apply(go, active);
		}
		static void Apply(GameObject go, bool active)
		{
			foreach (Component c in go.m_components.ToArray())
				if (c is MonoBehaviour mb && !mb.m_destroyed)
				{
					if (active) Wake(mb);
					else { Disable(mb); StopCoroutines(mb, co => true); }
				}
			foreach (Transform t in go.m_transform.m_children.ToArray())
				if (t.m_gameObject.m_activeSelf) Apply(t.m_gameObject, active);
		}

		// A copy built by Instantiate (or a template) enters the scene.
		internal static void Materialize(GameObject root)
		{
			foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
			{
				GameObject go = t.m_gameObject;
				go.m_template = false;
				s_objects.Add(go);
				foreach (Component c in go.m_components) if (c is MonoBehaviour mb) s_behaviours.Add(mb);
			}
			if (root.activeInHierarchy) ActivationChanged(root, true);
		}

		internal static void QueueDestroy(Object obj, float t) { s_pendingDestroy.Add((obj, Time.time + t)); }

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject go)
			{
				if (go.activeInHierarchy) Apply(go, false);
				Transform tr = go.m_transform;
				if (tr.m_parent != null) { tr.m_parent.m_children.Remove(tr); tr.m_parent = null; }
				DestroyTree(go);
			}
			else if (obj is Transform) Debug.LogError("Destroying the transform component is not allowed.");
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb) { Disable(mb); StopCoroutines(mb, co => true); if (mb.m_awoken) Call(mb, "OnDestroy", null); s_invokes.RemoveAll(i => i.target == mb); }
				c.m_gameObject?.m_components.Remove(c);
				c.m_destroyed = true;
			}
			else obj.m_destroyed = true;
		}
		static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.m_components.ToArray())
			{
				if (c is MonoBehaviour mb)
				{
					StopCoroutines(mb, co => true);
					s_invokes.RemoveAll(i => i.target == mb);
					if (mb.m_awoken && !go.m_template) Call(mb, "OnDestroy", null);
				}
				c.m_destroyed = true;
			}
			foreach (Transform t in go.m_transform.m_children.ToArray()) DestroyTree(t.m_gameObject);
			go.m_destroyed = true;
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat) { s_invokes.Add((mb, method, Time.time + time, repeat)); }
		static void RunInvokes()
		{
			foreach (var inv in s_invokes.ToArray())
			{
				if (inv.at > Time.time || !s_invokes.Contains(inv)) continue;
				s_invokes.Remove(inv);
				if (inv.target.m_destroyed) continue;
				if (inv.repeat >= 0) s_invokes.Add((inv.target, inv.method, inv.at + Math.Max(inv.repeat, 0.0001f), inv.repeat));
				CallMethod(inv.target, inv.method, null, out bool found);
				if (!found) Debug.LogError("Trying to Invoke method: " + inv.target.GetType().Name + "." + inv.method + " couldn't be called.");
			}
		}

		// ---- coroutines ----

		internal static void StartCoroutine(Coroutine co)
		{
			s_coroutines.Add(co);
			co.Step();
		}
		internal static void StopCoroutines(MonoBehaviour mb, Predicate<Coroutine> match)
		{
			foreach (Coroutine co in s_coroutines) if (co.m_owner == mb && !co.m_done && match(co)) co.m_done = true;
		}
		static void TickCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in s_coroutines.ToArray())
			{
				if (co.m_done) continue;
				if (co.m_owner.m_destroyed) { co.m_done = true; continue; }
				if (co.Ready(endOfFrame)) co.Step();
			}
		}
	}
}
