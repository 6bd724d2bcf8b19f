using MacPlatformBindings.Foundation;

namespace MacPlatformBindings.AppKit;
