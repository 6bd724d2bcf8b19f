using MacPlatformBindings.AppKit;
using Xunit;

namespace Tests.Mac;

public class AppKitTests
{
    [Fact]
    public void FontWeightsBecomeAppKitWeights()
    {
        Assert.Equal(0.23d, NSFontWeights.ToDouble(NSFontWeight.Medium));
        Assert.Equal(-0.8d, NSFontWeights.ToDouble(NSFontWeight.UltraLight));
        Assert.Equal(0.62d, NSFontWeights.ToDouble(NSFontWeight.Black));
        // The raw value 5 is expected to give zero.
        Assert.Equal(0d, NSFontWeights.ToDouble((NSFontWeight)5));
    }
}
