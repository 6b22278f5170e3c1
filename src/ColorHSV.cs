using UnityEngine;

/// <summary>
/// Colours picked between a start and an end colour through hue, saturation and value.
/// </summary>
public static class ColorHSV
{
    public static Color m_StartColor;
    public static Color m_EndColor;

    /// <summary>
    /// A random colour between m_StartColor and m_EndColor: hue, saturation and value are each
    /// taken at the same random point between the two.
    /// </summary>
    public static Color StartHSV()
    {
        float h1, s1, v1, h2, s2, v2;
        Color.RGBToHSV(m_StartColor, out h1, out s1, out v1);
        Color.RGBToHSV(m_EndColor, out h2, out s2, out v2);
        float t = Random.value;
        return Color.HSVToRGB(Mathf.Lerp(h1, h2, t), Mathf.Lerp(s1, s2, t), Mathf.Lerp(v1, v2, t));
    }
}
