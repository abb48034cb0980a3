/*
 * Returns a copy of the color with its alpha set to value.
 */
using UnityEngine;

public static class ColorUtils
{
    public static Color SetAlpha(this Color color, float value)
    {
        color.a = value;
        return color;
    }
}
