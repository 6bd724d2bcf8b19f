/*
 * Exposes the system default notification sound by sending defaultSound to the class and wrapping
 * the result. Each read of Default sends the message again.
 */
using MacPlatformBindings.ObjectiveC;

namespace MacPlatformBindings.UserNotifications;

public class UNNotificationSound : NSObject
{
    private static readonly ObjCClass _class = new("UNNotificationSound");
    private static readonly Selector _defaultSound = new("defaultSound");

    protected UNNotificationSound(nint handle, bool ownsHandle) : base(handle, ownsHandle) { }

    public static UNNotificationSound Default
    {
        get
        {
            var ptr = ObjCRuntime.objc_msgSend_IntPtr(_class, _defaultSound);
            return FromShared<UNNotificationSound>(ptr);
        }
    }
}
