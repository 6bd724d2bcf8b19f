using System;
using Avalonia.Data.Converters;

namespace CompiledAvaloniaXaml
{
    /// <summary>
    /// Provides the converters that the compiled fragment of the control themes builds, for the control themes of the bars (<c>{x:Static}</c>).
    /// </summary>
    public partial class BorderConverters
    {
        /// <summary>Gets the converter that keeps the bottom corners of a corner radius.</summary>
        public static IValueConverter BottomCornersConverter { get; } = (IValueConverter)XamlClosure_1.Build_158(null!);

        /// <summary>Gets the converter that keeps the left corners of a corner radius.</summary>
        public static IValueConverter LeftCornersConverter { get; } = (IValueConverter)XamlClosure_1.Build_159(null!);

        /// <summary>Gets the converter that keeps the right corners of a corner radius.</summary>
        public static IValueConverter RightCornersConverter { get; } = (IValueConverter)XamlClosure_1.Build_160(null!);

        /// <summary>Gets the converter that keeps the top corners of a corner radius.</summary>
        public static IValueConverter TopCornersConverter { get; } = (IValueConverter)XamlClosure_1.Build_161(null!);

        /// <summary>Gets the converter that keeps the left, right and bottom sides of a thickness.</summary>
        public static IValueConverter NoTopThicknessConverter { get; } = (IValueConverter)XamlClosure_1.Build_162(null!);

        /// <summary>Gets the converter that keeps the left, top and bottom sides of a thickness.</summary>
        public static IValueConverter NoRightThicknessConverter { get; } = (IValueConverter)XamlClosure_1.Build_163(null!);

        /// <summary>Gets the converter that keeps the top, right and bottom sides of a thickness.</summary>
        public static IValueConverter NoLeftThicknessConverter { get; } = (IValueConverter)XamlClosure_1.Build_164(null!);

        /// <summary>Gets the converter that keeps the left, right and top sides of a thickness.</summary>
        public static IValueConverter NoBottomThicknessConverter { get; } = (IValueConverter)XamlClosure_1.Build_165(null!);

        partial class XamlClosure_1
        {
            /// <summary>
            /// Returns the context in which a fragment builds its object: the service provider that the fragment is given.
            /// </summary>
            private static IServiceProvider CreateContext(IServiceProvider serviceProvider) => serviceProvider;
        }
    }
}
