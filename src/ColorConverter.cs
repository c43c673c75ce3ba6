/*
 * Converts a Color to #RRGGBB text and back; alpha is dropped one way and set to 1 the other.
 */
using UnityEngine;

public static class ColorConverter
{
    public static string ColorToHex(Color color)
    {
        return "#" + ToHex(color.r) + ToHex(color.g) + ToHex(color.b);
    }

    public static Color HexToColor(string hex)
    {
        // #FF8000 gives 0xFF8000, so the color (1, 0.502, 0).
        int rgb = System.Convert.ToInt32(hex.Substring(1), 16);
        return new Color((rgb >> 16 & 255) / 255f, (rgb >> 8 & 255) / 255f, (rgb & 255) / 255f);
    }

    static string ToHex(float component)
    {
        return Mathf.RoundToInt(component * 255).ToString("X2");
    }
}
