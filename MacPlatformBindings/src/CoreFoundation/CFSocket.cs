/*
 * Declares CFSocket entry points and maps .NET address families and socket types to the BSD
 * constants CoreFoundation expects. CFSocketAddress converts between IPEndPoint and raw BSD
 * sockaddr bytes. CreateData builds sockaddr_in or sockaddr_in6 bytes for the CFDataBuffer base,
 * and ParseEndPoint reads such bytes back. In both directions the port is in network byte order.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;

namespace MacPlatformBindings.CoreFoundation;

/// <summary>
/// High-level wrapper for CFSocket
/// </summary>
public static partial class CFSocket
{
    private const string CFLibrary = "/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation";

    /// <summary>
    /// The callout delegate is handed to native code, so the caller must keep it referenced for as
    /// long as the socket can still invoke it.
    /// </summary>
    [DllImport (CFLibrary)]
    public static extern nint CFSocketCreate(
        nint allocator,
        int family,
        int type,
        int protocol,
        nuint callBackTypes,
        CFSocketCallBack callout,
        nint context);

    [LibraryImport(CFLibrary)]
    public static partial nint CFSocketGetNative(nint handle);

    [LibraryImport(CFLibrary)]
    public static partial void CFSocketInvalidate(nint handle);

    [LibraryImport(CFLibrary)]
    public static partial nint CFSocketSendData(
        nint handle,
        nint address,
        nint data,
        double timeout);

    [LibraryImport(CFLibrary)]
    public static partial nint CFSocketCreateRunLoopSource(
        nint allocator,
        nint socket,
        nint order);

    [LibraryImport(CFLibrary)]
    [return: MarshalAs(UnmanagedType.U1)]
    public static partial bool CFSocketIsValid(nint handle);

    /// <summary>
    /// Unspecified, Unix, InterNetwork and AppleTalk have the same values in .NET's enum and in
    /// BSD. .NET gives InterNetworkV6 the value 23, while macOS uses 30. Any other family throws.
    /// </summary>
    public static int AddressFamilyToNative(AddressFamily family)
    {
        return family switch
        {
            AddressFamily.Unspecified => (int)AddressFamily.Unspecified,
            AddressFamily.Unix => (int)AddressFamily.Unix,
            AddressFamily.InterNetwork => (int)AddressFamily.InterNetwork,
            AddressFamily.AppleTalk => (int)AddressFamily.AppleTalk,
            AddressFamily.InterNetworkV6 => 30, // AF_INET6 on macOS
            _ => throw new ArgumentException($"Unsupported address family: {family}")
        };
    }

    /// <summary>
    /// Stream through Seqpacket share their BSD values with .NET. Unknown (-1) and zero both become
    /// 0.
    /// </summary>
    public static int SocketTypeToNative(SocketType type)
    {
        return type switch
        {
            SocketType.Unknown => 0,
            (SocketType) 0 => 0,
            SocketType.Stream => (int) SocketType.Stream,
            SocketType.Dgram => (int) SocketType.Dgram,
            SocketType.Raw => (int) SocketType.Raw,
            SocketType.Rdm => (int) SocketType.Rdm,
            SocketType.Seqpacket => (int) SocketType.Seqpacket,
            _ => throw new ArgumentException($"Unsupported socket type: {type}")
        };
    }
}

/// <summary>
/// Implements a CoreFoundation.CFData that is backed by a memory buffer of a
/// socket address structure. https://opensource.apple.com/source/CF/CF-1153.18/Base.subproj/CFSocketUtilities.c
/// </summary>
// NOTE: `The caller is responsible for ensuring that platform-specific socket address structures are large enough to subsequently support any socket communication domains they encounter.`
public sealed class CFSocketAddress (IPEndPoint endpoint) : CFDataBuffer (CreateData(endpoint))
{
    /// <summary>
    /// Wraps a native address CFData in a CFDataBuffer only to read its bytes. The wrapper is
    /// disposed when the method returns.
    /// </summary>
    public static IPEndPoint EndPointFromAddressPtr(nint address)
    {
        using CFDataBuffer buffer = new(address);

        return ParseEndPoint(buffer.Data);
    }
    
    /// <summary>
    /// Byte 0 is sa_len and byte 1 is the family. Only families 30 and 2 are accepted, and the
    /// length check guarantees the four header bytes.
    /// </summary>
    public static IPEndPoint ParseEndPoint(byte[] buffer)
    {
        if (buffer.Length < 4)
        {
            throw new ArgumentException("Buffer too small for socket address");
        }

        var family = buffer[1];

        if (family == 30) // AF_INET6
        {
            // The port is big-endian: bytes 0x1F and 0x90 give (31 << 8) | 144 = 8080.
            var port = (buffer[2] << 8) | buffer[3];
            var addressBytes = new byte[16];
            // The address starts at offset 8 because bytes 4–7 hold sin6_flowinfo.
            Buffer.BlockCopy(buffer, 8, addressBytes, 0, 16);
            var address = new IPAddress(addressBytes);
            return new IPEndPoint(address, port);
        }

        if (family == (byte)AddressFamily.InterNetwork)
        {
            var port = (buffer[2] << 8) | buffer[3];
            var addressBytes = new byte[4];
            // In sockaddr_in the four address bytes follow the port directly.
            Buffer.BlockCopy(buffer, 4, addressBytes, 0, 4);
            var address = new IPAddress(addressBytes);
            return new IPEndPoint(address, port);
        }

        throw new ArgumentException($"Unknown address family: {family}");
    }
    
    private static byte[] CreateData(IPEndPoint endpoint)
    {
        ArgumentNullException.ThrowIfNull(endpoint);

        if (endpoint.AddressFamily == AddressFamily.InterNetwork)
        {
            // sockaddr_in is 16 bytes. Bytes 8–15 (sin_zero) stay zero from the array allocation.
            var buffer = new byte[16];
            buffer[0] = 16; // sa_len
            buffer[1] = 2;  // AF_INET
            // Port 8080 (0x1F90) is stored high byte first: 0x1F, then 0x90.
            buffer[2] = (byte)(endpoint.Port >> 8);
            buffer[3] = (byte)(endpoint.Port & 0xFF);
            Buffer.BlockCopy(endpoint.Address.GetAddressBytes(), 0, buffer, 4, 4);
            return buffer;
        }
        else if (endpoint.AddressFamily == AddressFamily.InterNetworkV6)
        {
            // sockaddr_in6 is 28 bytes. Flow info (bytes 4–7) and the final four bytes stay zero.
            var buffer = new byte[28];
            buffer[0] = 28; // sa_len
            buffer[1] = 30; // AF_INET6
            buffer[2] = (byte)(endpoint.Port >> 8);
            buffer[3] = (byte)(endpoint.Port & 0xFF);
            Buffer.BlockCopy(endpoint.Address.GetAddressBytes(), 0, buffer, 8, 16);
            return buffer;
        }

        throw new ArgumentException($"Unsupported address family: {endpoint.AddressFamily}");
    }
}
