/*
 * Reads and writes a native alert button's title, key equivalent and state by sending Objective-C
 * messages through selectors cached on the type. Each accessor first checks for a zero handle, so
 * getters return null or 0 and setters do nothing instead of messaging a missing object.
 */
using System;
using MacPlatformBindings.Foundation;
using MacPlatformBindings.ObjectiveC;

namespace MacPlatformBindings.AppKit
{
    /// <summary>
    /// Minimal managed wrapper for the NSButton the platform installs inside an NSAlert.
    /// Exposes just the title, key equivalent and on/off state.
    /// </summary>
    internal class NSAlertButton : NSButton
    {
        internal NSAlertButton(IntPtr handle) : base(handle, false) { }

        /// <summary>
        /// Selectors are built once per type and shared by every instance, so each property access
        /// only sends the message.
        /// </summary>
        private static readonly Selector _title = new Selector("title");
        private static readonly Selector _setTitle = new Selector("setTitle:");
        private static readonly Selector _keyEquivalent = new Selector("keyEquivalent");
        private static readonly Selector _setKeyEquivalent = new Selector("setKeyEquivalent:");
        private static readonly Selector _state = new Selector("state");

        public string Title
        {
            get
            {
                if (Handle == IntPtr.Zero) return null;
                return NSString.ToManaged(ObjCRuntime.objc_msgSend_IntPtr(Handle, (nint)_title));
            }
            set
            {
                if (Handle == IntPtr.Zero) return;
                // A null title is sent as an empty string, and the temporary NSString is disposed
                // only after the native call returns.
                using var str = new NSString(value ?? "");
                ObjCRuntime.objc_msgSend_void(Handle, (nint)_setTitle, str.Handle);
            }
        }

        public string KeyEquivalent
        {
            get
            {
                if (Handle == IntPtr.Zero) return null;
                return NSString.ToManaged(ObjCRuntime.objc_msgSend_IntPtr(Handle, (nint)_keyEquivalent));
            }
            set
            {
                if (Handle == IntPtr.Zero) return;
                // As with Title, null becomes an empty string, so assigning null clears the key
                // equivalent.
                using var str = new NSString(value ?? "");
                ObjCRuntime.objc_msgSend_void(Handle, (nint)_setKeyEquivalent, str.Handle);
            }
        }

        /// <summary>
        /// Returns the raw native state value without mapping it, and 0 when there is no handle.
        /// </summary>
        public nint State => Handle == IntPtr.Zero ? 0 : ObjCRuntime.objc_msgSend_nint(Handle, (nint)_state);
    }
}
