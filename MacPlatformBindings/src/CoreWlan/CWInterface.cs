/*
 * Wraps a native CoreWLAN interface handle and reads its state by sending Objective-C messages
 * through ObjCRuntime, using selectors that are cached in static fields. Every getter checks
 * Handle first, so a zero handle yields null, 0 or false without sending any message.
 */
using MacPlatformBindings.Foundation;
using MacPlatformBindings.ObjectiveC;

namespace MacPlatformBindings.CoreWlan;

public class CWInterface : NSObject
{
    internal CWInterface(nint handle, bool ownsHandle = true) : base(handle, ownsHandle) { }

    /// <summary>
    /// A zero handle gives null instead of an empty wrapper, and ownsHandle is passed unchanged to
    /// the NSObject base.
    /// </summary>
    public static CWInterface? Wrap(nint handle, bool ownsHandle = true) =>
        handle == 0 ? null : new CWInterface(handle, ownsHandle);

    // Properties
    public string? InterfaceName
    {
        // The message returns an NSString handle, which NSString.ToManaged converts to a managed
        // string.
        get { return Handle == 0 ? null : NSString.ToManaged(ObjCRuntime.objc_msgSend_IntPtr(Handle, _interfaceName)); }
    }

    public string? Ssid
    {
        get { return Handle == 0 ? null : NSString.ToManaged(ObjCRuntime.objc_msgSend_IntPtr(Handle, _ssid)); }
    }

    public string? Bssid
    {
        get { return Handle == 0 ? null : NSString.ToManaged(ObjCRuntime.objc_msgSend_IntPtr(Handle, _bssid)); }
    }

    public nint RssiValue
    {
        // A zero handle reads as 0, which is the same result as a native value of 0, so the two
        // cases look alike to callers.
        get { return Handle == 0 ? 0 : ObjCRuntime.objc_msgSend_nint(Handle, _rssiValue); }
    }

    public nint NoiseMeasurement
    {
        get { return Handle == 0 ? 0 : ObjCRuntime.objc_msgSend_nint(Handle, _noiseMeasurement); }
    }

    public bool DeviceAttached
    {
        // The && short-circuits, so no message is sent when Handle is zero.
        get { return Handle != 0 && ObjCRuntime.objc_msgSend_bool(Handle, _deviceAttached); }
    }

    public bool PowerOn
    {
        get { return Handle != 0 && ObjCRuntime.objc_msgSend_bool(Handle, _powerOn); }
    }

    public double TransmitRate
    {
        get { return Handle == 0 ? 0 : ObjCRuntime.objc_msgSend_double(Handle, _transmitRate); }
    }

    // Selectors
    private static readonly Selector _interfaceName = new("interfaceName");
    private static readonly Selector _ssid = new("ssid");
    private static readonly Selector _bssid = new("bssid");
    private static readonly Selector _rssiValue = new("rssiValue");
    private static readonly Selector _noiseMeasurement = new("noiseMeasurement");
    private static readonly Selector _deviceAttached = new("deviceAttached");
    private static readonly Selector _powerOn = new("powerOn");
    private static readonly Selector _channel = new("channel");
    private static readonly Selector _transmitRate = new("transmitRate");
}
