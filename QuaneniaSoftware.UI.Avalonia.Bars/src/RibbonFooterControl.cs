using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars
{
    /// <summary>
    /// Represents the footer found at the bottom of a dialog control.
    /// </summary>
    [PseudoClasses(":warning")]
    public partial class RibbonFooterControl : ContentControl
    {
        /// <summary>
        /// Identifies the <c>Kind</c> property.
        /// </summary>
        public static readonly StyledProperty<RibbonFooterKind> KindProperty =
            AvaloniaProperty.Register<RibbonFooterControl, RibbonFooterKind>(
                "Kind", RibbonFooterKind.Default);

        /// <summary>
        /// Initializes the <see cref="RibbonFooterControl"/> class.
        /// </summary>
        static RibbonFooterControl()
        {
            KindProperty.Changed.AddClassHandler<RibbonFooterControl>((x, y) => x.HandleKindPropertyChanged());
        }
    }
}
