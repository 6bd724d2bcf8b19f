/*
 * Exposes an Objective-C error's code, domain and localized text, converting string results
 * through NSString.ToManaged; each getter returns 0 or null when the handle is zero.
 */
using MacPlatformBindings.ObjectiveC;

namespace MacPlatformBindings.Foundation;

public class NSError : NSObject
{
    private static readonly Selector
        _localizedDescription = new("localizedDescription"),
        _code = new("code"),
        _domain = new("domain");

    public NSError() { }

    public NSError(nint handle, bool ownsHandle = true) : base(handle, ownsHandle) { }

    public nint Code
    {
        get
        {
            if (Handle == nint.Zero) return 0;
            return ObjCRuntime.objc_msgSend_nint(Handle, _code);
        }
    }

    public string? Domain
    {
        get
        {
            if (Handle == nint.Zero) return null;
            var p = ObjCRuntime.objc_msgSend_IntPtr(Handle, _domain);
            return NSString.ToManaged(p);
        }
    }

    public string? LocalizedDescription
    {
        get
        {
            if (Handle == nint.Zero) return null;
            var p = ObjCRuntime.objc_msgSend_IntPtr(Handle, _localizedDescription);
            return NSString.ToManaged(p);
        }
    }

    /// <summary>
    /// Falls back to code and domain when there is no description; with a zero handle this gives
    /// "NSError Code=0 Domain=", because Domain is null there.
    /// </summary>
    public override string ToString() => LocalizedDescription ?? $"NSError Code={Code} Domain={Domain}";
}
