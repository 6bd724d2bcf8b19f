/*
 * Wraps a CFNetwork host object so a hostname or IP address can be resolved synchronously into IP
 * addresses or names. Each constructor creates one native host and holds its reference until
 * Dispose or the finalizer releases it. Each resolve method starts resolution, checks both the
 * error struct and the return flag, reads the resulting CFArray into managed values, and cancels
 * that resolution kind in a finally block whether reading succeeds or throws.
 */
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace MacPlatformBindings.CoreFoundation;

/// <summary>
/// Managed wrapper for CFHost.
/// </summary>
public sealed partial class CFHost : IDisposable
{
    const string CFNetworkLibrary = "/System/Library/Frameworks/CFNetwork.framework/CFNetwork";

    private nint _handle;
    public nint Handle => _handle;

    public CFHost(string hostname)
    {
        using var cfHostname = new CFString(hostname);

        _handle = CFHostCreateWithName(IntPtr.Zero, cfHostname.Handle);

        if (_handle == IntPtr.Zero)
            throw new HostResolutionException("Failed to create CFHost for hostname: " + hostname);
    }

    public CFHost(IPAddress address)
    {
        // Only the IP part of the socket address is relevant to the host object; the endpoint just
        // supplies the sockaddr encoding.
        using var cfAddress = new CFSocketAddress(
            new IPEndPoint(address, 0) // port 0 as hosts don't care about port
        );

        // The host is created under the Create rule, so this wrapper owns one reference, which is
        // released in Dispose.
        _handle = CFHostCreateWithAddress(IntPtr.Zero, cfAddress.Handle);

        if (_handle == IntPtr.Zero)
            throw new HostResolutionException($"Failed to create CFHost for address: {address}");
    }

    public IPAddress[] ResolveAddresses()
    {
        CFStreamError err = default;
        bool success = CFHostStartInfoResolution(_handle, CFHostInfoType.Addresses, ref err);
        // The error code is checked before the return flag, so a nonzero code always produces this
        // message even when the call also returned false.
        if (err.Code != 0)
            throw new HostResolutionException("Make sure you've entered a valid hostname or IP.");

        if (!success)
            throw new HostResolutionException("CFHostStartInfoResolution returned false");

        try
        {
            // The Get function leaves ownership with the host, so the array is wrapped with owns:
            // false rather than taken over.
            using (var hostAddresses = new CFArray(CFHostGetAddressing(_handle, ref success), owns: false))
            {
                var addressCount = hostAddresses.Count;
                var addresses = new IPAddress[addressCount];

                for (int i = 0; i < addressCount; i++)
                {
                    nint sockaddrPtr = hostAddresses.GetValue(i);

                    // Each array entry is CFData holding a raw Darwin sockaddr, whose layout
                    // starts with a length byte at offset 0 and the family byte at offset 1.
                    byte[] managed = CFData.GetBufferForPtr(sockaddrPtr);

                    if (managed.Length < 8) // sockaddr_in is at least 8 bytes
                        throw new HostResolutionException(
                            "Unexpected data buffer from host address: " +
                            BitConverter.ToString(managed)
                        );

                    // Determine address family and extract bytes
                    byte[] ipBytes;
                    // 'sa_family' is at offset 1
                    byte family = managed[1];

                    // For sockaddr_in the layout is length(1), family(1), port(2), then the 4-byte
                    // address, hence offset 4.
                    if (family == (uint)AddressFamily.InterNetwork) // IPv4
                    {
                        ipBytes = new byte[4];
                        Buffer.BlockCopy(managed, 4, ipBytes, 0, 4); // sin_addr.s_addr at offset 4
                    }
                    else if (family == 30) // IPv6 (AF_INET6 on Darwin)
                    {
                        // For sockaddr_in6 the layout is length(1), family(1), port(2),
                        // flowinfo(4), then the 16-byte address, hence offset 8.
                        ipBytes = new byte[16];
                        Buffer.BlockCopy(managed, 8, ipBytes, 0, 16); // sin6_addr at offset 8
                    }
                    else
                    {
                        throw new HostResolutionException("Unexpected address family: " + family);
                    }

                    addresses[i] = new IPAddress(ipBytes);
                }

                return addresses;
            }
        }
        finally
        {
            // Runs after the result array has been read and disposed, or after any throw inside
            // the loop.
            CFHostCancelInfoResolution(_handle, CFHostInfoType.Addresses);
        }
    }

