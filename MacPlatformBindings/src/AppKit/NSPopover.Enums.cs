namespace MacPlatformBindings.AppKit;

/// <summary>NSPopover.Behavior</summary>
public enum NSPopoverBehavior : long
{
    /// <summary>
    /// ApplicationDefined is 0, so it is also default(NSPopoverBehavior).
    /// </summary>
    ApplicationDefined = 0,
    Transient = 1,
    Semitransient = 2,
}

/// <summary>NSRectEdge — describes which edge a popover should prefer to stick to</summary>
public enum NSRectEdge : long
{
    /// <summary>
    /// Which screen edge MinY and MaxY denote depends on whether the view is flipped.
    /// </summary>
    MinX = 0,
    MinY = 1,
    MaxX = 2,
    MaxY = 3,
}
