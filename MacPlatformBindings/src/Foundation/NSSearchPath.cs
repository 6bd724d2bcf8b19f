using System.Runtime.InteropServices;

using MacPlatformBindings.ObjectiveC;

namespace MacPlatformBindings.Foundation;

/// <summary>
/// Provides access to NSSearchPathForDirectoriesInDomains.
/// </summary>
public static partial class NSSearchPath
{
    private const string FoundationLib = "/System/Library/Frameworks/Foundation.framework/Foundation";

    /// <summary>
    /// Searches for directories in the domains specified by the mask.
    /// </summary>
    /// <param name="directory">The directory type to search for.</param>
    /// <param name="domain">The domain to search in.</param>
    /// <param name="expandTilde">Whether to expand the tilde (~) to the home directory.</param>
    /// <returns>An array of directory paths.</returns>
    public static unsafe string[] GetDirectories(NSSearchPathDirectory directory, NSSearchPathDomain domain, bool expandTilde = true)
    {
        var arrayPtr = NSSearchPathForDirectoriesInDomains((nuint)directory, (nuint)domain, expandTilde);

        if (arrayPtr == IntPtr.Zero)
        {
            return [];
        }

        var count = ObjCRuntime.objc_msgSend_nint(arrayPtr, (nint)new Selector("count"));

        if (count == 0)
        {
            return [];
        }

        var objectAtIndexSel = new Selector("objectAtIndex:");
        var result = new string[count];

        for (nint i = 0; i < count; i++)
        {
            var stringPtr = ObjCRuntime.objc_msgSend_IntPtr_nint(arrayPtr, (nint)objectAtIndexSel, i);
            result[i] = NSString.ToManaged(stringPtr) ?? string.Empty;
        }

        return result;
    }

    [LibraryImport(FoundationLib)]
    private static partial nint NSSearchPathForDirectoriesInDomains(
        nuint directory,
        nuint domainMask,
        [MarshalAs(UnmanagedType.U1)] bool expandTilde);
}
