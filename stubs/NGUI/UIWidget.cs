// Stand-in for NGUI's UIWidget (NGUI 2.x UI toolkit, customised fork): the base of every widget.
// Keeps colour, depth, pivot and the changed flag; nothing is drawn, OnFill is never called by it.
using UnityEngine;

public abstract class UIWidget : MonoBehaviour
{
	public enum WidgetPivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected WidgetPivot mPivot = WidgetPivot.Center;
	[SerializeField] protected int mDepth;
	protected bool mChanged = true;

	public Transform cachedTransform { get { return transform; } }
	public Color color { get { return mColor; } set { if (mColor != value) { mColor = value; mChanged = true; } } }
	public float alpha { get { return mColor.a; } set { Color c = mColor; c.a = value; color = c; } }
	public int depth { get { return mDepth; } set { if (mDepth != value) { mDepth = value; mChanged = true; } } }
	public WidgetPivot pivot { get { return mPivot; } set { if (mPivot != value) { mPivot = value; mChanged = true; } } }

	public virtual Texture mainTexture { get { return null; } }
	public virtual Vector4 border { get { return Vector4.zero; } }
	public virtual Vector2 relativeSize { get { return Vector2.one; } }

	// Offset of the geometry (spanning x 0..1, y 0..-1 from the top-left) for the pivot.
	public virtual Vector2 pivotOffset
	{
		get
		{
			Vector2 v = Vector2.zero;
			if (mPivot == WidgetPivot.Top || mPivot == WidgetPivot.Center || mPivot == WidgetPivot.Bottom) v.x = -0.5f;
			else if (mPivot == WidgetPivot.TopRight || mPivot == WidgetPivot.Right || mPivot == WidgetPivot.BottomRight) v.x = -1f;
			if (mPivot == WidgetPivot.Left || mPivot == WidgetPivot.Center || mPivot == WidgetPivot.Right) v.y = 0.5f;
			else if (mPivot == WidgetPivot.BottomLeft || mPivot == WidgetPivot.Bottom || mPivot == WidgetPivot.BottomRight) v.y = 1f;
			return v;
		}
	}

	public virtual void MarkAsChanged() { mChanged = true; }

	// Rounds position and scale to whole pixels, as NGUI does.
	public virtual void MakePixelPerfect()
	{
		Transform t = cachedTransform;
		Vector3 p = t.localPosition;
		t.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z));
		Vector3 s = t.localScale;
		t.localScale = new Vector3(Mathf.Round(s.x), Mathf.Round(s.y), 1f);
	}

	public virtual void OnFill(BufferList<Vector3> verts, BufferList<Vector2> uvs, BufferList<Color32> cols) { }
}
