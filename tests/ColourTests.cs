/*
 * Checks HSVUtil in both directions. Colours go to hue in degrees and saturation and value from 0
 * to 1, then back to RGB with the given alpha, for primaries, grey, black and a mixed colour.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ColourTests
{
    [Theory]
    [InlineData(1f, 0f, 0f, 0, 1, 1)]
    [InlineData(0f, 1f, 0f, 120, 1, 1)]
    [InlineData(0f, 0f, 1f, 240, 1, 1)]
    [InlineData(0.5f, 0.5f, 0.5f, 0, 0, 127 / 255.0)]
    [InlineData(0f, 0f, 0f, 0, 0, 0)]
    public void RgbToHsvAndBack(float r, float g, float b, double h, double s, double v)
    {
        HsvColor hsv = HSVUtil.ConvertRgbToHsv(new Color(r, g, b));
        Assert.Equal(h, hsv.H, 3);
        Assert.Equal(s, hsv.S, 3);
        Assert.Equal(v, hsv.V, 3);
        // The integer overload, given the same channels truncated to bytes, must give the same
        // hue.
        HsvColor raw = HSVUtil.ConvertRgbToHsv((int)(r * 255), (int)(g * 255), (int)(b * 255));
        Assert.Equal(hsv.H, raw.H, 6);

        Color back = HSVUtil.ConvertHsvToRgb(hsv.H, hsv.S, hsv.V, 0.5f);
        // Expected channels are truncated to whole byte steps, matching the 127 case above.
        Assert.Equal((int)(r * 255) / 255.0, back.r, 3);
        Assert.Equal((int)(g * 255) / 255.0, back.g, 3);
        Assert.Equal((int)(b * 255) / 255.0, back.b, 3);
        Assert.Equal(0.5f, back.a);
    }

    [Fact]
    public void MixedColourRoundTripsAndNormalizesHue()
    {
        HsvColor hsv = HSVUtil.ConvertRgbToHsv(new Color(0.2f, 0.4f, 0.6f));
        // For (0.2, 0.4, 0.6) blue is highest and red lowest, giving a hue of 210. normalizedH is
        // 210/360, about 0.583.
        Assert.Equal(210, hsv.H, 3);
        Assert.Equal(210 / 360f, hsv.normalizedH, 5);
        Color back = HSVUtil.ConvertHsvToRgb(hsv.H, hsv.S, hsv.V, 1f);
        Assert.Equal(0.2f, back.r, 2);
        Assert.Equal(0.4f, back.g, 2);
        Assert.Equal(0.6f, back.b, 2);
    }
}
