/*
 * Reads identifying strings from the platform-expert entry of the IOKit registry.
 * GetPlatformProperty looks up that service, copies the named property as a CoreFoundation string
 * and converts it to a managed string. It releases both the property and the service handle before
 * returning, and it returns null when either lookup fails. The serial-number and UUID helpers are
 * thin wrappers that pass fixed property keys to it.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using MacPlatformBindings.Foundation;
using MacPlatformBindings.CoreFoundation;

namespace MacPlatformBindings.Darwin;

/// <summary>
/// Bindings to IOKit framework for hardware information.
/// </summary>
public static partial class IOKit
{
    private const string IOKitLibrary = "/System/Library/Frameworks/IOKit.framework/IOKit";

    [LibraryImport(IOKitLibrary, EntryPoint = "IOServiceGetMatchingService")]
    public static partial uint IOServiceGetMatchingService(uint masterPort, IntPtr matching);

    [LibraryImport(IOKitLibrary, EntryPoint = "IORegistryEntryCreateCFProperty")]
    public static partial IntPtr IORegistryEntryCreateCFProperty(uint entry, IntPtr key, IntPtr allocator, uint options);

    [LibraryImport(IOKitLibrary, EntryPoint = "IOObjectRelease")]
    public static partial int IOObjectRelease(uint obj);

    [LibraryImport(IOKitLibrary, EntryPoint = "IOServiceMatching", StringMarshalling = StringMarshalling.Utf8)]
    internal static partial IntPtr IOServiceMatching(string name);

    public static string? GetPlatformProperty(string propertyName)
    {
        // A master port of 0 asks IOKit for its default port. IOServiceGetMatchingService takes
        // ownership of the matching dictionary, so the dictionary is not released here.
        uint entry = IOServiceGetMatchingService(0, IOServiceMatching("IOPlatformExpertDevice"));
        // An entry of 0 means no matching service was found, so there is nothing to release.
        if (entry == 0) return null;
        try
        {
            using var key = new NSString(propertyName);
            // The returned property follows the Create rule: the caller owns one reference, which
            // the inner finally gives back.
            IntPtr value = IORegistryEntryCreateCFProperty(entry, key.Handle, nint.Zero, 0);
            if (value == IntPtr.Zero) return null;
            try
            {
                return NSString.ToManaged(value);
            }
            finally
            {
                CFObject.CFRelease(value);
            }
        }
        finally
        {
            // Runs on every path once the entry is nonzero, including when the property is missing
            // or conversion throws.
            IOObjectRelease(entry);
        }
    }

    public static string? GetSerialNumber() => GetPlatformProperty("IOPlatformSerialNumber");

    public static string? GetMachineUUID() => GetPlatformProperty("IOPlatformUUID");
}
