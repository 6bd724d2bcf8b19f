// Stand-in for the third-party Ursa TagInputPanel (not served on NuGet), written from its caller in part 001
// (the ItemsPanel of the TagInput theme): lays the tags out in a row and wraps them onto further rows.
using Avalonia.Controls;

namespace Ursa.Controls;

public class TagInputPanel : WrapPanel
{
}
