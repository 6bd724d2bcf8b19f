/*
 * Checks building and parsing Darwin socket addresses, and mapping .NET socket constants to Darwin
 * values.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using MacPlatformBindings.CoreFoundation;
using Xunit;

namespace Tests.Mac;

public class SocketAddressTests
{
    /// <summary>
    /// CreateData is private and static, so it is called by reflection.
    /// </summary>
    private static byte[] CreateData(IPEndPoint endpoint) =>
        (byte[])typeof(CFSocketAddress).GetMethod("CreateData", BindingFlags.NonPublic | BindingFlags.Static)!.Invoke(null, [endpoint])!;

    [Fact]
    public void SockaddrIsBuiltInDarwinLayoutAndParsedBack()
    {
        var v4 = new IPEndPoint(IPAddress.Parse("192.168.1.20"), 8080);
        // Expected bytes: length 16, family 2, port 8080 as 0x1F90 in network byte order, the four
        // address bytes, then eight zero bytes.
        Assert.Equal(new byte[] { 16, 2, 0x1F, 0x90, 192, 168, 1, 20, 0, 0, 0, 0, 0, 0, 0, 0 }, CreateData(v4));
        Assert.Equal(v4, CFSocketAddress.ParseEndPoint(CreateData(v4)));

        var v6 = new IPEndPoint(IPAddress.Parse("fe80::1"), 443);
        var data = CreateData(v6);
        // An IPv6 address starts with length 28 and family 30, and its bytes parse back to the
        // same endpoint.
        Assert.Equal(new byte[] { 28, 30 }, data[..2]);
        Assert.Equal(v6, CFSocketAddress.ParseEndPoint(data));
    }

    [Fact]
    public void UnknownOrShortAddressesAreRejected()
    {
        // Three bytes is too short, and family 1 is not accepted.
        Assert.Throws<ArgumentException>(() => CFSocketAddress.ParseEndPoint([16, 2, 0]));
        Assert.Throws<ArgumentException>(() => CFSocketAddress.ParseEndPoint([16, 1, 0, 0]));
    }

    [Fact]
    public void SocketConstantsAreMappedToDarwinValues()
    {
        Assert.Equal(30, CFSocket.AddressFamilyToNative(AddressFamily.InterNetworkV6));
        Assert.Equal(2, CFSocket.AddressFamilyToNative(AddressFamily.InterNetwork));
        Assert.Equal(2, CFSocket.SocketTypeToNative(SocketType.Dgram));
        // A family with no Darwin mapping throws.
        Assert.Throws<ArgumentException>(() => CFSocket.AddressFamilyToNative(AddressFamily.Ipx));
    }
}
