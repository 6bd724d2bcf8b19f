using MacPlatformBindings.AppKit;

namespace MacPlatformBindings.AppKit;
