/*
 * Converts between RGB Color and hue, saturation and brightness: the Color constructor derives hue
 * from whichever channel is largest, and ToColor rebuilds the channels from the hue's
 * sixth-of-a-circle sector.
 */
using UnityEngine;

/// <summary>
/// A colour as hue, saturation and brightness, each from 0 to 1, with alpha.
/// </summary>
[System.Serializable]
public struct HSBColor {
    public float h;
    public float s;
    public float b;
    public float a;

    public HSBColor(float h, float s, float b, float a = 1) {
        this.h = h;
        this.s = s;
        this.b = b;
        this.a = a;
    }

    public HSBColor(Color color) {
        float max = Mathf.Max(color.r, Mathf.Max(color.g, color.b));
        float range = max - Mathf.Min(color.r, Mathf.Min(color.g, color.b));
        h = 0;
        if (range > 0) {
            if (max == color.r) h = (color.g - color.b) / range;
            else if (max == color.g) h = (color.b - color.r) / range + 2;
            else h = (color.r - color.g) / range + 4;
            // Raw hue spans -1 to 5 sixths, and this maps it to 0..1; magenta (1, 0, 1) gives (0 -
            // 1) / 1 = -1, then (-1/6 + 1) % 1 = 5/6.
            h = (h / 6 + 1) % 1;
        }
        s = max > 0 ? range / max : 0;
        b = max;
        a = color.a;
    }

    public Color ToColor() {
        // Wraps any hue, even a negative one, into 0..1 before scaling it to sectors 0..5.
        float sector = (h % 1 + 1) % 1 * 6;
        float f = sector - Mathf.FloorToInt(sector);
        float p = b * (1 - s), q = b * (1 - s * f), t = b * (1 - s * (1 - f));
        switch (Mathf.FloorToInt(sector)) {
            case 0: return new Color(b, t, p, a);
            case 1: return new Color(q, b, p, a);
            case 2: return new Color(p, b, t, a);
            case 3: return new Color(p, q, b, a);
            case 4: return new Color(t, p, b, a);
            default: return new Color(b, p, q, a);
        }
    }
}
