using MacPlatformBindings.SystemConfiguration;

namespace MacPlatformBindings.AppKit;
