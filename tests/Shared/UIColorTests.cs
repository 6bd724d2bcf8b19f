/*
 * Checks UIColor tinting, mixing and lightness against Avalonia colours, converting between the
 * two.
 */
using Avalonia.Media;
using QuaneniaSoftware.UI.Avalonia.Media;
using Xunit;

namespace Tests.Shared;

public class UIColorTests
{
    [Fact]
    public void TintTakesTheHueOfTheTintAndKeepsLightnessAndAlpha()
    {
        var gray = Color.FromArgb(200, 128, 128, 128);
        // The tint takes red's hue while lightness and alpha stay the same, so red ends above
        // green, and green equals blue.
        UIColor tinted = gray.ToUIColor().Tint(Colors.Red);
        Color result = tinted;

        Assert.Equal(gray.ToUIColor().HslLightness, tinted.HslLightness, 2);
        Assert.Equal(200, result.A);
        Assert.True(result.R > result.G && result.G == result.B);

        // Tinting by the color's own hue gives the color back.
        Color red = Color.FromRgb(200, 40, 40);
        // Tinting a colour with its own hue must give the exact same RGB back.
        Assert.Equal(red, (Color)red.ToUIColor().Tint(red).ToRgb());
    }

    [Fact]
    public void MixInterpolatesEveryComponentAndLightnessRoundTrips()
    {
        var from = Color.FromArgb(255, 0, 0, 0);
        var to = Color.FromArgb(55, 200, 100, 50).ToUIColor();

        Assert.Equal(from, (Color)UIColor.FromMix(from, to, 0));
        Assert.Equal((Color)to, (Color)UIColor.FromMix(from, to, 1));
        // At 0.5 every channel is halfway: alpha (255+55)/2 = 155, and red, green and blue 100,
        // 50, 25.
        Assert.Equal(Color.FromArgb(155, 100, 50, 25), (Color)UIColor.FromMix(from, to, 0.5));

        var color = UIColor.FromOklch(0.6, 0.1, 250);
        color.HslLightness *= 0.5;
        var lightness = color.HslLightness;
        // Writing back the lightness just read must keep it to six decimal places.
        color.HslLightness = lightness;
        Assert.Equal(lightness, color.HslLightness, 6);
        // The hue derived from a string is the same on every call.
        Assert.Equal(UIColor.GetHueFromString("John Smith"), UIColor.GetHueFromString("John Smith"));
    }
}
