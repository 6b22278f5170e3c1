using System.Globalization;
using UnityEngine;

/// <summary>
/// Colours written as hex strings.
/// </summary>
public static class HexColor
{
    /// <summary>
    /// The colour of an "RRGGBBAA" string.
    /// </summary>
    public static Color HexToColor(string hex)
    {
        byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
        byte a = byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber);
        return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
    }
}
