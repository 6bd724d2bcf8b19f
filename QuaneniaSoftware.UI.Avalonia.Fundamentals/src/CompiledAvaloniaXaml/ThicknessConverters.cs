namespace CompiledAvaloniaXaml
{
    using global::Avalonia.Controls;

    /// <summary>
    /// Holds the converters that split one border thickness between the stacked parts of a control template:
    /// each keeps the named sides of the thickness and zeroes the others.
    /// </summary>
    public partial class ThicknessConverters : ResourceDictionary
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ThicknessConverters"/> class.
        /// </summary>
        public ThicknessConverters()
        {
            AddDeferred("TopThicknessConverter", XamlClosure_1.Build_47);
            AddDeferred("LeftRightBottomThicknessConverter", XamlClosure_1.Build_48);
            AddDeferred("BottomThicknessConverter", XamlClosure_1.Build_49);
            AddDeferred("LeftTopRightThicknessConverter", XamlClosure_1.Build_50);
        }
    }
}
