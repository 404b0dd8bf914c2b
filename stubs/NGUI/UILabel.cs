// Stand-in for NGUI's UILabel (NGUI 2.x UI toolkit, with this project's gradual colour): keeps the
// text and style; its size is measured plainly by UIFont.
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline }
	public enum Gradual { None, Vert }

	[SerializeField] string mText = "";
	[SerializeField] UIFont mFont;
	[SerializeField] int mLineWidth;
	public Effect effectStyle;
	public Color effectColor = Color.black;
	public Gradual gradual;
	public Color gradualColor = Color.white;

	public string text { get { return mText; } set { string v = value ?? ""; if (mText != v) { mText = v; MarkAsChanged(); } } }
	public UIFont font { get { return mFont; } set { mFont = value; MarkAsChanged(); } }
	public int lineWidth { get { return mLineWidth; } set { mLineWidth = value; MarkAsChanged(); } }

	// Printed size in units of the font size (local scale), wrapped at lineWidth pixels.
	public override Vector2 relativeSize
	{
		get
		{
			float scale = cachedTransform.localScale.x;
			return UIFont.CalculatePrintedSize(mText, (mLineWidth > 0 && scale > 0f) ? mLineWidth / scale : 0f);
		}
	}
}
