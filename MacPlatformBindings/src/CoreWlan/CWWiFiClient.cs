/*
 * Gives access to the CoreWLAN Wi-Fi client singleton and wraps the interfaces it reports as
 * CWInterface objects. SharedWiFiClient fetches the native singleton once with a class message and
 * caches the wrapper. Interfaces and Interface send messages to that handle and retain each
 * returned object before wrapping it.
 */
using MacPlatformBindings.Foundation;
using MacPlatformBindings.ObjectiveC;

namespace MacPlatformBindings.CoreWlan;

public class CWWiFiClient : NSObject
{
    protected CWWiFiClient(nint handle, bool ownsHandle = true) : base(handle, ownsHandle) { }

    public static CWWiFiClient? Wrap(nint handle, bool ownsHandle = true) =>
        handle == 0 ? null : new CWWiFiClient(handle, ownsHandle);

    // Shared instance
    private static CWWiFiClient _sharedInstance;

    public static CWWiFiClient SharedWiFiClient
    {
        get
        {
            // The first access sends sharedWiFiClient to the class and caches the result.
            // ownsHandle is false because a class accessor returns a reference the caller does not
            // own.
            _sharedInstance ??= new CWWiFiClient(ObjCRuntime.objc_msgSend_IntPtr(Classes.CWWiFiClient, _sharedWiFiClient), false);
            return _sharedInstance;
        }
    }

    // Properties
    public CWInterface[] Interfaces
    {
        get
        {
            if (Handle == 0)
                return Array.Empty<CWInterface>();

            var arrayHandle = ObjCRuntime.objc_msgSend_IntPtr(Handle, _interfaces);
            if (arrayHandle == 0)
                return Array.Empty<CWInterface>();

            var count = ObjCRuntime.objc_msgSend_nint(arrayHandle, Selectors.Count);
            // The array has the native count as its length, and a slot stays null when its item
            // handle is zero.
            var result = new CWInterface[count];

            for (nint i = 0; i < count; i++)
            {
                var itemHandle = ObjCRuntime.objc_msgSend_IntPtr(arrayHandle, Selectors.ObjectAtIndex, i);
                if (itemHandle != 0)
                {
                    // objectAtIndex: returns a reference the caller does not own, so it is
                    // retained to match the new wrapper's default ownsHandle of true.
                    ObjCRuntime.objc_msgSend_IntPtr(itemHandle, Selectors.Retain);
                    result[i] = new CWInterface(itemHandle);
                }
            }

            return result;
        }
    }

    public CWInterface Interface
    {
        get
        {
            // Returns null both when this client has no handle and when no current interface is
            // reported.
            if (Handle == 0)
                return null;
            var itemHandle = ObjCRuntime.objc_msgSend_IntPtr(Handle, _interface);
            if (itemHandle == 0)
                return null;
            ObjCRuntime.objc_msgSend_IntPtr(itemHandle, Selectors.Retain);

            return new CWInterface(itemHandle);
        }
    }

    // Selectors
    private static readonly Selector _sharedWiFiClient = new("sharedWiFiClient");
    private static readonly Selector _interfaces = new("interfaces");
    private static readonly Selector _interface = new("interface");
}
