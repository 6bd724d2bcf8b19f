/*
 * Wraps the macOS Objective-C runtime for managed code. A few direct libobjc imports handle class
 * lookup, class swapping, class registration and autorelease pools, and a large family of typed
 * message-send wrappers handles method calls. Each wrapper passes the receiver, selector and
 * arguments to the helper entry point whose native signature matches its types. That entry returns
 * true on success and writes any method result through an out parameter; on false, the wrapper
 * gets the recorded exception name, reason and call stack through CreateObjCException and throws.
 * Because every helper entry has a fixed signature, callers must pick the wrapper whose argument
 * and return types match the selector's declaration exactly.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using MacPlatformBindings.CoreGraphics;

namespace MacPlatformBindings.ObjectiveC;

/// <summary>
/// Core Objective-C runtime bindings and message sending helpers.
/// </summary>
public static partial class ObjCRuntime
{
    /// <summary>
    /// The system Objective-C runtime library on macOS. Functions imported from it are called
    /// directly and return raw runtime values with no failure flag, so nothing bound through it
    /// raises ObjCException.
    /// </summary>
    private const string ObjCLibrary = "libobjc.A.dylib";
    /// <summary>
    /// Given without a path or extension, so .NET native library probing locates it. Every pp_
    /// entry point in this class is bound to this library.
    /// </summary>
    private const string SafeLib = "libPPObjCHelper";
    #region Exception Helper

    /// <summary>
    /// Reports a flag from the helper as a single byte. LibraryImport needs explicit marshalling
    /// for bool, and U1 matches a one-byte C bool rather than the four-byte default.
    /// </summary>
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_has_exception();

    /// <summary>
    /// The three exception getters return pointers to UTF-8 C strings. The managed side only copies
    /// the text and frees nothing, so that memory stays under native control.
    /// </summary>
    [System.Runtime.InteropServices.DllImport(SafeLib, EntryPoint = "pp_get_exception_name", ExactSpelling = true)]
    private static extern IntPtr pp_get_exception_name();

    [System.Runtime.InteropServices.DllImport(SafeLib, EntryPoint = "pp_get_exception_reason", ExactSpelling = true)]
    private static extern IntPtr pp_get_exception_reason();

    /// <summary>
    /// The call stack may come back as a null pointer, which Marshal.PtrToStringUTF8 turns into a
    /// null string.
    /// </summary>
    [System.Runtime.InteropServices.DllImport(SafeLib, EntryPoint = "pp_get_exception_callstack", ExactSpelling = true)]
    private static extern IntPtr pp_get_exception_callstack();

    /// <summary>
    /// Builds the managed exception for a failed send. Each wrapper calls it only on its failure
    /// path, right after the helper returned false, so the getters are read for that failed call
    /// before any further send on the same thread.
    /// </summary>
    private static ObjCException CreateObjCException()
    {
        // Name and reason are treated as always present, and the null-forgiving operator only
        // silences the nullable warning. Only the call stack is allowed to reach ObjCException as
        // null.
        var name = Marshal.PtrToStringUTF8(pp_get_exception_name())!;
        var reason = Marshal.PtrToStringUTF8(pp_get_exception_reason())!;
        var callstack = Marshal.PtrToStringUTF8(pp_get_exception_callstack());
        return new ObjCException(name, reason, callstack);
    }

    #endregion
    /// <summary>
    /// Returns a pointer to the class name as a C string, not a managed string; the caller has to
    /// convert it, for example with Marshal.PtrToStringUTF8.
    /// </summary>
    [System.Runtime.InteropServices.DllImport(ObjCLibrary, EntryPoint = "class_getName", ExactSpelling = true)]
    public static extern IntPtr class_getName(IntPtr cls);

    /// <summary>
    /// For an instance this yields its class; for a class object it yields the metaclass, and for
    /// nil it yields zero.
    /// </summary>
    [System.Runtime.InteropServices.DllImport(ObjCLibrary, EntryPoint = "object_getClass", ExactSpelling = true)]
    public static extern IntPtr object_getClass(IntPtr obj);

    /// <summary>
    /// Replaces the class of an existing instance and returns the class it had before. The new
    /// class must match the old one in memory layout.
    /// </summary>
    [System.Runtime.InteropServices.DllImport(ObjCLibrary, EntryPoint = "object_setClass", ExactSpelling = true)]
    public static extern IntPtr object_setClass(IntPtr obj, IntPtr cls);

    /// <summary>
    /// Push and pop bracket a region in which autoreleased objects are collected. Push returns an
    /// opaque token that must be handed back to pop.
    /// </summary>
    [System.Runtime.InteropServices.DllImport(ObjCLibrary, EntryPoint = "objc_autoreleasePoolPush", ExactSpelling = true)]
    public static extern IntPtr objc_autoreleasePoolPush();

    /// <summary>
    /// Popping releases every object autoreleased since the matching push, including objects in any
    /// pools pushed later and not yet popped.
    /// </summary>
    [System.Runtime.InteropServices.DllImport(ObjCLibrary, EntryPoint = "objc_autoreleasePoolPop", ExactSpelling = true)]
    public static extern void objc_autoreleasePoolPop(IntPtr pool);

    /// <summary>
    /// Completes a class pair built at runtime. After this call the class can be instantiated but
    /// can no longer gain instance variables.
    /// </summary>
    [System.Runtime.InteropServices.DllImport(ObjCLibrary, EntryPoint = "objc_registerClassPair", ExactSpelling = true)]
    public static extern void objc_registerClassPair(IntPtr cls);

    /// <summary>
    /// Returns zero for a root class, so a walk up a hierarchy ends when the pointer becomes zero.
    /// </summary>
    [System.Runtime.InteropServices.DllImport(ObjCLibrary, EntryPoint = "class_getSuperclass", ExactSpelling = true)]
    public static extern IntPtr class_getSuperclass(IntPtr cls);
    /// <summary>
    /// Declared without a result flag, so its wrapper cannot detect or translate a native failure.
    /// </summary>
    [System.Runtime.InteropServices.DllImport(SafeLib, EntryPoint = "pp_installScrollWheelMonitor", ExactSpelling = true)]
    private static extern void pp_installScrollWheelMonitor();

    /// <summary>
    /// Ties an autorelease pool to a using block: construction pushes a pool and Dispose pops it.
    /// Pools nest, so disposing in reverse order of creation, as nested using blocks do, keeps the
    /// runtime's pool stack in order.
    /// </summary>
    public readonly struct AutoreleasePool : IDisposable
    {
        /// <summary>
        /// Zero only in a default-initialized value, because default(AutoreleasePool) and array
        /// elements skip the constructor and never push.
        /// </summary>
        private readonly IntPtr _pool;
        public AutoreleasePool() { _pool = objc_autoreleasePoolPush(); }
        /// <summary>
        /// The zero check makes disposing a default value a no-op instead of handing a null token
        /// to the runtime.
        /// </summary>
        public void Dispose() { if (_pool != IntPtr.Zero) objc_autoreleasePoolPop(_pool); }
    }
    /// <summary>
    /// Returns the helper's answer as one byte, with no failure flag and no exception check.
    /// </summary>
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_lastScrollEventWasPrecise();
    /// <summary>
    /// Every pp_msgSend_ entry below shares one contract. The bool result is true when the message
    /// completed and false when the helper recorded an exception, and a method's return value comes
    /// back through the trailing out parameter.
    /// </summary>
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_msgSend_void(IntPtr receiver, IntPtr selector);
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_msgSend_void_ptr(IntPtr receiver, IntPtr selector, IntPtr arg1);
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_msgSend_void_ptr_ptr(IntPtr receiver, IntPtr selector, IntPtr arg1, IntPtr arg2);
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_msgSend_void_ptr_ptr_ptr(IntPtr receiver, IntPtr selector, IntPtr arg1, IntPtr arg2, IntPtr arg3);
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_msgSend_void_ptr_ptr_ptr_ptr(IntPtr receiver, IntPtr selector, IntPtr arg1, IntPtr arg2, IntPtr arg3, IntPtr arg4);
    /// <summary>
    /// Objective-C BOOL is one byte, so bool arguments are marshalled as U1 just like the bool
    /// results.
    /// </summary>
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_msgSend_void_bool(IntPtr receiver, IntPtr selector, [MarshalAs(UnmanagedType.U1)] bool arg1);
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_msgSend_void_bool_ptr(IntPtr receiver, IntPtr selector, [MarshalAs(UnmanagedType.U1)] bool arg1, IntPtr arg2);
    /// <summary>
    /// nint and nuint are pointer-width, matching NSInteger and NSUInteger on 64-bit macOS. A
    /// 32-bit int or uint here would not fit those native parameters.
    /// </summary>
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_msgSend_void_nint(IntPtr receiver, IntPtr selector, nint arg1);
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_msgSend_void_nint_ptr(IntPtr receiver, IntPtr selector, nint arg1, IntPtr arg2);
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_msgSend_void_nuint(IntPtr receiver, IntPtr selector, nuint arg1);
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_msgSend_void_nuint_ptr(IntPtr receiver, IntPtr selector, nuint arg1, IntPtr arg2);
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_msgSend_void_ptr_nint(IntPtr receiver, IntPtr selector, IntPtr arg1, nint arg2);
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_msgSend_void_double(IntPtr receiver, IntPtr selector, double arg1);
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_msgSend_void_float(IntPtr receiver, IntPtr selector, float arg1);
    /// <summary>
    /// The out parameter only matters when the call returns true. On false the wrappers throw
    /// without reading it.
    /// </summary>
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_msgSend_ptr(IntPtr receiver, IntPtr selector, out IntPtr outResult);
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_msgSend_ptr_ptr(IntPtr receiver, IntPtr selector, IntPtr arg1, out IntPtr outResult);
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_msgSend_ptr_ptr_ptr(IntPtr receiver, IntPtr selector, IntPtr arg1, IntPtr arg2, out IntPtr outResult);
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_msgSend_ptr_ptr_ptr_ptr(IntPtr receiver, IntPtr selector, IntPtr arg1, IntPtr arg2, IntPtr arg3, out IntPtr outResult);
    /// <summary>
    /// arg2_ref is passed by reference so the native method can store a pointer through it, and the
    /// wrapper hands that value back to its own caller.
    /// </summary>
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_msgSend_ptr_ptr_ptr_ref(IntPtr receiver, IntPtr selector, IntPtr arg1, ref IntPtr arg2_ref, out IntPtr outResult);
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_msgSend_ptr_bool(IntPtr receiver, IntPtr selector, [MarshalAs(UnmanagedType.U1)] bool arg1, out IntPtr outResult);
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_msgSend_ptr_nint(IntPtr receiver, IntPtr selector, nint arg1, out IntPtr outResult);
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_msgSend_ptr_ptr_nuint(IntPtr receiver, IntPtr selector, IntPtr arg1, nuint arg2, out IntPtr outResult);
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_msgSend_ptr_nuint(IntPtr receiver, IntPtr selector, nuint arg1, out IntPtr outResult);
    /// <summary>
    /// The boolean result also travels as a single byte, here through the out parameter.
    /// </summary>
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_msgSend_bool(IntPtr receiver, IntPtr selector, [MarshalAs(UnmanagedType.U1)] out bool outResult);
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_msgSend_bool_ptr(IntPtr receiver, IntPtr selector, IntPtr arg1, [MarshalAs(UnmanagedType.U1)] out bool outResult);
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_msgSend_bool_ptr_ptr(IntPtr receiver, IntPtr selector, IntPtr arg1, IntPtr arg2, [MarshalAs(UnmanagedType.U1)] out bool outResult);
    /// <summary>
    /// The two ref arguments let the native side write pointers back. arg4 is a fixed 64-bit
    /// unsigned value, not a pointer-width one.
    /// </summary>
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_msgSend_bool_ptr_ptr_ptr_ulong_ptr_ref_ptr_ref(IntPtr receiver, IntPtr selector, IntPtr arg1, IntPtr arg2, IntPtr arg3, ulong arg4, ref IntPtr arg5_ref, ref IntPtr arg6_ref, [MarshalAs(UnmanagedType.U1)] out bool outResult);
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_msgSend_nint(IntPtr receiver, IntPtr selector, out nint outResult);
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_msgSend_nint_ptr(IntPtr receiver, IntPtr selector, nint arg1, out nint outResult);
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_msgSend_nuint(IntPtr receiver, IntPtr selector, out nuint outResult);
    /// <summary>
    /// long and ulong are always 64 bits, unlike nint and nuint, whose width follows the process.
    /// </summary>
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_msgSend_long(IntPtr receiver, IntPtr selector, out long outResult);
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_msgSend_ulong(IntPtr receiver, IntPtr selector, out ulong outResult);
    /// <summary>
    /// double matches CGFloat and NSTimeInterval on 64-bit macOS. The float variant fits only
    /// selectors declared to return a 32-bit float.
    /// </summary>
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_msgSend_double(IntPtr receiver, IntPtr selector, out double outResult);
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_msgSend_float(IntPtr receiver, IntPtr selector, out float outResult);
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_msgSend_int(IntPtr receiver, IntPtr selector, out int outResult);
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_msgSend_ptr_double_bool(IntPtr receiver, IntPtr selector, double arg1, [MarshalAs(UnmanagedType.U1)] bool arg2, out IntPtr outResult);
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_msgSend_ptr_double(IntPtr receiver, IntPtr selector, double arg1, out IntPtr outResult);
    /// <summary>
    /// The four doubles are passed as separate scalar arguments, not as a struct.
    /// </summary>
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_msgSend_ptr_double4(IntPtr receiver, IntPtr selector, double arg1, double arg2, double arg3, double arg4, out IntPtr outResult);
    /// <summary>
    /// The nfloat-named entries carry their value as a double, which is the width of CGFloat on
    /// 64-bit macOS.
    /// </summary>
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_msgSend_ptr_nfloat(IntPtr receiver, IntPtr selector, double arg1, out IntPtr outResult);
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_msgSend_ptr_nfloat_nint(IntPtr receiver, IntPtr selector, double arg1, nint arg2, out IntPtr outResult);
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_msgSend_ptr_nfloat_nfloat(IntPtr receiver, IntPtr selector, double arg1, double arg2, out IntPtr outResult);
    /// <summary>
    /// NSRange travels by value, so the managed Foundation.NSRange layout must match the native
    /// location and length fields exactly.
    /// </summary>
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_msgSend_void_ptr_ptr_NSRange(IntPtr receiver, IntPtr selector, IntPtr arg1, IntPtr arg2, Foundation.NSRange range);
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_msgSend_void_ptr_NSRange(IntPtr receiver, IntPtr selector, IntPtr arg1, Foundation.NSRange range);
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_msgSend_void_nuint_NSRange(IntPtr receiver, IntPtr selector, nuint arg1, Foundation.NSRange range);
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_msgSend_NSRange_ptr(IntPtr receiver, IntPtr selector, IntPtr arg1, out Foundation.NSRange outResult);
    /// <summary>
    /// CGRect, CGPoint and CGSize are passed and returned by value, so their managed layouts must
    /// match the native structs. On 64-bit, a CGRect is four doubles, or 32 bytes.
    /// </summary>
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_msgSend_CGRect(IntPtr receiver, IntPtr selector, out CoreGraphics.CGRect outResult);
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_msgSend_CGRect_ptr(IntPtr receiver, IntPtr selector, IntPtr arg1, out CoreGraphics.CGRect outResult);
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_msgSend_CGPoint(IntPtr receiver, IntPtr selector, out CoreGraphics.CGPoint outResult);
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_msgSend_CGSize(IntPtr receiver, IntPtr selector, out CoreGraphics.CGSize outResult);
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_msgSend_void_CGRect(IntPtr receiver, IntPtr selector, CoreGraphics.CGRect rect);
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_msgSend_void_CGPoint(IntPtr receiver, IntPtr selector, CoreGraphics.CGPoint point);
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_msgSend_void_CGSize(IntPtr receiver, IntPtr selector, CoreGraphics.CGSize size);
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_msgSend_ptr_CGRect(IntPtr receiver, IntPtr selector, CoreGraphics.CGRect rect, out IntPtr outResult);
    /// <summary>
    /// Mixes a by-value rect with one nuint and two pointer arguments in a single native call, in
    /// exactly this order.
    /// </summary>
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_msgSend_ptr_CGRect_nuint_ptr_ptr(IntPtr receiver, IntPtr selector, CoreGraphics.CGRect rect, nuint options, IntPtr owner, IntPtr userInfo, out IntPtr outResult);
    /// <summary>
    /// Takes a point by value plus one pointer and returns a new point by value; the input point is
    /// not written back.
    /// </summary>
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_msgSend_CGPoint_CGPoint_ptr(IntPtr receiver, IntPtr selector, CoreGraphics.CGPoint point, IntPtr view, out CoreGraphics.CGPoint outResult);
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_msgSend_void_CGRect_ptr(IntPtr receiver, IntPtr selector, CoreGraphics.CGRect rect, IntPtr arg);
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_msgSend_ptr_CGSize(IntPtr receiver, IntPtr selector, CoreGraphics.CGSize size, out IntPtr outResult);
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_msgSend_void_CGRect_ptr_nint(IntPtr receiver, IntPtr selector, CoreGraphics.CGRect rect, IntPtr arg, nint narg);
    [LibraryImport(SafeLib)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static partial bool pp_msgSend_ptr_ulong_ptr(IntPtr receiver, IntPtr selector, ulong arg1, IntPtr arg2, out IntPtr outResult);
    /// <summary>
    /// Every wrapper from here on follows one pattern: call the matching pp_ entry, throw
    /// CreateObjCException() if it returns false, and otherwise return the out value if there is
    /// one.
    /// </summary>
    public static void objc_msgSend_void(IntPtr receiver, IntPtr selector)
    {
        if (!pp_msgSend_void(receiver, selector))
        {
            throw CreateObjCException();
        }
    }
    /// <summary>
    /// These overloads differ only in how many pointer arguments follow the selector, from one to
    /// four, and each count maps to its own helper entry.
    /// </summary>
    public static void objc_msgSend_void(IntPtr receiver, IntPtr selector, IntPtr arg1)
    {
        if (!pp_msgSend_void_ptr(receiver, selector, arg1))
        {
            throw CreateObjCException();
        }
    }
    public static void objc_msgSend_void(IntPtr receiver, IntPtr selector, IntPtr arg1, IntPtr arg2)
    {
        if (!pp_msgSend_void_ptr_ptr(receiver, selector, arg1, arg2))
        {
            throw CreateObjCException();
        }
    }
    public static void objc_msgSend_void(IntPtr receiver, IntPtr selector, IntPtr arg1, IntPtr arg2, IntPtr arg3)
    {
        if (!pp_msgSend_void_ptr_ptr_ptr(receiver, selector, arg1, arg2, arg3))
        {
            throw CreateObjCException();
        }
    }
    public static void objc_msgSend_void(IntPtr receiver, IntPtr selector, IntPtr arg1, IntPtr arg2, IntPtr arg3, IntPtr arg4)
    {
        if (!pp_msgSend_void_ptr_ptr_ptr_ptr(receiver, selector, arg1, arg2, arg3, arg4))
        {
            throw CreateObjCException();
        }
    }
    /// <summary>
    /// Names that spell out the argument types after void make clear at the call site which native
    /// signature is used.
    /// </summary>
    public static void objc_msgSend_void_bool(IntPtr receiver, IntPtr selector, bool arg1)
    {
        if (!pp_msgSend_void_bool(receiver, selector, arg1))
        {
            throw CreateObjCException();
        }
    }
    public static void objc_msgSend_void_bool_IntPtr(IntPtr receiver, IntPtr selector, bool arg1, IntPtr arg2)
    {
        if (!pp_msgSend_void_bool_ptr(receiver, selector, arg1, arg2))
        {
            throw CreateObjCException();
        }
    }
    /// <summary>
    /// The nint argument is passed at pointer width, matching an NSInteger parameter.
    /// </summary>
    public static void objc_msgSend_void_nint(IntPtr receiver, IntPtr selector, nint arg1)
    {
        if (!pp_msgSend_void_nint(receiver, selector, arg1))
        {
            throw CreateObjCException();
        }
    }
    /// <summary>
    /// Argument order is fixed: the nint comes first and the pointer second, matching the helper
    /// signature.
    /// </summary>
    public static void objc_msgSend_void_nint_IntPtr(IntPtr receiver, IntPtr selector, nint arg1, IntPtr arg2)
    {
        if (!pp_msgSend_void_nint_ptr(receiver, selector, arg1, arg2))
        {
            throw CreateObjCException();
        }
    }
    public static void objc_msgSend_void_nuint(IntPtr receiver, IntPtr selector, nuint arg1)
    {
        if (!pp_msgSend_void_nuint(receiver, selector, arg1))
        {
            throw CreateObjCException();
        }
    }
    public static void objc_msgSend_void_nuint_IntPtr(IntPtr receiver, IntPtr selector, nuint arg1, IntPtr arg2)
    {
        if (!pp_msgSend_void_nuint_ptr(receiver, selector, arg1, arg2))
        {
            throw CreateObjCException();
        }
    }
    public static void objc_msgSend_void_IntPtr_nint(IntPtr receiver, IntPtr selector, IntPtr arg1, nint arg2)
    {
        if (!pp_msgSend_void_ptr_nint(receiver, selector, arg1, arg2))
        {
            throw CreateObjCException();
        }
    }
    /// <summary>
    /// Sends one double, which is the right width for a CGFloat parameter on 64-bit macOS.
    /// </summary>
    public static void objc_msgSend_void_double(IntPtr receiver, IntPtr selector, double arg1)
    {
        if (!pp_msgSend_void_double(receiver, selector, arg1))
        {
            throw CreateObjCException();
        }
    }
    /// <summary>
    /// Fits only parameters declared as a 32-bit float. Passing a CGFloat value here would narrow
    /// it.
    /// </summary>
    public static void objc_msgSend_void_float(IntPtr receiver, IntPtr selector, float arg1)
    {
        if (!pp_msgSend_void_float(receiver, selector, arg1))
        {
            throw CreateObjCException();
        }
    }
    /// <summary>
    /// A nil reply comes back as IntPtr.Zero and is returned as it is. Only the helper's false flag
    /// becomes an exception.
    /// </summary>
    public static IntPtr objc_msgSend_IntPtr(IntPtr receiver, IntPtr selector)
    {
        if (!pp_msgSend_ptr(receiver, selector, out IntPtr outResult))
        {
            throw CreateObjCException();
        }
        return outResult;
    }
    public static IntPtr objc_msgSend_IntPtr(IntPtr receiver, IntPtr selector, IntPtr arg1)
    {
        if (!pp_msgSend_ptr_ptr(receiver, selector, arg1, out IntPtr outResult))
        {
            throw CreateObjCException();
        }
        return outResult;
    }
    /// <summary>
    /// Example: with two pointer arguments this overload reaches pp_msgSend_ptr_ptr_ptr. A true
    /// return yields outResult, while false skips the return and throws the exception built from
    /// the helper's recorded name and reason.
    /// </summary>
    public static IntPtr objc_msgSend_IntPtr(IntPtr receiver, IntPtr selector, IntPtr arg1, IntPtr arg2)
    {
        if (!pp_msgSend_ptr_ptr_ptr(receiver, selector, arg1, arg2, out IntPtr outResult))
        {
            throw CreateObjCException();
        }
        return outResult;
    }
    public static IntPtr objc_msgSend_IntPtr(IntPtr receiver, IntPtr selector, IntPtr arg1, IntPtr arg2, IntPtr arg3)
    {
        if (!pp_msgSend_ptr_ptr_ptr_ptr(receiver, selector, arg1, arg2, arg3, out IntPtr outResult))
        {
            throw CreateObjCException();
        }
        return outResult;
    }
    /// <summary>
    /// Whatever the native method stores through arg2 is visible in the caller's variable once this
    /// returns.
    /// </summary>
    public static IntPtr objc_msgSend_IntPtr_IntPtr_IntPtr_ref(IntPtr receiver, IntPtr selector, IntPtr arg1, ref IntPtr arg2)
    {
        if (!pp_msgSend_ptr_ptr_ptr_ref(receiver, selector, arg1, ref arg2, out IntPtr outResult))
        {
            throw CreateObjCException();
        }
        return outResult;
    }
    /// <summary>
    /// The bool argument goes over as one byte and the result comes back as a pointer.
    /// </summary>
    public static IntPtr objc_msgSend_IntPtr_bool(IntPtr receiver, IntPtr selector, bool arg1)
    {
        if (!pp_msgSend_ptr_bool(receiver, selector, arg1, out IntPtr outResult))
        {
            throw CreateObjCException();
        }
        return outResult;
    }
    public static IntPtr objc_msgSend_IntPtr_string(IntPtr receiver, IntPtr selector, string arg1)
    {
        if (!pp_msgSend_ptr_string(receiver, selector, arg1, out IntPtr outResult))
        {
            throw CreateObjCException();
        }
        return outResult;
    }
    /// <summary>
    /// One pointer-width signed argument, pointer result.
    /// </summary>
    public static IntPtr objc_msgSend_IntPtr_nint(IntPtr receiver, IntPtr selector, nint arg1)
    {
        if (!pp_msgSend_ptr_nint(receiver, selector, arg1, out IntPtr outResult))
        {
            throw CreateObjCException();
        }
        return outResult;
    }
    /// <summary>
    /// A pointer followed by a pointer-width unsigned value, in that order.
    /// </summary>
    public static IntPtr objc_msgSend_IntPtr_IntPtr_nuint(IntPtr receiver, IntPtr selector, IntPtr arg1, nuint arg2)
    {
        if (!pp_msgSend_ptr_ptr_nuint(receiver, selector, arg1, arg2, out IntPtr outResult))
        {
            throw CreateObjCException();
        }
        return outResult;
    }
    public static IntPtr objc_msgSend_IntPtr_nuint(IntPtr receiver, IntPtr selector, nuint arg1)
    {
        if (!pp_msgSend_ptr_nuint(receiver, selector, arg1, out IntPtr outResult))
        {
            throw CreateObjCException();
        }
        return outResult;
    }

    /// <summary>
    /// Installs the native scroll wheel monitor for tracking scroll events.
    /// </summary>
    public static void InstallScrollWheelMonitor()
    {
        // No result flag is checked, so a native failure here is never turned into an
        // ObjCException.
        pp_installScrollWheelMonitor();
    }

    /// <summary>
    /// Checks if the last scroll event was precise (trackpad), false for discrete mouse wheel.
    /// </summary>
    /// <returns>True if the last scroll event was precise, false otherwise.</returns>
    public static bool LastScrollEventWasPrecise()
    {
        // Returns the helper's stored answer directly, with no exception check.
        return pp_lastScrollEventWasPrecise();
    }
    /// <summary>
    /// A true flag with outResult false is a normal NO reply, which is different from a failed
    /// send, which throws.
    /// </summary>
    public static bool objc_msgSend_bool(IntPtr receiver, IntPtr selector)
    {
        if (!pp_msgSend_bool(receiver, selector, out bool outResult))
        {
            throw CreateObjCException();
        }
        return outResult;
    }
    public static bool objc_msgSend_bool(IntPtr receiver, IntPtr selector, IntPtr arg1)
    {
        if (!pp_msgSend_bool_ptr(receiver, selector, arg1, out bool outResult))
        {
            throw CreateObjCException();
        }
        return outResult;
    }
    public static bool objc_msgSend_bool(IntPtr receiver, IntPtr selector, IntPtr arg1, IntPtr arg2)
    {
        if (!pp_msgSend_bool_ptr_ptr(receiver, selector, arg1, arg2, out bool outResult))
        {
            throw CreateObjCException();
        }
        return outResult;
    }
    /// <summary>
    /// After success, arg5 and arg6 hold whatever the native method stored through them. The bool
    /// reply is returned only when the helper's flag is true.
    /// </summary>
    public static bool objc_msgSend_bool_IntPtr_IntPtr_IntPtr_ulong_IntPtr_ref_IntPtr_ref(IntPtr receiver, IntPtr selector, IntPtr arg1, IntPtr arg2, IntPtr arg3, ulong arg4, ref IntPtr arg5, ref IntPtr arg6)
    {
        if (!pp_msgSend_bool_ptr_ptr_ptr_ulong_ptr_ref_ptr_ref(receiver, selector, arg1, arg2, arg3, arg4, ref arg5, ref arg6, out bool outResult))
        {
            throw CreateObjCException();
        }
        return outResult;
    }
    /// <summary>
    /// Returns a pointer-width signed value, the width of NSInteger.
    /// </summary>
    public static nint objc_msgSend_nint(IntPtr receiver, IntPtr selector)
    {
        if (!pp_msgSend_nint(receiver, selector, out nint outResult))
        {
            throw CreateObjCException();
        }
        return outResult;
    }
    /// <summary>
    /// Takes one nint argument and returns an nint; on failure it throws instead.
    /// </summary>
    public static nint objc_msgSend_nint(IntPtr receiver, IntPtr selector, nint arg1)
    {
        if (!pp_msgSend_nint_ptr(receiver, selector, arg1, out nint outResult))
        {
            throw CreateObjCException();
        }
        return outResult;
    }
    /// <summary>
    /// Returns a pointer-width unsigned value, the width of NSUInteger.
    /// </summary>
    public static nuint objc_msgSend_nuint(IntPtr receiver, IntPtr selector)
    {
        if (!pp_msgSend_nuint(receiver, selector, out nuint outResult))
        {
            throw CreateObjCException();
        }
        return outResult;
    }
    /// <summary>
    /// Fixed 64-bit result. On 64-bit macOS this is as wide as objc_msgSend_nint's result.
    /// </summary>
    public static long objc_msgSend_long(IntPtr receiver, IntPtr selector)
    {
        if (!pp_msgSend_long(receiver, selector, out long outResult))
        {
            throw CreateObjCException();
        }
        return outResult;
    }
    /// <summary>
    /// Unsigned 64-bit result, independent of process width.
    /// </summary>
    public static ulong objc_msgSend_ulong(IntPtr receiver, IntPtr selector)
    {
        if (!pp_msgSend_ulong(receiver, selector, out ulong outResult))
        {
            throw CreateObjCException();
        }
        return outResult;
    }
    /// <summary>
    /// A double result, suited to CGFloat- or NSTimeInterval-returning selectors on 64-bit macOS.
    /// </summary>
    public static double objc_msgSend_double(IntPtr receiver, IntPtr selector)
    {
        if (!pp_msgSend_double(receiver, selector, out double outResult))
        {
            throw CreateObjCException();
        }
        return outResult;
    }
    /// <summary>
    /// A 32-bit float result. A CGFloat-returning selector belongs with objc_msgSend_double on
    /// 64-bit macOS.
    /// </summary>
    public static float objc_msgSend_float(IntPtr receiver, IntPtr selector)
    {
        if (!pp_msgSend_float(receiver, selector, out float outResult))
        {
            throw CreateObjCException();
        }
        return outResult;
    }
    /// <summary>
    /// The double comes before the bool, and the bool is sent as one byte.
    /// </summary>
    public static IntPtr objc_msgSend_IntPtr_double_bool(IntPtr receiver, IntPtr selector, double arg1, bool arg2)
    {
        if (!pp_msgSend_ptr_double_bool(receiver, selector, arg1, arg2, out IntPtr outResult))
        {
            throw CreateObjCException();
        }
        return outResult;
    }
    public static IntPtr objc_msgSend_IntPtr_double(IntPtr receiver, IntPtr selector, double arg1)
    {
        if (!pp_msgSend_ptr_double(receiver, selector, arg1, out IntPtr outResult))
        {
            throw CreateObjCException();
        }
        return outResult;
    }
    /// <summary>
    /// Four scalar doubles in, pointer out; a failed send throws before any pointer is returned.
    /// </summary>
    public static IntPtr objc_msgSend_IntPtr_double_double_double_double(IntPtr receiver, IntPtr selector, double arg1, double arg2, double arg3, double arg4)
    {
        if (!pp_msgSend_ptr_double4(receiver, selector, arg1, arg2, arg3, arg4, out IntPtr outResult))
        {
            throw CreateObjCException();
        }
        return outResult;
    }
    /// <summary>
    /// The parameter is a plain double, so a CGFloat value passes through unchanged.
    /// </summary>
    public static IntPtr objc_msgSend_IntPtr_nfloat(IntPtr receiver, IntPtr selector, double arg1)
    {
        if (!pp_msgSend_ptr_nfloat(receiver, selector, arg1, out IntPtr outResult))
        {
            throw CreateObjCException();
        }
        return outResult;
    }
    /// <summary>
    /// A double followed by a pointer-width signed value, with a pointer result.
    /// </summary>
    public static IntPtr objc_msgSend_IntPtr_nfloat_nint(IntPtr receiver, IntPtr selector, double arg1, nint arg2)
    {
        if (!pp_msgSend_ptr_nfloat_nint(receiver, selector, arg1, arg2, out IntPtr outResult))
        {
            throw CreateObjCException();
        }
        return outResult;
    }
    /// <summary>
    /// Two doubles, both at CGFloat width on 64-bit macOS, with a pointer result.
    /// </summary>
    public static IntPtr objc_msgSend_IntPtr_nfloat_nfloat(IntPtr receiver, IntPtr selector, double arg1, double arg2)
    {
        if (!pp_msgSend_ptr_nfloat_nfloat(receiver, selector, arg1, arg2, out IntPtr outResult))
        {
            throw CreateObjCException();
        }
        return outResult;
    }
    /// <summary>
    /// Two pointers, then an NSRange by value, with no result; only the failure flag is checked.
    /// </summary>
    public static void objc_msgSend_void_IntPtr_IntPtr_NSRange(IntPtr receiver, IntPtr selector, IntPtr arg1, IntPtr arg2, Foundation.NSRange range)
    {
        if (!pp_msgSend_void_ptr_ptr_NSRange(receiver, selector, arg1, arg2, range))
        {
            throw CreateObjCException();
        }
    }
    /// <summary>
    /// One pointer and an NSRange by value; the range is copied into the call, so the callee cannot
    /// change the caller's copy.
    /// </summary>
    public static void objc_msgSend_void_IntPtr_NSRange(IntPtr receiver, IntPtr selector, IntPtr arg1, Foundation.NSRange range)
    {
        if (!pp_msgSend_void_ptr_NSRange(receiver, selector, arg1, range))
        {
            throw CreateObjCException();
        }
    }
    /// <summary>
    /// A pointer-width unsigned value followed by an NSRange by value.
    /// </summary>
    public static void objc_msgSend_void_nuint_NSRange(IntPtr receiver, IntPtr selector, nuint arg1, Foundation.NSRange range)
    {
        if (!pp_msgSend_void_nuint_NSRange(receiver, selector, arg1, range))
        {
            throw CreateObjCException();
        }
    }
    /// <summary>
    /// Returns the rect by value; a failed send throws before any rect is returned.
    /// </summary>
    public static CoreGraphics.CGRect objc_msgSend_CGRect(IntPtr receiver, IntPtr selector)
    {
        if (!pp_msgSend_CGRect(receiver, selector, out CoreGraphics.CGRect outResult))
        {
            throw CreateObjCException();
        }
        return outResult;
    }
    /// <summary>
    /// Returns a point by value, with the same failure handling as the rect variant.
    /// </summary>
    public static CoreGraphics.CGPoint objc_msgSend_CGPoint(IntPtr receiver, IntPtr selector)
    {
        if (!pp_msgSend_CGPoint(receiver, selector, out CoreGraphics.CGPoint outResult))
        {
            throw CreateObjCException();
        }
        return outResult;
    }
    /// <summary>
    /// Returns a size by value, with the same failure handling as the rect variant.
    /// </summary>
    public static CoreGraphics.CGSize objc_msgSend_CGSize(IntPtr receiver, IntPtr selector)
    {
        if (!pp_msgSend_CGSize(receiver, selector, out CoreGraphics.CGSize outResult))
        {
            throw CreateObjCException();
        }
        return outResult;
    }
    /// <summary>
    /// Sends the rect by value; nothing is returned apart from the failure check.
    /// </summary>
    public static void objc_msgSend_void_CGRect(IntPtr receiver, IntPtr selector, CoreGraphics.CGRect rect)
    {
        if (!pp_msgSend_void_CGRect(receiver, selector, rect))
        {
            throw CreateObjCException();
        }
    }
    /// <summary>
    /// Sends the point by value with no result.
    /// </summary>
    public static void objc_msgSend_void_CGPoint(IntPtr receiver, IntPtr selector, CoreGraphics.CGPoint point)
    {
        if (!pp_msgSend_void_CGPoint(receiver, selector, point))
        {
            throw CreateObjCException();
        }
    }
    /// <summary>
    /// Sends the size by value with no result.
    /// </summary>
    public static void objc_msgSend_void_CGSize(IntPtr receiver, IntPtr selector, CoreGraphics.CGSize size)
    {
        if (!pp_msgSend_void_CGSize(receiver, selector, size))
        {
            throw CreateObjCException();
        }
    }
    /// <summary>
    /// Sends a rect by value and returns a pointer, which may be zero for a nil reply.
    /// </summary>
    public static IntPtr objc_msgSend_IntPtr_CGRect(IntPtr receiver, IntPtr selector, CoreGraphics.CGRect rect)
    {
        if (!pp_msgSend_ptr_CGRect(receiver, selector, rect, out IntPtr outResult))
        {
            throw CreateObjCException();
        }
        return outResult;
    }
    /// <summary>
    /// The rect, the nuint, and then the two pointers must follow this order, because it is fixed
    /// by the helper signature.
    /// </summary>
    public static IntPtr objc_msgSend_IntPtr_CGRect_nuint_IntPtr_IntPtr(IntPtr receiver, IntPtr selector, CoreGraphics.CGRect rect, nuint options, IntPtr owner, IntPtr userInfo)
    {
        if (!pp_msgSend_ptr_CGRect_nuint_ptr_ptr(receiver, selector, rect, options, owner, userInfo, out IntPtr outResult))
        {
            throw CreateObjCException();
        }
        return outResult;
    }
    /// <summary>
    /// The returned point is a new value; the point argument is passed by value and not updated.
    /// </summary>
    public static CoreGraphics.CGPoint objc_msgSend_CGPoint_CGPoint_IntPtr(IntPtr receiver, IntPtr selector, CoreGraphics.CGPoint point, IntPtr view)
    {
        if (!pp_msgSend_CGPoint_CGPoint_ptr(receiver, selector, point, view, out CoreGraphics.CGPoint outResult))
        {
            throw CreateObjCException();
        }
        return outResult;
    }
    /// <summary>
    /// A rect by value followed by one pointer, with no result.
    /// </summary>
    public static void objc_msgSend_void_CGRect_IntPtr(IntPtr receiver, IntPtr selector, CoreGraphics.CGRect rect, IntPtr arg)
    {
        if (!pp_msgSend_void_CGRect_ptr(receiver, selector, rect, arg))
        {
            throw CreateObjCException();
        }
    }
    /// <summary>
    /// A rect, a pointer and a pointer-width signed value, in this order, with no result.
    /// </summary>
    public static void objc_msgSend_void_CGRect_IntPtr_nint(IntPtr receiver, IntPtr selector, CoreGraphics.CGRect rect, IntPtr arg, nint narg)
    {
        if (!pp_msgSend_void_CGRect_ptr_nint(receiver, selector, rect, arg, narg))
        {
            throw CreateObjCException();
        }
    }
    /// <summary>
    /// Sends a size by value and returns a pointer.
    /// </summary>
    public static IntPtr objc_msgSend_IntPtr_CGSize(IntPtr receiver, IntPtr selector, CoreGraphics.CGSize size)
    {
        if (!pp_msgSend_ptr_CGSize(receiver, selector, size, out IntPtr outResult))
        {
            throw CreateObjCException();
        }
        return outResult;
    }
    /// <summary>
    /// Returns an NSRange by value for one pointer argument; a failed send throws instead of
    /// returning a range.
    /// </summary>
    public static Foundation.NSRange objc_msgSend_NSRange(IntPtr receiver, IntPtr selector, IntPtr arg)
    {
        if (!pp_msgSend_NSRange_ptr(receiver, selector, arg, out Foundation.NSRange outResult))
        {
            throw CreateObjCException();
        }
        return outResult;
    }
    /// <summary>
    /// A 32-bit int result, only for selectors declared to return int. NSInteger-returning
    /// selectors belong with objc_msgSend_nint.
    /// </summary>
    public static int objc_msgSend_int(IntPtr receiver, IntPtr selector)
    {
        if (!pp_msgSend_int(receiver, selector, out int outResult))
        {
            throw CreateObjCException();
        }
        return outResult;
    }
    /// <summary>
    /// Returns a rect by value for one pointer argument.
    /// </summary>
    public static CoreGraphics.CGRect objc_msgSend_CGRect_IntPtr(IntPtr receiver, IntPtr selector, IntPtr arg)
    {
        if (!pp_msgSend_CGRect_ptr(receiver, selector, arg, out CoreGraphics.CGRect outResult))
        {
            throw CreateObjCException();
        }
        return outResult;
    }
    /// <summary>
    /// The ulong stays 64 bits regardless of process width and comes before the pointer argument;
    /// the result is a pointer.
    /// </summary>
    public static IntPtr objc_msgSend_IntPtr_ulong_IntPtr(IntPtr receiver, IntPtr selector, ulong arg1, IntPtr arg2)
    {
        if (!pp_msgSend_ptr_ulong_ptr(receiver, selector, arg1, arg2, out IntPtr outResult))
        {
            throw CreateObjCException();
        }
        return outResult;
    }
}
