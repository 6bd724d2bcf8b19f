using System.Runtime.InteropServices;



using MacPlatformBindings.CoreFoundation;



namespace MacPlatformBindings.Security;

/// <summary>
/// Helpers for querying code-signing information of the running executable via the
/// <c>SecCode</c> / <c>SecCodeCopyPath</c> Security framework APIs.
/// </summary>
public static partial class SecCode
{
    private const string SecurityLibrary = "/System/Library/Frameworks/Security.framework/Security";
    private const string CoreFoundationLibrary = "/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation";

    [LibraryImport(CoreFoundationLibrary)]
    private static partial void CFRelease(nint cf);

    [LibraryImport(CoreFoundationLibrary)]
    private static partial nint CFURLCopyFileSystemPath(nint url, long pathStyle);

    [LibraryImport(SecurityLibrary)]
    private static partial int SecCodeCopySelf(uint flags, out nint self);

    [LibraryImport(SecurityLibrary)]
    private static partial int SecCodeCopyPath(nint code, uint flags, out nint path);

    /// <summary>
    /// Returns the path of the running process's enclosing code bundle (the <c>.app</c> bundle
    /// containing this executable), per <c>SecCodeCopySelf</c> + <c>SecCodeCopyPath</c>.
    /// Returns null on failure.
    /// </summary>
    public static string? GetSignedBundlePath()
    {
        // Each Copy result is owned here and released in a nested finally, innermost first, so
        // every early return still frees what was already obtained.
        if (SecCodeCopySelf(0, out var codeSelf) != 0 || codeSelf == nint.Zero) return null;
        try
        {
            if (SecCodeCopyPath(codeSelf, 0, out var urlRef) != 0 || urlRef == nint.Zero) return null;
            try
            {
                var cfPath = CFURLCopyFileSystemPath(urlRef, 0L); // kCFURLPOSIXPathStyle
                if (cfPath == nint.Zero) return null;
                try
                {
                    // The managed string is built before cfPath is released in the finally block.
                    return CFString.ToManaged(cfPath);
                }
                finally
                {
                    CFRelease(cfPath);
                }
            }
            finally
            {
                CFRelease(urlRef);
            }
        }
        finally
        {
            CFRelease(codeSelf);
        }
    }
}
