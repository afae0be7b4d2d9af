/*
 * Returns a copy of a colour with another alpha: Color.red.WithAlpha(0.5f).
 */
using UnityEngine;

public static class ColorExtensions {
	public static Color WithAlpha(this Color color, float alpha) {
		color.a = alpha;
		return color;
	}
}
