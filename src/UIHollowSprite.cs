/*
 * Draws an atlas sprite as a rectangular frame around an empty hole, where the hole is a rectangle
 * given in fractions of the widget's size. UpdateUVs caches the sprite's inner rectangle,
 * converted to texture coordinates when the atlas paints in that mode. OnFill then builds four
 * quads around the hole from that cached rectangle and the clamped hole rectangle. Changing the
 * hole marks the widget as changed so its geometry is rebuilt, while border and pivotOffset feed
 * layout and MakePixelPerfect snaps the transform.
 */
using UnityEngine;
using App.Levels;

[ExecuteInEditMode, AddComponentMenu("NGUI/UI/Sprite (Hollow)")]
public class UIHollowSprite : UISprite
{
	public Rect hollowRect
	{
		get {
			return this.mHollowRect;
		}
		set {
			// Only a different value is stored and marks the widget changed.
			if (this.mHollowRect != value)
			{
				this.mHollowRect = value;
				// Clamping keeps the hole inside the unit square, so x = 0.8 with width 0.5 ends
				// up as width 0.2.
				this.mHollowRect.x = Mathf.Clamp01(this.mHollowRect.x);
				this.mHollowRect.y = Mathf.Clamp01(this.mHollowRect.y);
				this.mHollowRect.width = Mathf.Clamp(this.mHollowRect.width, 0f, 1f - this.mHollowRect.x);
				this.mHollowRect.height = Mathf.Clamp(this.mHollowRect.height, 0f, 1f - this.mHollowRect.y);
				base.MarkAsChanged();
			}
		}
	}

	public Rect innerUV
	{
		get
		{
			// Refreshes the cache first so callers see the sprite's current inner rectangle rather
			// than one from before an atlas change.
			this.UpdateUVs(false);
			return this.mInnerUV;
		}
	}

	public override Vector4 border
	{
		get {
			UIAtlas.Sprite sprite = this.sprite;
			
			if (sprite == null)
			{
				// With no sprite, the zero Vector2 widens to an all-zero border.
				return Vector2.zero;
			}
			Rect inner = sprite.inner;
			Rect outer = sprite.outer;
			Texture mainTexture = this.mainTexture;
			if (NGUITools.getPaintingCoordinateType(this.atlas) == UIAtlas.CoordinateType.TexCoords && mainTexture != null)
			{
				inner = RectMath.ConvertToTexCoords(inner, this.atlas.texOriWidth, this.atlas.texOriHeight, true);
				outer = RectMath.ConvertToTexCoords(outer, this.atlas.texOriWidth, this.atlas.texOriHeight, true);
			}
			// Each side is the gap between the outer and inner rectangles, scaled by the atlas
			// pixel size; outer x from 0 to 40 and inner x from 8 to 30 give a left side of 8 and
			// a right side of 10.
			return new Vector4(inner.xMin - outer.xMin, inner.yMin - outer.yMin, outer.xMax - inner.xMax, outer.yMax - inner.yMax) * this.atlas.pixelSize;
		}
	}

	public override Vector2 pivotOffset
	{
		get
		{
			// Geometry spans x 0 to 1 and y 0 to -1 from the top-left, so the offset shifts it
			// left by the pivot's fraction of the width and up by its fraction of the height:
			// Center gives (-0.5, 0.5) and BottomRight gives (-1, 1).
			Vector2 zero = Vector2.zero;
			UIWidget.WidgetPivot pivot = this.pivot;
			if (pivot == UIWidget.WidgetPivot.Top || pivot == UIWidget.WidgetPivot.Center || pivot == UIWidget.WidgetPivot.Bottom)
			{
				zero.x = -0.5f;
			}
			else if (pivot == UIWidget.WidgetPivot.TopRight || pivot == UIWidget.WidgetPivot.Right || pivot == UIWidget.WidgetPivot.BottomRight)
			{
				zero.x = -1f;
			}
			if (pivot == UIWidget.WidgetPivot.Left || pivot == UIWidget.WidgetPivot.Center || pivot == UIWidget.WidgetPivot.Right)
			{
				zero.y = 0.5f;
			}
			else if (pivot == UIWidget.WidgetPivot.BottomLeft || pivot == UIWidget.WidgetPivot.Bottom || pivot == UIWidget.WidgetPivot.BottomRight)
			{
				zero.y = 1f;
			}
			return zero;
		}
	}

