using global::MacPlatformBindings.Native;
using static global::MacPlatformBindings.Native.ObjectiveC;
using static global::MacPlatformBindings.Native.Foundation;
using static global::MacPlatformBindings.Native.AppKit;
using static global::MacPlatformBindings.Native.CoreGraphics;

namespace MacPlatformBindings.AppKit;
