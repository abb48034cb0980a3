/*
 * Maps ids 2 to 8 to fixed opaque colours built from 0–255 channel values. Any other id, including
 * null, yields new Color(), with all four channels zero, so it is fully transparent.
 */
using UnityEngine;

public class PieceUtils
{
	public static Color ConvertIdToColor(int? color)
	{
		if (color == 2) return new Color(0.0f / 255f, 0.0f / 255f, 255f / 255f);
		if (color == 3) return new Color(128f / 255f, 0f / 255f, 255f / 255f);
		if (color == 4) return new Color(133f / 255f, 133f / 255f, 133f / 255f);
		if (color == 5) return new Color(0f / 255f, 255f / 255f, 0f / 255f);
		if (color == 6) return new Color(255f / 255f, 165f / 255f, 0f / 255f);
		if (color == 7) return new Color(255f / 255f, 0f / 255f, 0f / 255f);
		if (color == 8) return new Color(255f / 255f, 255f / 255f, 0f / 255f);
		return new Color();
	}
}