	public override void UpdateUVs(bool force)
	{
		// A scale change is recorded and flags the widget as changed even when the UVs stay the
		// same.
		if (this.cachedTransform.localScale != this.mScale)
		{
			this.mScale = this.cachedTransform.localScale;
			this.mChanged = true;
		}
		if (this.sprite != null)
		{
			// UVs are rebuilt only when forced or when the sprite's rectangles have moved in the
			// atlas.
			if (force || (!(this.mInner == this.mSprite.inner) || !(this.mOuter == this.mSprite.outer)))
			{
				Texture mainTexture = this.mainTexture;
				// Without a texture the cache is left untouched, so mInner still differs and the
				// next call tries again.
				if (mainTexture != null)
				{
					this.mInner = this.mSprite.inner;
					this.mOuter = this.mSprite.outer;
					this.mInnerUV = this.mInner;
					this.mOuterUV = this.mOuter;
					if (NGUITools.getPaintingCoordinateType(this.atlas) == UIAtlas.CoordinateType.TexCoords)
					{
						this.mOuterUV = RectMath.ConvertToTexCoords(this.mOuterUV, this.atlas.texOriWidth, this.atlas.texOriHeight);
						this.mInnerUV = RectMath.ConvertToTexCoords(this.mInnerUV, this.atlas.texOriWidth, this.atlas.texOriHeight);
					}
				}
			}
		}
	}

	public override void MakePixelPerfect()
	{
		Vector3 localPosition = this.cachedTransform.localPosition;
		localPosition.x = (float)Mathf.RoundToInt(localPosition.x);
		localPosition.y = (float)Mathf.RoundToInt(localPosition.y);
		localPosition.z = (float)Mathf.RoundToInt(localPosition.z);
		this.cachedTransform.localPosition = localPosition;
		Vector3 localScale = this.cachedTransform.localScale;
		// Scale x and y go to an even whole number, for example 42.6 to 21.3 to 21 to 42, and z is
		// forced to 1.
		localScale.x = (float)(Mathf.RoundToInt(localScale.x * 0.5f) << 1);
		localScale.y = (float)(Mathf.RoundToInt(localScale.y * 0.5f) << 1);
		localScale.z = 1f;
		this.cachedTransform.localScale = localScale;
	}

