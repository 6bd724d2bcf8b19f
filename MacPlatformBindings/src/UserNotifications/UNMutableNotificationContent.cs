/*
 * Wraps a native UNMutableNotificationContent object and exposes write-only Title, Body and Sound
 * properties, each forwarding its value through an Objective-C setter message. The public
 * constructor allocates and initializes the native object up front, and every setter does nothing
 * when the handle is zero.
 */
using System;
using MacPlatformBindings.Foundation;
using MacPlatformBindings.ObjectiveC;

namespace MacPlatformBindings.UserNotifications;

public class UNMutableNotificationContent : NSObject
{
    private static readonly ObjCClass _class = new("UNMutableNotificationContent");
    private static readonly Selector _setTitle = new("setTitle:");
    private static readonly Selector _setBody = new("setBody:");
    private static readonly Selector _setSound = new("setSound:");

    protected UNMutableNotificationContent(nint handle, bool ownsHandle) : base(handle, ownsHandle) { }

    public UNMutableNotificationContent() : base(IntPtr.Zero, true)
    {
        Handle = _class.AllocInit();
    }

    public string? Title
    {
        set
        {
            if (Handle == IntPtr.Zero)
                return;
            
            // A null title is sent as an empty string, and the temporary NSString wrapper is
            // disposed once the message has been sent.
            using var nsTitle = new NSString(value ?? "");
            ObjCRuntime.objc_msgSend_void(Handle, _setTitle, nsTitle.Handle);
        }
    }

    public string? Body
    {
        set
        {
            if (Handle == IntPtr.Zero)
                return;
            
            using var nsBody = new NSString(value ?? "");
            ObjCRuntime.objc_msgSend_void(Handle, _setBody, nsBody.Handle);
        }
    }

    public UNNotificationSound? Sound
    {
        set
        {
            if (Handle == IntPtr.Zero)
                return;
            
            // A null sound is sent as nil, so assigning null clears the sound on the native
            // content.
            ObjCRuntime.objc_msgSend_void(Handle, _setSound, value?.Handle ?? IntPtr.Zero);
        }
    }
}
