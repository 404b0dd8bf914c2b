/*
 * Converts atlas rectangles between pixel coordinates with y pointing down and normalized texture
 * coordinates with y pointing up, flipping the vertical axis in both directions.
 */
using UnityEngine;

// 图集矩形的坐标换算（与 NGUIMath 的同名换算相同）。
public static class RectMath
{
    // 像素矩形 → 纹理坐标（0..1，y 向上）
    public static Rect ConvertToTexCoords(Rect rect, int width, int height)
    {
        Rect final = rect;
        // A zero width or height returns the rectangle unchanged instead of dividing by zero;
        // otherwise a pixel rect of x 0..64 and y 0..32 in a 256x128 atlas gives x 0..0.25 and y
        // 0.75..1.
        if (width != 0f && height != 0f)
        {
            final.xMin = rect.xMin / width;
            final.xMax = rect.xMax / width;
            // The new yMin comes from the pixel yMax, because flipping the axis swaps the lower
            // and upper edges.
            final.yMin = 1f - rect.yMax / height;
            final.yMax = 1f - rect.yMin / height;
        }
        return final;
    }

    // 反向：纹理坐标 → 像素矩形（y 向下），round 时取整到像素
    public static Rect ConvertToTexCoords(Rect rect, int width, int height, bool round)
    {
        // Despite the shared name, this overload converts the other way: x 0..0.25 and y 0.75..1
        // in a 256x128 atlas give back x 0..64 and y 0..32.
        Rect final = rect;
        if (round)
        {
            final.xMin = Mathf.RoundToInt(rect.xMin * width);
            final.xMax = Mathf.RoundToInt(rect.xMax * width);
            final.yMin = Mathf.RoundToInt((1f - rect.yMax) * height);
            final.yMax = Mathf.RoundToInt((1f - rect.yMin) * height);
        }
        else
        {
            final.xMin = rect.xMin * width;
            final.xMax = rect.xMax * width;
            final.yMin = (1f - rect.yMax) * height;
            final.yMax = (1f - rect.yMin) * height;
        }
        return final;
    }
}
