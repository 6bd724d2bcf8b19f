/*
 * Declares Objective-C runtime entry points that take managed strings, marshalled as UTF-8, for
 * looking up classes and selectors, defining classes at run time and reading or writing instance
 * variables by name. The ivar and method calls need the class or object handles the lookup and
 * allocation calls return.
 */
using System.Runtime.InteropServices;

namespace MacPlatformBindings.ObjectiveC;

public static partial class ObjCRuntime
{
    /// <summary>
    /// Returns zero when no class of that name is registered.
    /// </summary>
    [LibraryImport(ObjCLibrary, StringMarshalling = StringMarshalling.Utf8)]
    public static partial IntPtr objc_getClass(string name);

    /// <summary>
    /// Gives the same selector for the same name on every call, registering it the first time.
    /// </summary>
    [LibraryImport(ObjCLibrary, StringMarshalling = StringMarshalling.Utf8)]
    public static partial IntPtr sel_registerName(string name);

    /// <summary>
    /// Returns zero when a class of that name already exists.
    /// </summary>
    [LibraryImport(ObjCLibrary, StringMarshalling = StringMarshalling.Utf8)]
    public static partial IntPtr objc_allocateClassPair(IntPtr superclass, string name, nuint extraBytes);

    /// <summary>
    /// Returns false when the class already has its own method for that selector; types is the
    /// method's type encoding.
    /// </summary>
    [LibraryImport(ObjCLibrary, StringMarshalling = StringMarshalling.Utf8)]
    [return: MarshalAs(UnmanagedType.U1)]
    public static partial bool class_addMethod(IntPtr cls, IntPtr selector, IntPtr imp, string types);

    /// <summary>
    /// Only between objc_allocateClassPair and objc_registerClassPair. Alignment is log2 of the bytes.
    /// </summary>
    [LibraryImport(ObjCLibrary, StringMarshalling = StringMarshalling.Utf8)]
    [return: MarshalAs(UnmanagedType.U1)]
    public static partial bool class_addIvar(IntPtr cls, string name, nuint size, byte alignment, string types);

    /// <summary>
    /// Returns the ivar it set, or zero when the object has no ivar of that name.
    /// </summary>
    [LibraryImport(ObjCLibrary, StringMarshalling = StringMarshalling.Utf8)]
    public static partial IntPtr object_setInstanceVariable(IntPtr obj, string name, IntPtr value);

    [LibraryImport(ObjCLibrary, StringMarshalling = StringMarshalling.Utf8)]
    public static partial IntPtr object_getInstanceVariable(IntPtr obj, string name, out IntPtr value);

    [LibraryImport(SafeLib, StringMarshalling = StringMarshalling.Utf8)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_msgSend_ptr_string(IntPtr receiver, IntPtr selector, string arg1, out IntPtr outResult);
}
