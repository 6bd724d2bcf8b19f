/*
 * Checks wrapping of Objective-C handles without a runtime, and how ObjCException builds its
 * message.
 */
using MacPlatformBindings.ObjectiveC;
using Xunit;

namespace Tests.Mac;

public class ObjectiveCTests
{
    /// <summary>
    /// Probe has only a private handle constructor, so FromProperty must be able to use non-public
    /// constructors.
    /// </summary>
    private sealed class Probe : NSObject
    {
        private Probe(nint handle, bool ownsHandle) : base(handle, ownsHandle) { }
    }

    [Fact]
    public void PropertyResultsAreWrappedThroughNonPublicConstructorsWithoutOwnership()
    {
        // A zero handle wraps to null, and the helper methods also accept a null reference.
        Assert.Null(NSObject.FromProperty<Probe>(0));
        Assert.Null(NSObject.Wrap(0));
        Assert.False(((NSObject?)null).IsUsable());
        Assert.Equal(0, ((NSObject?)null).SafeHandle());

        var probe = NSObject.FromProperty<Probe>(0x1234)!;
        Assert.True(probe.IsUsable());
        Assert.Equal(0x1234, probe.SafeHandle());
        // Not owned: Dispose sends no release (there is no Objective-C runtime here to send it to).
        probe.Dispose();
        // After Dispose the wrapper reports itself unusable even though it sent no release.
        Assert.False(probe.IsUsable());
    }

    [Fact]
    public void ExceptionMessageUsesWhatTheRuntimeReported()
    {
        // The message takes the name and reason when both are present, otherwise whichever one is
        // present, and otherwise a fixed text.
        Assert.Equal("NSRangeException: index 3 beyond bounds", new ObjCException("NSRangeException", "index 3 beyond bounds", "").Message);
        Assert.Equal("Objective-C exception: NSGenericException", new ObjCException("NSGenericException", "", "").Message);
        Assert.Equal("bad value", new ObjCException("", "bad value", "").Message);
        Assert.Equal("An Objective-C exception occurred", new ObjCException("", "", "").Message);
        // ToString appends the reported call stack under its own heading.
        Assert.EndsWith("ObjC Call Stack:\n0 CoreFoundation", new ObjCException("N", "R", "0 CoreFoundation").ToString());
    }
}
