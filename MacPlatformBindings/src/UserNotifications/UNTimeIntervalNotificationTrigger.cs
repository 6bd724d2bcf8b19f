/*
 * Creates a time-interval trigger from a delay in seconds and a repeat flag, using the class
 * factory message.
 */
using System;
using MacPlatformBindings.CoreFoundation;
using MacPlatformBindings.Foundation;
using MacPlatformBindings.ObjectiveC;

namespace MacPlatformBindings.UserNotifications;

public class UNTimeIntervalNotificationTrigger : NSObject
{
    private static readonly ObjCClass _class = new("UNTimeIntervalNotificationTrigger");
    private static readonly Selector _triggerWithTimeInterval = new("triggerWithTimeInterval:repeats:");

    protected UNTimeIntervalNotificationTrigger(nint handle, bool ownsHandle) : base(handle, ownsHandle) { }

    public static UNTimeIntervalNotificationTrigger? Create(double seconds, bool repeats)
    {
        var ptr = ObjCRuntime.objc_msgSend_IntPtr_double_bool(_class, _triggerWithTimeInterval, seconds, repeats);
        // A nil result becomes null. Otherwise the object is wrapped as not owned, because it
        // comes from a class factory method rather than from alloc/init.
        if (ptr == IntPtr.Zero)
            return null;
        
        return new UNTimeIntervalNotificationTrigger(ptr, ownsHandle: false);
    }
}
