/*
 * Callback types that receive the menu being opened or closed.
 */
namespace MacPlatformBindings.AppKit;

public delegate void MenuWillOpenHandler(NSMenu menu);
public delegate void MenuDidCloseHandler(NSMenu menu);
