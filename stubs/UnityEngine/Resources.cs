// Stand-in for UnityEngine.Resources (Unity engine): Load reads prefab views (<PlayerLoop.ResourcesPath>/<name>.view, see ViewLoader.cs) and text files (<name>.txt/.bytes/.json as TextAsset).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<string, GameObject> s_cache = new Dictionary<string, GameObject>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (systemTypeInstance == typeof(TextAsset)) return LoadText(path);
			if (!s_cache.TryGetValue(path, out GameObject prefab) || prefab == null)
			{
				string file = Path.Combine(PlayerLoop.ResourcesPath, path + ".view");
				prefab = File.Exists(file) ? ViewLoader.Load(file) : null;
				if (prefab != null) s_cache[path] = prefab;
			}
			if (prefab == null) return systemTypeInstance == typeof(Object) ? LoadText(path) : null;
			if (systemTypeInstance.IsInstanceOfType(prefab)) return prefab;
			return typeof(Component).IsAssignableFrom(systemTypeInstance) ? prefab.GetComponent(systemTypeInstance) : null;
		}
		static TextAsset LoadText(string path)
		{
			foreach (string ext in new[] { ".txt", ".bytes", ".json" })
			{
				string file = Path.Combine(PlayerLoop.ResourcesPath, path + ext);
				if (!File.Exists(file)) continue;
				byte[] b = File.ReadAllBytes(file);
				return new TextAsset { name = Path.GetFileName(path), bytes = b, text = Encoding.UTF8.GetString(b) };
			}
			return null;
		}
		/// <summary>
		/// This does nothing here, unlike Unity, which frees the asset from memory; views stay in
		/// s_cache until ResourcesPath is set or PlayerLoop.Reset runs.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) { }
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}
}
