/*
 * Checks the private ICU-to-.NET date pattern conversion, reached through reflection.
 */
using System.Reflection;
using MacPlatformBindings.Foundation;
using Xunit;

namespace Tests.Mac;

public class FoundationTests
{
    [Fact]
    public void IcuTimePatternsBecomeDotNetPatterns()
    {
        // The converter is private and static, so it is fetched by reflection and wrapped in a
        // local helper. The ICU marker "a" becomes "tt" wherever it stands, spacing including the
        // narrow no-break space is kept, and patterns without "a" pass through unchanged.
        var convert = typeof(NSDateFormatter).GetMethod("ConvertIcuToNetFormat", BindingFlags.NonPublic | BindingFlags.Static)!;
        string Convert(string icu) => (string)convert.Invoke(null, [icu])!;

        Assert.Equal("h:mm tt", Convert("h:mm a"));
        Assert.Equal("h:mm:ss\u202Ftt", Convert("h:mm:ss\u202Fa"));
        Assert.Equal("h:mmtt", Convert("h:mma"));
        Assert.Equal("tt h:mm", Convert("a h:mm"));
        Assert.Equal("HH:mm", Convert("HH:mm"));
        Assert.Equal("d. MMMM yyyy", Convert("d. MMMM yyyy"));
    }
}
