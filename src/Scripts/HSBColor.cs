/*
 * Converts between RGB colours and hue, saturation and brightness, with alpha carried over
 * unchanged. FromColor takes the largest channel as brightness and the spread over it as
 * saturation; ToColor rebuilds the channels from the sixth of the hue circle.
 */
using UnityEngine;

// hue, saturation, brightness (0..1 each) and alpha of a colour
public struct HSBColor
{
    public float h;
    public float s;
    public float b;
    public float a;

    public static HSBColor FromColor(Color color)
    {
        float max = Mathf.Max(color.r, Mathf.Max(color.g, color.b));
        float min = Mathf.Min(color.r, Mathf.Min(color.g, color.b));
        float dif = max - min;

        float hue = 0f;
        if (dif > 0f)
        {
            // Example: (1, 0.5, 0) has red as its largest channel and dif 1, giving hue 0.5/6 ≈
            // 0.083, saturation 1 and brightness 1.
            if (max == color.r)
                hue = (color.g - color.b) / dif;
            else if (max == color.g)
                hue = (color.b - color.r) / dif + 2f;
            else
                hue = (color.r - color.g) / dif + 4f;

            hue /= 6f;
            // When red is largest and blue is above green the value is negative, so it is wrapped
            // into 0..1.
            if (hue < 0f)
                hue += 1f;
        }

        HSBColor hsb = new HSBColor();
        hsb.h = hue;
        hsb.s = max > 0f ? dif / max : 0f;
        hsb.b = max;
        hsb.a = color.a;
        return hsb;
    }

    public Color ToColor()
    {
        // Repeat wraps any hue, negative or 1 and above, into 0..1 before scaling it to six
        // sectors.
        float hue = Mathf.Repeat(h, 1f) * 6f;
        int sector = Mathf.FloorToInt(hue) % 6;
        float f = hue - Mathf.FloorToInt(hue);

        float p = b * (1f - s);
        float q = b * (1f - s * f);
        float t = b * (1f - s * (1f - f));

        switch (sector)
        {
            case 0: return new Color(b, t, p, a);
            case 1: return new Color(q, b, p, a);
            case 2: return new Color(p, b, t, a);
            case 3: return new Color(p, q, b, a);
            case 4: return new Color(t, p, b, a);
            default: return new Color(b, p, q, a);
        }
    }
}
