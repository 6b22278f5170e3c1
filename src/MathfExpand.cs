using System;

/// <summary>
/// Arithmetic on large numbers kept as a float mantissa and an int unit index, each index step a
/// factor of 1000 (the unit names are the Config/CompanyData rows): 2.5 at index 2 is 2,500,000.
/// A normalised number has a mantissa from 1 to below 1000, or below 1000 at index 0. The
/// methods that give a new index leave it in a static field (ADDIndex, MathfSUBIndex,
/// MathfForIndex), which the caller reads straight after the call.
/// </summary>
public static class MathfExpand
{
    private const double UNIT = 1000.0;

    public static int ADDIndex;
    public static int MathfSUBIndex;
    public static int MathfForIndex;

    /// <summary>
    /// a + b, normalised; the index goes to ADDIndex.
    /// </summary>
    public static float ADD(float a, int aIndex, float b, int bIndex)
    {
        int index = Math.Max(aIndex, bIndex);
        return Normalise(InUnit(a, aIndex, index) + InUnit(b, bIndex, index), index, out ADDIndex);
    }

    /// <summary>
    /// a - b, normalised; the index goes to MathfSUBIndex. A result below 0 is left negative at
    /// index 0, for CheckNum to clear.
    /// </summary>
    public static float SUB(float a, int aIndex, float b, int bIndex)
    {
        int index = Math.Max(aIndex, bIndex);
        return Normalise(InUnit(a, aIndex, index) - InUnit(b, bIndex, index), index, out MathfSUBIndex);
    }

    /// <summary>
    /// A result that fell below zero becomes 0.
    /// </summary>
    public static float CheckNum(float value, int index)
    {
        return value < 0f || index < 0 ? 0f : value;
    }

    /// <summary>
    /// True when a is at least b.
    /// </summary>
    public static bool Compare(float a, int aIndex, float b, int bIndex)
    {
        int index = Math.Max(aIndex, bIndex);
        return InUnit(a, aIndex, index) >= InUnit(b, bIndex, index);
    }

    /// <summary>
    /// The value counted in the unit of targetIndex.
    /// </summary>
    public static float CompareMax(float value, int index, int targetIndex)
    {
        return (float)InUnit(value, index, targetIndex);
    }

    /// <summary>
    /// The index once the mantissa is brought below 1000; AsFloat gives that mantissa.
    /// </summary>
    public static int GetIndex(float value, int index)
    {
        while (Math.Abs(value) >= UNIT)
        {
            value = (float)(value / UNIT);
            index++;
        }
        return index;
    }

    public static float AsFloat(float value)
    {
        while (Math.Abs(value) >= UNIT)
        {
            value = (float)(value / UNIT);
        }
        return value;
    }

    /// <summary>
    /// The value normalised in both directions; the index goes to MathfForIndex.
    /// </summary>
    public static float AsForFloat(this float value, int index)
    {
        return Normalise(value, index, out MathfForIndex);
    }

    private static double InUnit(float value, int index, int targetIndex)
    {
        return value * Math.Pow(UNIT, index - targetIndex);
    }

    private static float Normalise(double value, int index, out int newIndex)
    {
        if (value <= 0.0)
        {
            newIndex = 0;
            return (float)(value * Math.Pow(UNIT, index));
        }
        while (value >= UNIT)
        {
            value /= UNIT;
            index++;
        }
        while (value < 1.0 && index > 0)
        {
            value *= UNIT;
            index--;
        }
        float mantissa = (float)value;
        // Rounding to float can bring 999.99995 up to 1000.
        if (mantissa >= UNIT)
        {
            mantissa = (float)(mantissa / UNIT);
            index++;
        }
        newIndex = index;
        return mantissa;
    }
}
