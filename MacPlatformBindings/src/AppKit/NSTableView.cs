using MacPlatformBindings.Foundation;
using MacPlatformBindings.AppKit;

namespace MacPlatformBindings.AppKit;
