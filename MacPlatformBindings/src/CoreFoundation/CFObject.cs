/*
 * Declares source-generated P/Invoke bindings to CoreFoundation for retaining and releasing CF
 * objects and for reading their type identifiers, all loaded from one framework path.
 */
using System.Runtime.InteropServices;

namespace MacPlatformBindings.CoreFoundation;

public static partial class CFObject
{
    private const string CFLibrary =
        "/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation";

    [LibraryImport(CFLibrary)]
    public static partial void CFRelease(nint cf);

    [LibraryImport(CFLibrary)]
    public static partial nint CFRetain(nint cf);

    [LibraryImport(CFLibrary)]
    public static partial nint CFArrayGetTypeID();

    [LibraryImport(CFLibrary)]
    public static partial nint CFDataGetTypeID();

    [LibraryImport(CFLibrary)]
    public static partial nint CFStringGetTypeID();

    /// <summary>
    /// Compare its result with CFArrayGetTypeID, CFDataGetTypeID or CFStringGetTypeID to tell what
    /// kind of object a handle refers to.
    /// </summary>
    [LibraryImport(CFLibrary)]
    public static partial nint CFGetTypeID(nint cf);
}
