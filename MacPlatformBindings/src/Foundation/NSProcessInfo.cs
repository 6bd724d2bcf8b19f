/*
 * Wraps the process-wide Objective-C process-info object and exposes its process, host, processor,
 * memory and uptime queries as managed properties. Each getter sends one cached selector to the
 * wrapped handle and converts NSString results through NSString.ToManaged. The shared instance is
 * built on the first read of ProcessInfo and reused after that. A zero handle makes every member
 * return null, zero or false, or do nothing. BeginActivity returns a wrapped activity token that
 * the caller later hands to EndActivity.
 */
using MacPlatformBindings.ObjectiveC;

namespace MacPlatformBindings.Foundation;

/// <summary>
/// NSProcessInfo - Information about the current process (shared instance)
/// </summary>
public class NSProcessInfo : NSObject
{
    /// <summary>
    /// Selectors are resolved once per type, and every instance reuses them in its message sends.
    /// </summary>
    private static readonly Selector _processInfo = new("processInfo");
    private static readonly Selector _operatingSystemVersionString = new("operatingSystemVersionString");
    private static readonly Selector _processName = new("processName");
    private static readonly Selector _processIdentifier = new("processIdentifier");
    private static readonly Selector _hostName = new("hostName");
    private static readonly Selector _arguments = new("arguments");
    private static readonly Selector _environment = new("environment");
    private static readonly Selector _physicalMemory = new("physicalMemory");
    private static readonly Selector _processorCount = new("processorCount");
    private static readonly Selector _activeProcessorCount = new("activeProcessorCount");
    private static readonly Selector _systemUptime = new("systemUptime");
    private static readonly Selector _beginActivityWithOptionsReason = new("beginActivityWithOptions:reason:");
    private static readonly Selector _endActivity = new("endActivity:");
    /// <summary>
    /// Stays null until the first read of ProcessInfo, then holds the single wrapper that every
    /// later read returns.
    /// </summary>
    private static NSProcessInfo? _sharedProcessInfo;

    /// <summary>
    /// ownsHandle is forwarded to the base wrapper; ProcessInfo passes false for the shared object.
    /// </summary>
    protected NSProcessInfo(nint handle, bool ownsHandle = true) : base(handle, ownsHandle)
    {
    }

    /// <summary>
    /// Gets the shared process info instance for the current process.
    /// </summary>
    public static NSProcessInfo ProcessInfo
    {
        get
        {
            // Lazy creation: the first caller sends processInfo to the class, and later callers
            // get the cached wrapper back.
            if (_sharedProcessInfo is null)
            {
                // +[NSProcessInfo processInfo] is a shared singleton. Wrap it without
                // taking ownership; do not release it when the wrapper is disposed.
                var handle = ObjCRuntime.objc_msgSend_IntPtr(Classes.NSProcessInfo, _processInfo);
                _sharedProcessInfo = new NSProcessInfo(handle, ownsHandle: false);
            }
            return _sharedProcessInfo;
        }
    }

    public string? OperatingSystemVersionString
    {
        get
        {
            // A wrapper with no native object returns null instead of sending a message to a zero
            // receiver.
            if (Handle == IntPtr.Zero) return null;
            var strHandle = ObjCRuntime.objc_msgSend_IntPtr(Handle, _operatingSystemVersionString);
            return NSString.ToManaged(strHandle);
        }
    }

    public string? ProcessName
    {
        get
        {
            if (Handle == IntPtr.Zero) return null;
            var strHandle = ObjCRuntime.objc_msgSend_IntPtr(Handle, _processName);
            return NSString.ToManaged(strHandle);
        }
    }

    public int ProcessIdentifier
    {
        get
        {
            // Zero is returned both for a missing handle and for whatever the native call answers,
            // so callers can't tell these cases apart.
            if (Handle == IntPtr.Zero) return 0;
            return ObjCRuntime.objc_msgSend_int(Handle, _processIdentifier);
        }
    }

    public string? HostName
    {
        get
        {
            if (Handle == IntPtr.Zero) return null;
            var strHandle = ObjCRuntime.objc_msgSend_IntPtr(Handle, _hostName);
            return NSString.ToManaged(strHandle);
        }
    }

    public ulong PhysicalMemory
    {
        get
        {
            if (Handle == IntPtr.Zero) return 0;
            return ObjCRuntime.objc_msgSend_ulong(Handle, _physicalMemory);
        }
    }

    public nint ProcessorCount
    {
        get
        {
            if (Handle == IntPtr.Zero) return 0;
            return ObjCRuntime.objc_msgSend_nint(Handle, _processorCount);
        }
    }

    public nint ActiveProcessorCount
    {
        get
        {
            if (Handle == IntPtr.Zero) return 0;
            return ObjCRuntime.objc_msgSend_nint(Handle, _activeProcessorCount);
        }
    }

    public double SystemUptime
    {
        get
        {
            if (Handle == IntPtr.Zero) return 0;
            return ObjCRuntime.objc_msgSend_double(Handle, _systemUptime);
        }
    }

    /// <summary>Activity options are passed as a 64-bit unsigned value.</summary>
    public NSObject? BeginActivity(NSActivityOptions options, string reason)
    {
        if (Handle == IntPtr.Zero) return null;

        // The managed reason is turned into a temporary NSString that is disposed when the method
        // exits, after the message has been sent.
        using var reasonStr = new NSString(reason);
        // The enum is widened to ulong to match the 64-bit unsigned argument slot of this msgSend
        // overload.
        var activityHandle = ObjCRuntime.objc_msgSend_IntPtr_ulong_IntPtr(
            Handle,
            _beginActivityWithOptionsReason,
            (ulong)options,
            reasonStr.Handle);

        // A nil token from the runtime becomes null, and no wrapper is created for it.
        if (activityHandle == IntPtr.Zero) return null;

        // The token is wrapped and Retain is called on it before it is returned, so the caller
        // holds it until passing it to EndActivity.
        var activity = Wrap(activityHandle);
        activity?.Retain();
        return activity;
    }

    public void EndActivity(NSObject? activity)
    {
        // The call is skipped when this wrapper or the token has no handle, so passing the null
        // from a failed BeginActivity is harmless.
        if (Handle == IntPtr.Zero || activity is null || activity.Handle == IntPtr.Zero) return;
        ObjCRuntime.objc_msgSend_void(Handle, _endActivity, activity.Handle);
    }
}
