namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars
{
    public partial class RibbonFooterControl
    {
        /// <summary>
        /// Gets or sets the kind of message that the footer shows.
        /// </summary>
        public RibbonFooterKind Kind { get => GetValue(KindProperty); set => SetValue(KindProperty, value); }

        private void HandleKindPropertyChanged() => this.PseudoClasses.SetWorkaround(":warning", this.Kind == RibbonFooterKind.Warning);
    }
}
