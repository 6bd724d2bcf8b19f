/*
 * Declares the dynamic store callback delegate and its context record, whose pointer fields follow
 * sequential layout.
 */
using System.Runtime.InteropServices;

namespace MacPlatformBindings.SystemConfiguration;

public delegate void SCDynamicStoreCallBack(nint store, nint changedKeys, nint info);

[StructLayout(LayoutKind.Sequential)]
public struct SCDynamicStoreContext
{
    public nint Version;
    public nint Info;
    public nint Retain;
    public nint Release;
    public nint CopyDescription;
}