	public override void OnFill(BufferList<Vector3> verts, BufferList<Vector2> uvs, BufferList<Color32> cols)
	{
		// Corners in unit space: outer top-left, hole top-left, hole bottom-right and outer
		// bottom-right, with y negated so the shape grows downward.
		Vector2[] array = new Vector2[4];
		Vector2[] array2 = new Vector2[4];
		array[0] = new Vector2(0f, 0f);
		array[1] = new Vector2(this.mHollowRect.xMin, this.mHollowRect.yMin * -1f);
		array[2] = new Vector2(this.mHollowRect.xMax, this.mHollowRect.yMax * -1f);
		array[3] = new Vector2(1f, -1f);
		// UVs lie inside mInnerUV, with v flipped because texture v grows upward while the quad
		// grows down; with inner u from 0.1, width 0.4 and a hole from x 0.25 to 0.75, the hole
		// spans u 0.2 to 0.4.
		array2[0] = new Vector2(this.mInnerUV.xMin, this.mInnerUV.yMin + this.mInnerUV.height);
		array2[1] = new Vector2(this.mInnerUV.xMin + this.mInnerUV.width * this.mHollowRect.xMin, this.mInnerUV.yMin + this.mInnerUV.height * (1f - this.mHollowRect.yMin));
		array2[2] = new Vector2(this.mInnerUV.xMin + this.mInnerUV.width * this.mHollowRect.xMax, this.mInnerUV.yMin + this.mInnerUV.height * (1f - this.mHollowRect.yMax));
		array2[3] = new Vector2(this.mInnerUV.xMin + this.mInnerUV.width, this.mInnerUV.yMin);
		// Left strip, full height, from x 0 to the hole's left edge; every quad lists its corners
		// in the same order and gets four copies of the widget colour.
		verts.Add(new Vector3(array[1].x, array[0].y, 0f));
		verts.Add(new Vector3(array[1].x, array[3].y, 0f));
		verts.Add(new Vector3(array[0].x, array[3].y, 0f));
		verts.Add(new Vector3(array[0].x, array[0].y, 0f));
		uvs.Add(new Vector2(array2[1].x, array2[0].y));
		uvs.Add(new Vector2(array2[1].x, array2[3].y));
		uvs.Add(new Vector2(array2[0].x, array2[3].y));
		uvs.Add(new Vector2(array2[0].x, array2[0].y));
		cols.Add(this.color);
		cols.Add(this.color);
		cols.Add(this.color);
		cols.Add(this.color);
		// Right strip, full height, from the hole's right edge to x 1.
		verts.Add(new Vector3(array[3].x, array[0].y, 0f));
		verts.Add(new Vector3(array[3].x, array[3].y, 0f));
		verts.Add(new Vector3(array[2].x, array[3].y, 0f));
		verts.Add(new Vector3(array[2].x, array[0].y, 0f));
		uvs.Add(new Vector2(array2[3].x, array2[0].y));
		uvs.Add(new Vector2(array2[3].x, array2[3].y));
		uvs.Add(new Vector2(array2[2].x, array2[3].y));
		uvs.Add(new Vector2(array2[2].x, array2[0].y));
		cols.Add(this.color);
		cols.Add(this.color);
		cols.Add(this.color);
		cols.Add(this.color);
		// Top strip between the hole's sides, above the hole.
		verts.Add(new Vector3(array[2].x, array[0].y, 0f));
		verts.Add(new Vector3(array[2].x, array[1].y, 0f));
		verts.Add(new Vector3(array[1].x, array[1].y, 0f));
		verts.Add(new Vector3(array[1].x, array[0].y, 0f));
		uvs.Add(new Vector2(array2[2].x, array2[0].y));
		uvs.Add(new Vector2(array2[2].x, array2[1].y));
		uvs.Add(new Vector2(array2[1].x, array2[1].y));
		uvs.Add(new Vector2(array2[1].x, array2[0].y));
		cols.Add(this.color);
		cols.Add(this.color);
		cols.Add(this.color);
		cols.Add(this.color);
		// Bottom strip below the hole; with the default empty hole at the origin, only the right
		// strip has area and it covers the whole sprite.
		verts.Add(new Vector3(array[2].x, array[2].y, 0f));
		verts.Add(new Vector3(array[2].x, array[3].y, 0f));
		verts.Add(new Vector3(array[1].x, array[3].y, 0f));
		verts.Add(new Vector3(array[1].x, array[2].y, 0f));
		uvs.Add(new Vector2(array2[2].x, array2[2].y));
		uvs.Add(new Vector2(array2[2].x, array2[3].y));
		uvs.Add(new Vector2(array2[1].x, array2[3].y));
		uvs.Add(new Vector2(array2[1].x, array2[2].y));
		cols.Add(this.color);
		cols.Add(this.color);
		cols.Add(this.color);
		cols.Add(this.color);
	}

	/// <summary>
	/// The sprite's inner rectangle as last copied by UpdateUVs, compared against the atlas to
	/// detect changes.
	/// </summary>
	protected Rect mInner;

	/// <summary>
	/// The cached inner rectangle in the units OnFill samples from, and the only texture area the
	/// frame uses.
	/// </summary>
	protected Rect mInnerUV;

	/// <summary>
	/// The hole in fractions of the widget; values set through hollowRect are kept within the unit
	/// square.
	/// </summary>
	[HideInInspector, SerializeField]
	private Rect mHollowRect = new Rect(0f, 0f, 0f, 0f);

	/// <summary>
	/// The last local scale seen by UpdateUVs.
	/// </summary>
	protected Vector3 mScale = Vector3.one;
}
