/*
 * Directory codes passed to NSSearchPathForDirectoriesInDomains as 64-bit unsigned values.
 */
namespace MacPlatformBindings.Foundation;

/// <summary>NSSearchPathDirectory values used with NSSearchPathForDirectoriesInDomains</summary>
public enum NSSearchPathDirectory : ulong
{
    Application = 1,
    DemoApplication = 2,
    DeveloperApplication = 3,
    AdminApplication = 4,
    Library = 5,
    Developer = 6,
    User = 7,
    Documentation = 8,
    Document = 9,
    CoreService = 10,
    AutosavedInformation = 11,
    Desktop = 12,
    Caches = 13,
    ApplicationSupport = 14,
    Downloads = 15,
    InputMethods = 16,
    Movies = 17,
    Music = 18,
    Pictures = 19,
    PrinterDescription = 20,
    SharedPublic = 21,
    PreferencePanes = 22,
    ApplicationScripts = 23,
    /// <summary>
    /// The numbering is not contiguous, jumping from 23 to 99, so code must not treat these values
    /// as a dense range.
    /// </summary>
    ItemReplacement = 99,
    AllApplications = 100,
    AllLibraries = 101,
    Trash = 102,
}
