using global::MacPlatformBindings.Native;
using static global::MacPlatformBindings.Native.ObjectiveC;
using static global::MacPlatformBindings.Native.Foundation;
using static global::MacPlatformBindings.Native.AppKit;

namespace MacPlatformBindings.AppKit;

public delegate void MenuWillOpenHandler(NSMenu menu);
public delegate void MenuDidCloseHandler(NSMenu menu);
