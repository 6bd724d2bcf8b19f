namespace MacPlatformBindings.AppKit;

/// <summary>
/// NSAlert alert style.
/// </summary>
public enum NSAlertStyle : long
{
    Warning = 0,
    Informational = 1,
    Critical = 2,
}

/// <summary>
/// NSAlert button return types.
/// </summary>
public enum NSAlertButtonReturn : long
{
    First = 1000,
    Second = 1001,
    Third = 1002,
}

/// <summary>
/// NSAlert button bezel style.
/// </summary>
public enum NSBezelStyle : long
{
    Rounded = 1,
    RegularSquare = 2,
    Disclosure = 5,
    ShadowlessSquare = 6,
    Circular = 7,
    TexturedSquare = 8,
    HelpButton = 9,
    SmallSquare = 10,
    TexturedRounded = 11,
    RoundRect = 12,
    Recessed = 13,
    RoundedDisclosure = 14,
    Inline = 15,
}
