/*
 * Exposes AppKit screens: two static members ask the NSScreen class for every screen or for the
 * main one, and instance members read a screen's frame rectangles by message send.
 */
using System;
using MacPlatformBindings.CoreGraphics;
using MacPlatformBindings.ObjectiveC;

namespace MacPlatformBindings.AppKit;

public class NSScreen : NSObject
{
    private static readonly Selector s_screens = new Selector("screens");
    private static readonly Selector s_mainScreen = new Selector("mainScreen");
    private static readonly Selector s_frame = new Selector("frame");
    private static readonly Selector s_visibleFrame = new Selector("visibleFrame");
    private static readonly Selector s_deviceDescription = new Selector("deviceDescription");

    public NSScreen(nint handle, bool ownsHandle = false) : base(handle, ownsHandle) { }

    public static NSScreen[] Screens
    {
        get
        {
            var nsArray = ObjCRuntime.objc_msgSend_IntPtr((nint)Classes.NSScreen, s_screens);
            // A nil array or a zero count yields an empty array rather than null, so callers can
            // loop over the result without checking it.
            if (nsArray == IntPtr.Zero) return Array.Empty<NSScreen>();

            var count = ObjCRuntime.objc_msgSend_nint(nsArray, new Selector("count"));
            if (count == 0) return Array.Empty<NSScreen>();

            var screens = new NSScreen[count];
            var selObjectAtIndex = new Selector("objectAtIndex:");

            // Copies the NSArray element by element: with two screens, count is 2 and
            // objectAtIndex: is sent for indices 0 and 1, each result wrapped through FromArray.
            for (nint i = 0; i < count; i++)
            {
                var screenHandle = ObjCRuntime.objc_msgSend_IntPtr_nint(nsArray, selObjectAtIndex, i);
                screens[i] = FromArray<NSScreen>(screenHandle);
            }

            return screens;
        }
    }

    public static NSScreen? MainScreen
    {
        get => FromProperty<NSScreen>(ObjCRuntime.objc_msgSend_IntPtr((nint)Classes.NSScreen, s_mainScreen));
    }

    public CGRect Frame => ObjCRuntime.objc_msgSend_CGRect(Handle, s_frame);
    public CGRect VisibleFrame => ObjCRuntime.objc_msgSend_CGRect(Handle, s_visibleFrame);
}
