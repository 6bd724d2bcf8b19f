/*
 * Checks that structs handed to native code have the sizes and field offsets the C side expects.
 */
using System.Runtime.InteropServices;
using MacPlatformBindings.CoreGraphics;
using MacPlatformBindings.Darwin;
using MacPlatformBindings.Foundation;
using Xunit;

namespace Tests.Mac;

public class NativeLayoutTests
{
    /// <summary>
    /// Marshal.OffsetOf gives the byte offset of a field in the marshalled layout.
    /// </summary>
    private static int Offset<T>(string field) => (int)Marshal.OffsetOf<T>(field);

    [Fact]
    public void StructsPassedToNativeCodeMatchTheirCLayouts()
    {
        Assert.Equal(16, Marshal.SizeOf<NSRange>());
        Assert.Equal(32, Marshal.SizeOf<CGRect>());
        // Size follows a 16-byte origin, so it starts at byte 16.
        Assert.Equal(16, Offset<CGRect>(nameof(CGRect.Size)));

        Assert.Equal(48, Marshal.SizeOf<MachTaskBasicInfo>());
        Assert.Equal(24, Offset<MachTaskBasicInfo>(nameof(MachTaskBasicInfo.user_time_seconds)));
        Assert.Equal(44, Offset<MachTaskBasicInfo>(nameof(MachTaskBasicInfo.suspend_count)));

        // VmStatistics64 must marshal to 152 bytes in total.
        Assert.Equal(38 * 4, Marshal.SizeOf<VmStatistics64>());
        Assert.Equal(136, Offset<VmStatistics64>(nameof(VmStatistics64.external_page_count)));
        Assert.Equal(144, Offset<TaskVmInfo>(nameof(TaskVmInfo.phys_footprint)));
    }
}
