// Stand-in for NGUI (NGUI 2.x UI toolkit): some game code calls widget properties by their
// accessor names (label.set_text(s), sprite.get_cachedTransform()); C# cannot declare those beside
// the properties, so they are extension methods here.
using UnityEngine;

public static class NGUIAccessorSpellings
{
	public static Transform get_cachedTransform(this UIWidget w) { return w.cachedTransform; }
	public static Transform get_cachedTransform(this UIPanel p) { return p.cachedTransform; }
	public static int get_depth(this UIWidget w) { return w.depth; }
	public static void set_depth(this UIWidget w, int depth) { w.depth = depth; }
	public static Vector2 get_pivotOffset(this UIWidget w) { return w.pivotOffset; }
	public static Vector2 get_relativeSize(this UIWidget w) { return w.relativeSize; }
	public static void set_text(this UILabel l, string text) { l.text = text; }
	public static void set_lineWidth(this UILabel l, int width) { l.lineWidth = width; }
	public static UIPanel get_panel(this UIDraggablePanel d) { return d.panel; }
}
