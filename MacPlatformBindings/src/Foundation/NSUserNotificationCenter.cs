/*
 * Wraps the process's default user-notification center so notifications can be delivered and
 * cleared. DefaultCenter fetches the center and wraps it through FromShared, and both instance
 * methods do nothing when a handle is zero.
 */
using MacPlatformBindings.ObjectiveC;

namespace MacPlatformBindings.Foundation;

/// <summary>
/// NSUserNotificationCenter - Central point for delivering and managing
/// user notifications (banners, alerts, Notification Center).
/// </summary>
public class NSUserNotificationCenter : NSObject
{
    private static readonly Selector _defaultUserNotificationCenter = new("defaultUserNotificationCenter");
    private static readonly Selector _deliverNotification = new("deliverNotification:");
    private static readonly Selector _removeAllDeliveredNotifications = new("removeAllDeliveredNotifications");

    protected NSUserNotificationCenter(nint handle, bool ownsHandle) : base(handle, ownsHandle)
    {
    }

    /// <summary>
    /// No caching: each read sends defaultUserNotificationCenter again and builds a new wrapper.
    /// </summary>
    public static NSUserNotificationCenter? DefaultCenter =>
        FromShared<NSUserNotificationCenter>(
            ObjCRuntime.objc_msgSend_IntPtr(Classes.NSUserNotificationCenter, _defaultUserNotificationCenter));

    public void DeliverNotification(NSUserNotification notification)
    {
        // Delivery is skipped if the center or the notification has no native object.
        if (Handle == IntPtr.Zero || notification.Handle == IntPtr.Zero) return;
        ObjCRuntime.objc_msgSend_void(Handle, _deliverNotification, notification.Handle);
    }

    public void RemoveAllDeliveredNotifications()
    {
        if (Handle == IntPtr.Zero) return;
        ObjCRuntime.objc_msgSend_void(Handle, _removeAllDeliveredNotifications);
    }
}
