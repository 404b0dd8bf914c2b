// Stand-in for NGUI's UIAtlas, UIFont, NGUITools and BufferList (NGUI 2.x UI toolkit, customised
// fork): atlases and fonts are blank; an atlas gives a blank sprite for any name.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	public enum CoordinateType { Pixels, TexCoords }

	[System.Serializable]
	public class Sprite
	{
		public string name = "";
		public Rect outer;
		public Rect inner;
	}

	public List<Sprite> spriteList = new List<Sprite>();
	public CoordinateType coordinates = CoordinateType.Pixels;
	public float pixelSize = 1f;
	public int texOriWidth;
	public int texOriHeight;
	[SerializeField] Material material;

	public Material spriteMaterial { get { if (material == null) material = new Material(Shader.Find("Unlit/Transparent Colored")); return material; } set { material = value; } }
	public Texture texture { get { return material != null ? material.mainTexture : null; } }

	public Sprite GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		foreach (Sprite s in spriteList) if (s.name == name) return s;
		Sprite blank = new Sprite { name = name };
		spriteList.Add(blank);
		return blank;
	}
}

public class UIFont : MonoBehaviour
{
	static readonly Regex Encoding = new Regex(@"\[([0-9a-fA-F]{6}|-)\]");

	// Plain measure: ASCII characters are half a unit wide, others one unit; a line is one unit
	// high. Colour tags such as [ff0000] and [-] take no room. Lines wider than maxWidth wrap.
	public static Vector2 CalculatePrintedSize(string text, float maxWidth)
	{
		if (string.IsNullOrEmpty(text)) return Vector2.zero;
		float width = 0f, lines = 0f;
		foreach (string line in Encoding.Replace(text, "").Split('\n'))
		{
			float w = 0f;
			foreach (char c in line) w += c < 128 ? 0.5f : 1f;
			if (maxWidth > 0f && w > maxWidth) { lines += Mathf.Ceil(w / maxWidth); w = maxWidth; }
			else lines += 1f;
			width = Mathf.Max(width, w);
		}
		return new Vector2(width, lines);
	}
}

public static class NGUITools
{
	public static UIAtlas.CoordinateType getPaintingCoordinateType(UIAtlas atlas)
	{
		return atlas != null ? atlas.coordinates : UIAtlas.CoordinateType.Pixels;
	}
}

public class BufferList<T>
{
	public T[] buffer = new T[8];
	public int size;

	public void Add(T item)
	{
		if (size == buffer.Length) System.Array.Resize(ref buffer, size * 2);
		buffer[size++] = item;
	}

	public void Clear() { size = 0; }
}
