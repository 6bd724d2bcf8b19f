/*
 * Builds a notification request by sending the class factory message with an identifier, a content
 * object and an optional trigger.
 */
using System;
using MacPlatformBindings.Foundation;
using MacPlatformBindings.ObjectiveC;

namespace MacPlatformBindings.UserNotifications;

public class UNNotificationRequest : NSObject
{
    private static readonly ObjCClass _class = new("UNNotificationRequest");
    private static readonly Selector _requestWithIdentifier = new("requestWithIdentifier:content:trigger:");

    protected UNNotificationRequest(nint handle, bool ownsHandle) : base(handle, ownsHandle) { }

    public static UNNotificationRequest? Create(string identifier, UNMutableNotificationContent content, 
        UNTimeIntervalNotificationTrigger? trigger = null)
    {
        using var nsIdentifier = new NSString(identifier);

        // When there is no trigger, nil is passed in its place.
        nint ptr = ObjCRuntime.objc_msgSend_IntPtr(
            _class,
            _requestWithIdentifier,
            nsIdentifier.Handle,
            content.Handle,
            trigger?.Handle ?? IntPtr.Zero);

        if (ptr == IntPtr.Zero)
            return null;

        // The result is wrapped with ownsHandle false, since under Cocoa naming rules a class
        // factory method does not hand ownership to the caller.
        return new UNNotificationRequest(ptr, false);
    }
}
