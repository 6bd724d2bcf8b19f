namespace MacPlatformBindings.AppKit;
