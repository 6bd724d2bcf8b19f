/*
 * Creates a Foundation notification through alloc/init and fills it through setter-only
 * properties. Each setter builds a temporary NSString, sends the matching setter selector and
 * disposes the string afterwards. Title and InformativeText turn null into an empty string, while
 * SoundName sends nil for null.
 */
using MacPlatformBindings.ObjectiveC;

namespace MacPlatformBindings.Foundation;

/// <summary>
/// NSUserNotification - A notification that appears in Notification Center.
/// Use with NSUserNotificationCenter to deliver alerts.
/// </summary>
public class NSUserNotification : NSObject
{
    /// <summary>
    /// This name can be assigned to SoundName.
    /// </summary>
    public const string DefaultSoundName = "NSUserNotificationDefaultSoundName";
    
    private static readonly Selector _setTitle = new("setTitle:");
    private static readonly Selector _setInformativeText = new("setInformativeText:");
    private static readonly Selector _setSoundName = new("setSoundName:");

    protected NSUserNotification(nint handle, bool ownsHandle) : base(handle, ownsHandle)
    {
    }

    public NSUserNotification() : base(IntPtr.Zero, true)
    {
        Handle = Classes.NSUserNotification.AllocInit();
    }

    public string? Title
    {
        set
        {
            if (Handle == IntPtr.Zero) return;
            // Null becomes an empty string, because the NSString constructor throws on null.
            using var strHandle = new NSString(value ?? "");
            ObjCRuntime.objc_msgSend_void(Handle, _setTitle, strHandle.Handle);
        }
    }

    public string? InformativeText
    {
        set
        {
            if (Handle == IntPtr.Zero) return;
            using var strHandle = new NSString(value ?? "");
            ObjCRuntime.objc_msgSend_void(Handle, _setInformativeText, strHandle.Handle);
        }
    }

    public string? SoundName
    {
        set
        {
            if (Handle == IntPtr.Zero) return;
            if (value == null)
            {
                // Null is sent as nil instead of an empty string, so no sound name is set.
                ObjCRuntime.objc_msgSend_void(Handle, _setSoundName, IntPtr.Zero);
                return;
            }
            using var strHandle = new NSString(value);
            ObjCRuntime.objc_msgSend_void(Handle, _setSoundName, strHandle.Handle);
        }
    }
}
