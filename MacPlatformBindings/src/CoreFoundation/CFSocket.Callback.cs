using System.Runtime.InteropServices;

namespace MacPlatformBindings.CoreFoundation;

/// <summary>
/// CFSocket callback type.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public delegate void CFSocketCallBack(nint s, nuint type, nint address, nint data, nint info);

/// <summary>
/// CFSocket callback type flags.
/// </summary>
[Flags]
public enum CFSocketCallBackType : ulong
{
    /// <summary>
    /// Combine flags with | to choose which events reach the callback.
    /// </summary>
    None = 0,
    /// <summary>
    /// Native code holds the callback pointer, so keep the delegate referenced until the socket is
    /// released.
    /// </summary>
    ReadCallBack = 1UL << 0,
    AcceptCallBack = 1UL << 1,
    DataCallBack = 1UL << 2,
    ConnectCallBack = 1UL << 3,
    WriteCallBack = 1UL << 4,
}
