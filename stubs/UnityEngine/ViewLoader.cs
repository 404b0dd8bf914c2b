// Stand-in for Unity's prefab assets (Unity engine): reads a prefab view, the plain text file that Resources.Load(name) finds at
// <PlayerLoop.ResourcesPath>/<name>.view, into a template tree (not in the scene: no Awake; Instantiate gives the live copy).
//
// View format — one line each; blank lines and lines starting with '#' are ignored; 2 spaces of indentation per level give the nesting:
//   object <Name> [inactive]   a GameObject. The first one (no indentation) is the root; a deeper one is a child of the nearest
//                              `object` line above it with less indentation. `inactive` makes it start with activeSelf false.
//   component <TypeName>       adds a component to the nearest `object` above it with less indentation. The type is looked up by
//                              namespace-qualified or simple name in every loaded assembly (e.g. UILabel, Game.UIBag).
//   <member> = <value>         under an object: pos (localPosition), rot (local Euler angles), scale (localScale), layer, tag.
//                              under a component: sets that field (public or [SerializeField]; any field of a stand-in type) or property.
// Values (the member's type decides how the text is read):
//   numbers (invariant culture) · true / false · "text" with \" \\ \n escapes · null · enum member names (A|B for flags)
//   (x, y) (x, y, z) (x, y, z, w) for Vector2/3/4 · (r, g, b[, a]) Color (0..1) · (r, g, b, a) Color32 (0..255)
//   (x, y, w, h) Rect · (x, y, z) Quaternion as Euler angles
//   @path  an object of this view: "@." is the root, "@a/b" a path below the root; the member type decides whether it is the
//          GameObject, its Transform, or the component of that type on it
//   [v1, v2, ...]  an array or List<T> of any of the above
// Example:
//   object UIBag
//     component UIPanel
//     component UIBag
//       m_title = @Title
//       m_slots = [@Grid/Slot0, @Grid/Slot1]
//     object Title
//       pos = (0, 120, 0)
//       component UILabel
//         text = "LABEL_BAG_TITLE"
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	static class ViewLoader
	{
		static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();

		internal static GameObject Load(string file)
		{
			GameObject root = null;
			var stack = new List<(int indent, object node)>();
			var sets = new List<(object target, string member, string value, int line)>();
			string[] lines = File.ReadAllLines(file);
			for (int n = 0; n < lines.Length; n++)
			{
				string raw = lines[n], line = raw.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				int indent = (raw.Length - raw.TrimStart(' ').Length) / 2;
				while (stack.Count > 0 && stack[stack.Count - 1].indent >= indent) stack.RemoveAt(stack.Count - 1);
				object owner = stack.Count > 0 ? stack[stack.Count - 1].node : null;
				GameObject ownerGo = null;
				for (int i = stack.Count - 1; i >= 0 && ownerGo == null; i--) ownerGo = stack[i].node as GameObject;
				if (line.StartsWith("object "))
				{
					string name = line.Substring(7).Trim();
					bool inactive = name.EndsWith(" inactive");
					if (inactive) name = name.Substring(0, name.Length - 9).Trim();
					var go = new GameObject(name, true) { m_activeSelf = !inactive };
					if (ownerGo == null)
					{
						if (root != null) { Error(file, n, "a second root object"); continue; }
						root = go;
					}
					else { go.m_transform.m_parent = ownerGo.m_transform; ownerGo.m_transform.m_children.Add(go.m_transform); }
					stack.Add((indent, go));
				}
				else if (line.StartsWith("component "))
				{
					string typeName = line.Substring(10).Trim();
					Type t = FindType(typeName);
					if (ownerGo == null || t == null) { Error(file, n, ownerGo == null ? "component outside an object" : "unknown component type " + typeName); continue; }
					stack.Add((indent, ownerGo.AddComponent(t)));
				}
				else
				{
					int eq = line.IndexOf('=');
					if (eq < 0 || owner == null) { Error(file, n, "cannot read this line"); continue; }
					sets.Add((owner, line.Substring(0, eq).Trim(), line.Substring(eq + 1).Trim(), n));
				}
			}
			if (root == null) return null;
			foreach (var s in sets)
			{
				try { Assign(s.target, s.member, s.value, root); }
				catch (Exception e) { Error(file, s.line, e.Message); }
			}
			return root;
		}

		static void Error(string file, int line, string message) { Debug.LogError(file + ":" + (line + 1) + ": " + message); }

		static void Assign(object target, string member, string text, GameObject root)
		{
			if (target is GameObject go)
			{
				Transform t = go.m_transform;
				switch (member)
				{
					case "pos": t.m_localPosition = (Vector3)Parse(text, typeof(Vector3), root); return;
					case "rot": t.m_localRotation = (Quaternion)Parse(text, typeof(Quaternion), root); return;
					case "scale": t.m_localScale = (Vector3)Parse(text, typeof(Vector3), root); return;
					case "layer": go.layer = (int)Parse(text, typeof(int), root); return;
					case "tag": go.tag = (string)Parse(text, typeof(string), root); return;
				}
				throw new Exception("unknown object member " + member);
			}
			const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(member, all);
				if (f != null)
				{
					if (!Object.IsSerialized(f)) throw new Exception(member + " is not a serialized field (public or [SerializeField])");
					f.SetValue(target, Parse(text, f.FieldType, root));
					return;
				}
				PropertyInfo p = t.GetProperty(member, all);
				if (p != null && p.CanWrite) { p.SetValue(target, Parse(text, p.PropertyType, root)); return; }
			}
			throw new Exception(target.GetType().Name + " has no field or property " + member);
		}

		static object Parse(string text, Type type, GameObject root)
		{
			text = text.Trim();
			Type u = Nullable.GetUnderlyingType(type);
			if (text == "null") return null;
			if (u != null) type = u;
			if (text.StartsWith("\"")) return Unquote(text);
			if (text.StartsWith("@"))
			{
				string path = text.Substring(1).Trim();
				Transform t = path == "." ? root.m_transform : root.m_transform.Find(path);
				if (t == null) throw new Exception("no object " + path + " in the view");
				if (type == typeof(GameObject) || type == typeof(Object) || type == typeof(object)) return t.m_gameObject;
				if (type == typeof(Transform)) return t;
				Component c = t.m_gameObject.GetComponent(type);
				if (c == null) throw new Exception(path + " has no " + type.Name);
				return c;
			}
			if (text.StartsWith("["))
			{
				Type et = type.IsArray ? type.GetElementType() : type.IsGenericType ? type.GetGenericArguments()[0] : typeof(object);
				var items = new List<object>();
				foreach (string part in Split(text.Substring(1, text.Length - 2))) items.Add(Parse(part, et, root));
				if (type.IsArray) { Array a = Array.CreateInstance(et, items.Count); for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i); return a; }
				var list = (IList)Activator.CreateInstance(type);
				foreach (object o in items) list.Add(o);
				return list;
			}
			if (text.StartsWith("("))
			{
				List<string> parts = Split(text.Substring(1, text.Length - 2));
				float[] v = parts.ConvertAll(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
				float F(int i, float d) { return i < v.Length ? v[i] : d; }
				if (type == typeof(Vector2)) return new Vector2(F(0, 0), F(1, 0));
				if (type == typeof(Vector3)) return new Vector3(F(0, 0), F(1, 0), F(2, 0));
				if (type == typeof(Vector4)) return new Vector4(F(0, 0), F(1, 0), F(2, 0), F(3, 0));
				if (type == typeof(Color)) return new Color(F(0, 0), F(1, 0), F(2, 0), F(3, 1));
				if (type == typeof(Color32)) return new Color32((byte)F(0, 0), (byte)F(1, 0), (byte)F(2, 0), (byte)F(3, 255));
				if (type == typeof(Rect)) return new Rect(F(0, 0), F(1, 0), F(2, 0), F(3, 0));
				if (type == typeof(Quaternion)) return Quaternion.Euler(F(0, 0), F(1, 0), F(2, 0));
				throw new Exception("a tuple cannot be a " + type.Name);
			}
			if (type == typeof(string)) return text;
			if (type == typeof(bool)) return bool.Parse(text);
			if (type.IsEnum) return Enum.Parse(type, text.Replace('|', ','));
			if (type == typeof(object)) return text == "true" || text == "false" ? bool.Parse(text) : text.Contains(".") ? float.Parse(text, CultureInfo.InvariantCulture) : (object)int.Parse(text, CultureInfo.InvariantCulture);
			return Convert.ChangeType(decimal.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture), type, CultureInfo.InvariantCulture);
		}

		static string Unquote(string text)
		{
			var sb = new StringBuilder();
			for (int i = 1; i < text.Length - 1; i++)
			{
				char c = text[i];
				if (c == '\\' && i + 1 < text.Length - 1) { c = text[++i]; if (c == 'n') c = '\n'; else if (c == 't') c = '\t'; }
				sb.Append(c);
			}
			return sb.ToString();
		}

		// Splits on commas that are not inside quotes, brackets or parentheses.
		static List<string> Split(string s)
		{
			var parts = new List<string>();
			int depth = 0, start = 0;
			bool quoted = false;
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (quoted) { if (c == '\\') i++; else if (c == '"') quoted = false; }
				else if (c == '"') quoted = true;
				else if (c == '(' || c == '[') depth++;
				else if (c == ')' || c == ']') depth--;
				else if (c == ',' && depth == 0) { parts.Add(s.Substring(start, i - start).Trim()); start = i + 1; }
			}
			string last = s.Substring(start).Trim();
			if (last.Length > 0 || parts.Count > 0) parts.Add(last);
			return parts;
		}

		internal static Type FindType(string name)
		{
			if (s_types.TryGetValue(name, out Type found)) return found;
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = asm.GetType(name);
				if (t == null)
				{
					Type[] types;
					try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
					foreach (Type x in types) if (x != null && x.Name == name && typeof(Component).IsAssignableFrom(x)) { t = x; break; }
				}
				if (t != null && typeof(Component).IsAssignableFrom(t)) return s_types[name] = t;
			}
			return null;
		}
	}
}
