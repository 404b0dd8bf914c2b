/*
 * Static UI helpers: A encodes a Color as six uppercase hex digits, and a fits a flat BoxCollider
 * to a widget itself or to the combined rectangle of its direct child widgets, adding the collider
 * if missing.
 */
using UnityEngine;

// 界面小工具：颜色编码、控件碰撞盒。
public static class ColorUtil
{
    // 颜色 → 标签里用的 "RRGGBB" 十六进制码
    public static string A(Color c)
    {
        // Each channel is clamped to 0..1 and rounded, and alpha is ignored: Color(1, 0.5, 0)
        // gives 255, 128, 0 and so "FF8000".
        int r = Mathf.RoundToInt(Mathf.Clamp01(c.r) * 255f);
        int g = Mathf.RoundToInt(Mathf.Clamp01(c.g) * 255f);
        int b = Mathf.RoundToInt(Mathf.Clamp01(c.b) * 255f);
        return (r << 16 | g << 8 | b).ToString("X6");
    }

    // 给物体加上（或重设）能接收点击的碰撞盒：物体本身是控件时罩住它自己（控件的几何是单位大小，由 localScale 放大），
    // 否则罩住它下一层的各个控件（各自的 localPosition 与 localScale）
    public static void a(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        BoxCollider box = go.GetComponent<BoxCollider>();
        if (box == null)
        {
            box = go.AddComponent<BoxCollider>();
        }
        if (go.GetComponent<UIWidget>() != null)
        {
            box.center = Vector3.zero;
            box.size = new Vector3(1f, 1f, 0f);
            return;
        }
        Transform root = go.transform;
        bool found = false;
        Vector3 min = Vector3.zero;
        Vector3 max = Vector3.zero;
        foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>())
        {
            Transform t = w.transform;
            // GetComponentsInChildren also returns deeper descendants, so this keeps only direct
            // children.
            if (t.parent != root)
            {
                continue;
            }
            // Example: a child at localPosition (10, 0) with localScale (100, 40) spans x -40..60
            // and y -20..20.
            Vector3 half = t.localScale * 0.5f;
            Vector3 lo = t.localPosition - half;
            Vector3 hi = t.localPosition + half;
            min = found ? Vector3.Min(min, lo) : lo;
            max = found ? Vector3.Max(max, hi) : hi;
            found = true;
        }
        // With no direct child widget, min and max stay zero and the box is zero-sized at the
        // origin.
        box.center = (min + max) * 0.5f;
        box.size = new Vector3(max.x - min.x, max.y - min.y, 0f);
    }
}
