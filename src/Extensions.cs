using System.Collections;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public static class Extensions
{
    /// <summary>
    /// Parses a whole number. Bad text is logged with its context and gives 0.
    /// </summary>
    public static int ToInt(this string s, string context)
    {
        int value;
        if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            return value;
        Debug.Log("Not a whole number: \"" + s + "\" (" + context + ")");
        return 0;
    }

    public static float ToFloat(this string s, string context)
    {
        float value;
        if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            return value;
        Debug.Log("Not a number: \"" + s + "\" (" + context + ")");
        return 0f;
    }

    public static int ToPowerOf(this int b, int n)
    {
        int result = 1;
        for (int i = 0; i < n; i++)
            result *= b;
        return result;
    }

    /// <summary>
    /// Trims the text, splits it and trims each part.
    /// </summary>
    public static string[] TrimSplit(this string s, char separator)
    {
        string[] parts = s.Trim().Split(separator);
        for (int i = 0; i < parts.Length; i++)
            parts[i] = parts[i].Trim();
        return parts;
    }

    /// <summary>
    /// Reads "#RRGGBB".
    /// </summary>
    public static Color ToColor(this string hex)
    {
        int rgb = int.Parse(hex.TrimStart('#'), NumberStyles.HexNumber);
        return new Color((rgb >> 16 & 255) / 255f, (rgb >> 8 & 255) / 255f, (rgb & 255) / 255f);
    }

    public static void SetPositionX(this Transform t, float x)
    {
        t.position = new Vector3(x, t.position.y, t.position.z);
    }

    /// <summary>
    /// Moves the fill amount from one value to another over real seconds, so slow motion does not
    /// slow it.
    /// </summary>
    public static IEnumerator fillRateCoroutine(this Image image, float from, float to, float seconds)
    {
        for (float t = 0; t < seconds; t += Time.unscaledDeltaTime)
        {
            image.fillAmount = Mathf.Lerp(from, to, t / seconds);
            yield return null;
        }
        image.fillAmount = to;
    }
}
