using System;

public static class StringUtils
{
    /// <summary>
    /// 0.5 becomes "50%".
    /// </summary>
    public static string FloatToPercent(float value)
    {
        return Math.Round(value * 100) + "%";
    }

    /// <summary>
    /// Trims spaces and line breaks from both ends of s; original is the text s was made from.
    /// </summary>
    public static void DeleteSpaceAndReturnInFrontandBack(ref string s, string original)
    {
        s = s.Trim(' ', '\n', '\r');
    }
}
