/*
 * Stores, looks up and removes keychain generic passwords keyed by service and account. Each
 * operation builds a CFDictionary query from Security framework key constants and CFString values.
 * It then passes that query to SecItemAdd, SecItemCopyMatching or SecItemDelete and returns the
 * OSStatus or the found bytes. The key constants are read on first use from exported symbols of
 * the Security and CoreFoundation frameworks, then cached and shared by all calls.
 */
using System.Runtime.InteropServices;



using MacPlatformBindings.CoreFoundation;



namespace MacPlatformBindings.Security;

/// <summary>
/// Keychain generic-password query and delete functions.
/// </summary>
public static partial class SecItem
{
    private const string SecurityLibrary = "/System/Library/Frameworks/Security.framework/Security";

    public const int ErrSecSuccess = 0;
    public const int ErrSecItemNotFound = -25300;
    public const int ErrSecDuplicateItem = -25299;

    // Lazy-loaded framework constants
    private static readonly Lazy<nint> _secLib = new(() => NativeLibrary.Load(SecurityLibrary));
    /// <summary>
    /// Each export is the address of a variable holding the constant's pointer, which LoadConstant
    /// dereferences. The first access to any of these also loads the Security library through
    /// _secLib.
    /// </summary>
    private static readonly Lazy<nint> _kSecClass = new(() => LoadConstant("kSecClass"));
    private static readonly Lazy<nint> _kSecClassGenericPassword = new(() => LoadConstant("kSecClassGenericPassword"));
    private static readonly Lazy<nint> _kSecAttrService = new(() => LoadConstant("kSecAttrService"));
    private static readonly Lazy<nint> _kSecAttrAccount = new(() => LoadConstant("kSecAttrAccount"));
    private static readonly Lazy<nint> _kSecValueData = new(() => LoadConstant("kSecValueData"));
    private static readonly Lazy<nint> _kSecReturnData = new(() => LoadConstant("kSecReturnData"));
    private static readonly Lazy<nint> _kSecMatchLimit = new(() => LoadConstant("kSecMatchLimit"));
    private static readonly Lazy<nint> _kSecMatchLimitOne = new(() => LoadConstant("kSecMatchLimitOne"));
    /// <summary>
    /// kCFBooleanTrue is exported by CoreFoundation rather than Security, so this one loads that
    /// framework directly.
    /// </summary>
    private static readonly Lazy<nint> _kCFBooleanTrue = new(() =>
        Marshal.ReadIntPtr(NativeLibrary.GetExport(
            NativeLibrary.Load("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation"),
            "kCFBooleanTrue")));

    /// <summary>
    /// NativeLibrary.GetExport throws when the symbol is absent, so a missing constant surfaces as
    /// an exception on first access to its property.
    /// </summary>
    private static nint LoadConstant(string name)
    {
        var exportAddr = NativeLibrary.GetExport(_secLib.Value, name);
        return Marshal.ReadIntPtr(exportAddr);
    }

    [LibraryImport(SecurityLibrary, EntryPoint = "SecItemDelete")]
    private static partial int SecItemDeleteNative(nint query);

    [LibraryImport(SecurityLibrary, EntryPoint = "SecItemAdd")]
    private static partial int SecItemAddNative(nint attributes, out nint result);

    [LibraryImport(SecurityLibrary, EntryPoint = "SecItemCopyMatching")]
    private static partial int SecItemCopyMatchingNative(nint query, out nint result);

    public static nint KSecClass => _kSecClass.Value;
    public static nint KSecClassGenericPassword => _kSecClassGenericPassword.Value;
    public static nint KSecAttrService => _kSecAttrService.Value;
    public static nint KSecAttrAccount => _kSecAttrAccount.Value;
    public static nint KSecValueData => _kSecValueData.Value;
    public static nint KSecReturnData => _kSecReturnData.Value;
    public static nint KSecMatchLimit => _kSecMatchLimit.Value;
    public static nint KSecMatchLimitOne => _kSecMatchLimitOne.Value;
    public static nint KCFBooleanTrue => _kCFBooleanTrue.Value;

    /// <summary>
    /// Adds a generic password to the keychain. Returns the OSStatus code.
    /// </summary>
    public static int AddGenericPassword(string service, string account, byte[] data)
    {
        // The CF wrappers are disposed at scope end, after SecItemAdd has returned.
        using var dict = new CFDictionary();
        using var cfService = new CFString(service);
        using var cfAccount = new CFString(account);
        using var cfData = CFData.FromBytes(data);

        dict.SetValue(KSecClass, KSecClassGenericPassword);
        dict.SetValue(KSecAttrService, cfService.Handle);
        dict.SetValue(KSecAttrAccount, cfAccount.Handle);
        dict.SetValue(KSecValueData, cfData.Handle);

        // The added item is not requested back, so the out value is discarded. Adding an existing
        // service and account pair reports ErrSecDuplicateItem.
        return SecItemAddNative(dict.Handle, out _);
    }

    /// <summary>
    /// Finds a generic password in the keychain. Returns the raw byte data or null if not found.
    /// </summary>
    public static byte[]? FindGenericPassword(string service, string account)
    {
        using var dict = new CFDictionary();
        using var cfService = new CFString(service);
        using var cfAccount = new CFString(account);

        dict.SetValue(KSecClass, KSecClassGenericPassword);
        dict.SetValue(KSecAttrService, cfService.Handle);
        dict.SetValue(KSecAttrAccount, cfAccount.Handle);
        // Asking for return data with a match limit of one requests the single matching item's
        // bytes as a CFData.
        dict.SetValue(KSecReturnData, KCFBooleanTrue);
        dict.SetValue(KSecMatchLimit, KSecMatchLimitOne);

        int status = SecItemCopyMatchingNative(dict.Handle, out nint resultData);
        // Every nonzero status, ErrSecItemNotFound included, yields null.
        if (status != 0 || resultData == nint.Zero) return null;

        // The result comes from a copy call, so this method owns it and releases it after
        // GetBufferForPtr has read it.
        try
        {
            return CFData.GetBufferForPtr(resultData);
        }
        finally
        {
            CFObject.CFRelease(resultData);
        }
    }

    /// <summary>
    /// Deletes a generic password from the keychain by service and account.
    /// </summary>
    public static int DeleteGenericPassword(string service, string account)
    {
        using var dict = new CFDictionary();
        using var cfService = new CFString(service);
        using var cfAccount = new CFString(account);

        dict.SetValue(KSecClass, KSecClassGenericPassword);
        dict.SetValue(KSecAttrService, cfService.Handle);
        dict.SetValue(KSecAttrAccount, cfAccount.Handle);

        // Matches on class, service and account only. The result is the OSStatus, which is
        // ErrSecItemNotFound when nothing matched.
        return SecItemDeleteNative(dict.Handle);
    }

    /// <summary>
    /// Adds a generic password, deleting any existing one with the same service and account first.
    /// </summary>
    public static int AddOrUpdateGenericPassword(string service, string account, byte[] data)
    {
        // The delete status is ignored, so a missing item does not stop the add, and the result is
        // the add's status alone.
        DeleteGenericPassword(service, account);
        return AddGenericPassword(service, account, data);
    }
}
