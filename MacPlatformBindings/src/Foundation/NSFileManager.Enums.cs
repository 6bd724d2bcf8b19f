/*
 * Flag values for file replacement options and for search path domains.
 */
using System;
using MacPlatformBindings.Foundation;

namespace MacPlatformBindings.Foundation;

/// <summary>NSFileManagerItemReplacementOptions for replaceAtURL:withItemAtURL:...</summary>
[Flags]
public enum NSFileManagerItemReplacementOptions : ulong
{
    None = 0,
    UsingNewMetadataOnly = 1 << 0,
    WithoutDeletingBackupItem = 1 << 1,
}

/// <summary>NSSearchPathDomainMask values used with NSFileManager URLs(for...) APIs</summary>
[Flags]
public enum NSSearchPathDomain : ulong
{
    User = 1,
    Local = 2,
    Network = 4,
    System = 8,
    /// <summary>
    /// All is 0xFFFF, covering every listed domain bit (1, 2, 4 and 8) plus bits that have no name
    /// here.
    /// </summary>
    All = 0xFFFF,
}
