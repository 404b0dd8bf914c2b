// Stand-in for Unity's asset types (UnityEngine.Material, Shader, Texture, Texture2D, Mesh, CombineInstance, TextAsset, AudioClip, Font, AssetBundle) and WWW over local files: blank art; WWW reads file:// or plain paths from disk and tries http(s) in the background (failure sets error).
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class Shader : Object
	{
		/// <summary>
		/// This always gives a new shader, even for a name that no shader has, whereas Unity
		/// returns null then.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
		public int renderQueue;
	}

	public class Material : Object
	{
		public Shader shader;
		public Texture mainTexture;
		public Color color = Color.white;
		public int renderQueue = -1;
		public Vector2 mainTextureOffset, mainTextureScale = Vector2.one;
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; mainTexture = source.mainTexture; color = source.color; renderQueue = source.renderQueue; name = source.name; }
		/// <summary>
		/// Every property name reads and writes the one colour, and the same holds for textures
		/// below, whereas Unity keeps each named property apart.
		/// </summary>
		public void SetColor(string propertyName, Color c) { color = c; }
		public Color GetColor(string propertyName) { return color; }
		public void SetTexture(string propertyName, Texture t) { mainTexture = t; }
		public Texture GetTexture(string propertyName) { return mainTexture; }
		/// <summary>
		/// The value is dropped and HasProperty is always false, whereas Unity answers true for the
		/// properties the shader has.
		/// </summary>
		public void SetFloat(string propertyName, float value) { }
		public bool HasProperty(string propertyName) { return false; }
	}

	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp }
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode = FilterMode.Bilinear;
		public TextureWrapMode wrapMode;
		public int anisoLevel = 1;
	}
	public class Texture2D : Texture
	{
		public TextureFormat format = TextureFormat.RGBA32;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { this.format = format; }
		public static Texture2D whiteTexture { get { return new Texture2D(4, 4); } }
		/// <summary>
		/// Reads give clear and writes are dropped, so the texture holds no pixels and whiteTexture
		/// is not white as it is in Unity.
		/// </summary>
		public Color GetPixel(int x, int y) { return Color.clear; }
		public void SetPixel(int x, int y, Color c) { }
		public void Apply() { }
		/// <summary>
		/// This only checks that the data is not empty, whereas Unity decodes the image and resizes
		/// the texture to it.
		/// </summary>
		public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0], normals = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public Color[] colors = new Color[0];
		public Color32[] colors32 = new Color32[0];
		public int[] triangles = new int[0];
		public int subMeshCount = 1;
		public Bounds bounds;
		public void Clear() { vertices = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; triangles = new int[0]; }
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices) { subMeshCount = mergeSubMeshes ? 1 : combine.Length; }
		public void CombineMeshes(CombineInstance[] combine) { CombineMeshes(combine, true, true); }
		public void RecalculateBounds() { }
		public void RecalculateNormals() { }
	}

	public struct CombineInstance
	{
		public Mesh mesh;
		public int subMeshIndex;
		public Matrix4x4 transform;
	}

	public class TextAsset : Object
	{
		public string text = "";
		public byte[] bytes = new byte[0];
	}

	public class AudioClip : Object
	{
		public float length;
		public int samples, channels = 1, frequency = 44100;
	}

	public class Font : Object
	{
		public Material material;
		public string[] fontNames = new string[0];
		public bool dynamic;
		public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }
	}
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	// Loads nothing real: Load returns null.
	public class AssetBundle : Object
	{
		public Object mainAsset { get { return null; } }
		public bool Contains(string name) { return false; }
		public Object Load(string name) { return null; }
		public Object Load(string name, Type type) { return null; }
		public Object LoadAsset(string name) { return null; }
		public Object LoadAsset(string name, Type type) { return null; }
		public AssetBundleRequest LoadAsync(string name, Type type) { return new AssetBundleRequest(); }
		public Object[] LoadAll() { return new Object[0]; }
		public void Unload(bool unloadAllLoadedObjects) { }
		public static AssetBundle CreateFromFile(string path) { return File.Exists(path) ? new AssetBundle { name = Path.GetFileNameWithoutExtension(path) } : null; }
		public static AssetBundle CreateFromMemoryImmediate(byte[] binary) { return new AssetBundle(); }
	}

	public class WWW : IDisposable
	{
		static readonly HttpClient s_http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly Task<byte[]> m_task;
		byte[] m_bytes;
		string m_error;
		public readonly string url;

		public WWW(string url)
		{
			this.url = url;
			if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
			{
				m_task = s_http.GetByteArrayAsync(url);
				return;
			}
			string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? Uri.UnescapeDataString(url.Substring(7)) : url;
			try { m_bytes = File.ReadAllBytes(path); }
			catch (Exception e) { m_error = "Couldn't open file " + path + ": " + e.Message; }
		}
		/// <summary>
		/// postData is ignored, so this makes the same request as the plain constructor, whereas
		/// Unity sends a POST.
		/// </summary>
		public WWW(string url, byte[] postData) : this(url) { }

		void Finish()
		{
			if (m_task == null || !m_task.IsCompleted || m_bytes != null || m_error != null) return;
			if (m_task.IsCompletedSuccessfully) m_bytes = m_task.Result;
			else m_error = m_task.Exception?.GetBaseException().Message ?? "request cancelled";
		}
		public bool isDone { get { Finish(); return m_task == null || m_task.IsCompleted; } }
		public float progress { get { return isDone ? 1f : 0f; } }
		public string error { get { Finish(); return m_error; } }
		public byte[] bytes { get { Finish(); return m_bytes ?? new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public AssetBundle assetBundle { get { return error == null && isDone ? new AssetBundle { name = Path.GetFileNameWithoutExtension(url) } : null; } }
		/// <summary>
		/// This is always a blank 2 by 2 texture, whatever was downloaded.
		/// </summary>
		public Texture2D texture { get { return new Texture2D(2, 2); } }
		public AudioClip audioClip { get { return new AudioClip(); } }
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
		public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s); }
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
		public void Dispose() { }
	}
}