    public string[] ResolveNames(bool throwOnError = true)
    {
        CFStreamError err = default;
        bool success = CFHostStartInfoResolution(_handle, CFHostInfoType.Names, ref err);
        if (err.Code != 0)
        {
            // With throwOnError false, every failure path returns an empty array instead of
            // throwing.
            if (throwOnError)
                throw new HostResolutionException($"CFHostStartInfoResolution error code {err.Code} domain {err.Domain}");
            return Array.Empty<string>();
        }

        if (success == false)
        {
            if (throwOnError)
                throw new HostResolutionException("CFHostStartInfoResolution returned false for resolved");
            return Array.Empty<string>();
        }

        try
        {
            using (var hostNames = new CFArray(CFHostGetNames(_handle, ref success), owns: false))
            {
                var nameCount = hostNames.Count;
                var names = new string[nameCount];

                for (int i = 0; i < nameCount; i++)
                {
                    nint valuePtr = hostNames.GetValue(i);
                    // Null entries or failed conversions become empty strings, so the result
                    // always has one slot per array entry.
                    names[i] = valuePtr == IntPtr.Zero ? string.Empty : CFString.ToManaged(valuePtr) ?? string.Empty;
                }

                return names;
            }
        }
        finally
        {
            CFHostCancelInfoResolution(_handle, CFHostInfoType.Names);
        }
    }

    #region Disposal and Finalization

    /// <summary>
    /// The finalizer releases the native host if Dispose was never called; Dispose suppresses it so
    /// the release happens only once.
    /// </summary>
    ~CFHost() => Dispose(false);

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    void Dispose(bool disposing)
    {
        if (_handle != IntPtr.Zero)
        {
            CFObject.CFRelease(_handle);
            // Zeroing the handle makes a repeated Dispose a no-op.
            _handle = IntPtr.Zero;
        }
    }

    #endregion Disposal

    #region Native types

    /// <summary>
    /// Values are passed straight to CFNetwork and must match its info-type constants.
    /// </summary>
    private enum CFHostInfoType : int
    {
        Addresses = 0,
        Names = 1,
        Reachability = 2,
    }

    /// <summary>
    /// Field order and sizes mirror the native struct, a pointer-sized domain followed by a 32-bit
    /// code, so the ref parameter marshals without conversion.
    /// </summary>
    private struct CFStreamError
    {
        public nint Domain;
        public int Code;
    }

    #endregion Native types

    #region CoreFramework P/Invoke methods

    [LibraryImport(CFNetworkLibrary)]
    private static partial nint CFHostCreateWithName(nint allocator, nint hostname);

    [LibraryImport(CFNetworkLibrary)]
    private static partial nint CFHostCreateWithAddress(nint allocator, nint addr);

    /// <summary>
    /// The native Boolean is one byte, so the return value is marshalled as a single byte rather
    /// than a 4-byte BOOL.
    /// </summary>
    [return: MarshalAs(UnmanagedType.I1)]
    [LibraryImport(CFNetworkLibrary)]
    private static partial bool CFHostStartInfoResolution(
        nint cfHost, CFHostInfoType info, ref CFStreamError err);

    [return: MarshalAs(UnmanagedType.I1)]
    [LibraryImport(CFNetworkLibrary)]
    private static partial bool CFHostCancelInfoResolution(nint cfHost, CFHostInfoType info);

    [LibraryImport(CFNetworkLibrary)]
    unsafe private static partial nint CFHostGetAddressing(
       nint cfHost, [MarshalAs(UnmanagedType.U1)] ref bool hasBeenResolved);

    [LibraryImport(CFNetworkLibrary)]
    unsafe private static partial nint CFHostGetNames(
       nint cfHost, [MarshalAs(UnmanagedType.U1)] ref bool hasBeenResolved);

    #endregion P/Invoke methods
}
