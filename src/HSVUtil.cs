/*
 * Converts between RGB and HSV. H is in degrees, 0–360, while S and V are 0–1. HsvColor carries
 * the result and exposes H scaled to 0–1.
 */
using System;
using UnityEngine;

public static class HSVUtil
{
    public static HsvColor ConvertRgbToHsv(Color color)
    {
        // Channels are truncated to whole numbers 0–255, and green is passed second and blue
        // third.
        return ConvertRgbToHsv((int)(color.r * 255), (int)(color.g * 255), (int)(color.b * 255));
    }

    /// <summary>
    /// The hue branches work from that argument order, and the final 360 - h turns the result into
    /// the usual hue. Example: pure red (255,0,0) gives h = 0. That becomes 360 after the &lt;= 0
    /// step, and 360 - 360 = 0, with S = 1 and V = 1. Pure green reaches the third branch with h =
    /// 240, giving H = 120.
    /// </summary>
    public static HsvColor ConvertRgbToHsv(double r, double b, double g)
    {
        double delta, min;
        double h=0, s, v;

        min = Math.Min(Math.Min(r, g), b);
        v = Math.Max(Math.Max(r, g), b);
        delta = v - min;

        if (v == 0.0)
            s = 0;
        else
            s = delta / v;

        // A grey has no saturation; h = 360 here makes H = 0.
        if (s == 0)
            h = 360;
        else
        {
            if (r == v)
                h = (g - b) / delta;
            else if (g == v)
                h = 2 + (b - r) / delta;
            else if (b == v)
                h = 4 + (r - g) / delta;

            h *= 60;

            if (h <= 0.0)
            {
                h += 360;
            }
        }

        return new HsvColor
        {
            H = 360.0f - h,
            S = s,
            V = v / 255.0f
        };
    }

    /// <summary>
    /// Takes h in degrees, with 360 treated as 0, and s and v in 0–1, since v becomes a channel
    /// directly. Local b feeds Color's green argument and local g its blue. Example: h = 120, s =
    /// 1, v = 1 gives i = 2, f = 0 and p = t = 0, so the result is pure green.
    /// </summary>
    public static Color ConvertHsvToRgb(double h, double s, double v, float alpha)
    {
        double r=0;
        double b=0;
        double g=0;

        if (s == 0)
        {
            r = v;
            b = v;
            g = v;
        }
        else
        {
            if (h == 360)
                h = 0;
            else
                h = h / 60;

            var i = (int) h;
            var f = h - i;

            var p = v * (1 - s);
            var q = v * (1 - s*f);
            var t = v * (1 - s*(1 - f));

            switch (i)
            {
                case 0:
                    r = v;
                    b = t;
                    g = p;
                    break;
                case 1:
                    r = q;
                    b = v;
                    g = p;
                    break;
                case 2:
                    r = p;
                    b = v;
                    g = t;
                    break;
                case 3:
                    r = p;
                    b = q;
                    g = v;
                    break;
                case 4:
                    r = t;
                    b = p;
                    g = v;
                    break;
                // Covers the last sector, 300 up to 360 degrees.
                default:
                    r = v;
                    b = p;
                    g = q;
                    break;
            }
        }

        return new Color(((float) r), ((float) b), ((float) g), alpha);
    }
}

public struct HsvColor
{
    public double H;
    public double S;
    public double V;

    public HsvColor(double h, double s, double v)
    {
        H = h;
        S = s;
        V = v;
    }

    /// <summary>
    /// Maps H from 0–360 to 0–1, and the setter scales back.
    /// </summary>
    public float normalizedH
    {
        get { return ((float) H/360.0f); }
        set { H = value*360.0; }
    }

    public float normalizedS
    {
        get { return ((float) S); }
        set { S = value; }
    }

    public float normalizedV
    {
        get { return ((float) V); }
        set { V = value; }
    }

    /// <summary>
    /// Prints each component to two decimals inside braces.
    /// </summary>
    public override string ToString()
    {
        return "{" + H.ToString("f2") + "," + S.ToString("f2") + "," + V.ToString("f2") + "}";
    }
}
