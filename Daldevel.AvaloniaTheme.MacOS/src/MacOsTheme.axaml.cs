/*
 * Builds the macOS theme's style set in two stages. The constructor first loads the companion XAML
 * into this Styles object, then appends a batch of deferred entries to its Resources dictionary.
 * Each entry pairs a key with a static builder reached through a function pointer, and the
 * deferred factory holds the constructor's service provider for when the builder eventually runs.
 * Most builders return a new SolidColorBrush whose Color is bound to a System* color resource
 * through CreateDynamicBrush, so the brush follows that color instead of freezing it when the
 * theme loads.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Media;
using Avalonia.Styling;

namespace Daldevel.AvaloniaTheme.MacOS.Internal;

partial class MacOsTheme : Styles
{
    /// <summary>
    /// The provider passed here is captured by every deferred factory added below and is used again
    /// when a builder runs, which can be long after this constructor has returned.
    /// </summary>
    public MacOsTheme(IServiceProvider serviceProvider)
    {
        // Loading has to come first, because AddBuiltResources writes into Resources as it stands
        // after the load. The entries added there join whatever the XAML already defined.
        AvaloniaXamlLoader.Load(serviceProvider, this);
        AddBuiltResources(serviceProvider);
    }

    /// <summary>
    /// Registers what the compiled builders below make, deferred like the resources of the XAML: the DataGridRow
    /// theme, the left/right Expander chevron themes in place of Fluent's, and the palette brushes.
    /// </summary>
    private unsafe void AddBuiltResources(IServiceProvider serviceProvider)
    {
        // The builder's address travels as an nint, so every target must be a static method taking
        // an IServiceProvider and returning object. The cast throws if Resources is not a
        // ResourceDictionary.
        void Add(object key, delegate*<IServiceProvider, object> build) =>
            ((ResourceDictionary)Resources).AddDeferred(key, XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)build, serviceProvider));

        // Keyed by the DataGridRow type rather than by a string, so it is found by a type-keyed
        // lookup and not by name.
        Add(typeof(DataGridRow), &XamlClosure_54.Build_184);
        Add("FluentExpanderToggleButtonLeftTheme", &ExpanderChevronThemes.BuildLeftChevronTheme);
        Add("FluentExpanderToggleButtonRightTheme", &ExpanderChevronThemes.BuildRightChevronTheme);

        // The registered key and the system color behind it need not match. ForegroundLowBrush
        // reads SystemBaseMediumColor, TextBoxBottomBorderBrush reads SystemBaseMediumLowColor,
        // and SelectionInInactiveWindow reads SystemListMediumColor.
        Add("ForegroundLowBrush", &XamlClosure_54.BuildBaseMediumColorBrush);
        Add("TextBoxBottomBorderBrush", &XamlClosure_54.BuildBaseMediumLowColorOpaqueBrush);
        Add("TagInputTagBackgroundBrush", &XamlClosure_54.BuildListMediumColorBrush);
        Add("DataGridItemBackgroundAlternating", &XamlClosure_54.BuildListLowColorAlternateBrush);
        Add("DataGridItemBackgroundSelected", &XamlClosure_54.BuildAccentColorBrush);
        Add("SelectionInInactiveWindow", &XamlClosure_54.BuildListMediumColorSecondBrush);
        Add("ChromeMediumColorBrush", &XamlClosure_54.BuildChromeMediumColorBrush);
        Add("AltHighColorBrush", &XamlClosure_54.BuildAltHighColorBrush);
        Add("ListLowColorBrush", &XamlClosure_54.BuildListLowColorBrush);
        Add("ChromeMediumLowColorBrush", &XamlClosure_54.BuildChromeMediumLowColorBrush);
        Add("ListMediumColorAlternateBrush", &XamlClosure_54.BuildListMediumColorAlternateBrush);
        Add("BaseHighColorBrush", &XamlClosure_54.BuildBaseHighColorBrush);
        Add("ListLowColorSecondBrush", &XamlClosure_54.BuildListLowColorSecondBrush);
        Add("ErrorTextColorBrush", &XamlClosure_54.BuildErrorTextColorBrush);
        Add("AccentColorSecondBrush", &XamlClosure_54.BuildAccentColorSecondBrush);
        Add("AccentColorThirdBrush", &XamlClosure_54.BuildAccentColorThirdBrush);
        Add("AccentColorFourthBrush", &XamlClosure_54.BuildAccentColorFourthBrush);
        Add("BaseHighColorSecondBrush", &XamlClosure_54.BuildBaseHighColorSecondBrush);
        Add("AltMediumColorBrush", &XamlClosure_54.BuildAltMediumColorBrush);
        Add("ErrorTextColorSecondBrush", &XamlClosure_54.BuildErrorTextColorSecondBrush);
        Add("ChromeMediumLowColorSecondBrush", &XamlClosure_54.BuildChromeMediumLowColorSecondBrush);
        Add("BaseMediumColorSecondBrush", &XamlClosure_54.BuildBaseMediumColorSecondBrush);
        Add("AltHighColorSecondBrush", &XamlClosure_54.BuildAltHighColorSecondBrush);
        Add("ListLowColorThirdBrush", &XamlClosure_54.BuildListLowColorThirdBrush);
    }

    private partial class XamlClosure_54
    {
        /// <summary>
        /// Each Build method here is a one-line forwarder to CreateDynamicBrush. Several share a
        /// source key, for example SystemListLowColor backs four of them, and they differ only in
        /// the resource key they are registered under.
        /// </summary>
        public static object BuildBaseMediumColorBrush(IServiceProvider serviceProvider)
        {
            return CreateDynamicBrush(serviceProvider, "SystemBaseMediumColor");
        }

        public static object BuildAltHighColorBrush(IServiceProvider serviceProvider)
        {
            return CreateDynamicBrush(serviceProvider, "SystemAltHighColor");
        }

        public static object BuildListLowColorBrush(IServiceProvider serviceProvider)
        {
            return CreateDynamicBrush(serviceProvider, "SystemListLowColor");
        }

        public static object BuildListMediumColorBrush(IServiceProvider serviceProvider)
        {
            return CreateDynamicBrush(serviceProvider, "SystemListMediumColor");
        }

        public static object BuildChromeMediumLowColorBrush(IServiceProvider serviceProvider)
        {
            return CreateDynamicBrush(serviceProvider, "SystemChromeMediumLowColor");
        }

        public static object BuildChromeMediumColorBrush(IServiceProvider serviceProvider)
        {
            return CreateDynamicBrush(serviceProvider, "SystemChromeMediumColor");
        }

        /// <summary>
        /// SystemListMediumColor backs three builders: this one, BuildListMediumColorBrush and
        /// BuildListMediumColorSecondBrush.
        /// </summary>
        public static object BuildListMediumColorAlternateBrush(IServiceProvider serviceProvider)
        {
            return CreateDynamicBrush(serviceProvider, "SystemListMediumColor");
        }

        public static object BuildBaseHighColorBrush(IServiceProvider serviceProvider)
        {
            return CreateDynamicBrush(serviceProvider, "SystemBaseHighColor");
        }

        public static object BuildListLowColorAlternateBrush(IServiceProvider serviceProvider)
        {
            return CreateDynamicBrush(serviceProvider, "SystemListLowColor");
        }

        public static object BuildListLowColorSecondBrush(IServiceProvider serviceProvider)
        {
            return CreateDynamicBrush(serviceProvider, "SystemListLowColor");
        }

        public static object BuildErrorTextColorBrush(IServiceProvider serviceProvider)
        {
            return CreateDynamicBrush(serviceProvider, "SystemErrorTextColor");
        }

        public static object BuildAccentColorBrush(IServiceProvider serviceProvider)
        {
            return CreateDynamicBrush(serviceProvider, "SystemAccentColor");
        }

        /// <summary>
        /// SystemAccentColor backs four builders, and DataGridItemBackgroundSelected plus the three
        /// AccentColor keys all end up reading it.
        /// </summary>
        public static object BuildAccentColorSecondBrush(IServiceProvider serviceProvider)
        {
            return CreateDynamicBrush(serviceProvider, "SystemAccentColor");
        }

        public static object BuildAccentColorThirdBrush(IServiceProvider serviceProvider)
        {
            return CreateDynamicBrush(serviceProvider, "SystemAccentColor");
        }

        public static object BuildAccentColorFourthBrush(IServiceProvider serviceProvider)
        {
            return CreateDynamicBrush(serviceProvider, "SystemAccentColor");
        }

        public static object BuildBaseHighColorSecondBrush(IServiceProvider serviceProvider)
        {
            return CreateDynamicBrush(serviceProvider, "SystemBaseHighColor");
        }

        public static object BuildAltMediumColorBrush(IServiceProvider serviceProvider)
        {
            return CreateDynamicBrush(serviceProvider, "SystemAltMediumColor");
        }

        public static object BuildErrorTextColorSecondBrush(IServiceProvider serviceProvider)
        {
            return CreateDynamicBrush(serviceProvider, "SystemErrorTextColor");
        }

        /// <summary>
        /// The only builder that passes an opacity. The brush takes its color from
        /// SystemBaseMediumLowColor but is drawn at 0.4 opacity, so a fully opaque source color
        /// renders at 40% coverage.
        /// </summary>
        public static object BuildBaseMediumLowColorOpaqueBrush(IServiceProvider serviceProvider)
        {
            return CreateDynamicBrush(serviceProvider, "SystemBaseMediumLowColor", 0.4);
        }

        public static object BuildChromeMediumLowColorSecondBrush(IServiceProvider serviceProvider)
        {
            return CreateDynamicBrush(serviceProvider, "SystemChromeMediumLowColor");
        }

        public static object BuildBaseMediumColorSecondBrush(IServiceProvider serviceProvider)
        {
            return CreateDynamicBrush(serviceProvider, "SystemBaseMediumColor");
        }

        public static object BuildAltHighColorSecondBrush(IServiceProvider serviceProvider)
        {
            return CreateDynamicBrush(serviceProvider, "SystemAltHighColor");
        }

        public static object BuildListLowColorThirdBrush(IServiceProvider serviceProvider)
        {
            return CreateDynamicBrush(serviceProvider, "SystemListLowColor");
        }

        /// <summary>
        /// Registered as SelectionInInactiveWindow, so that key shows the same list color as
        /// TagInputTagBackgroundBrush while remaining a separate brush object.
        /// </summary>
        public static object BuildListMediumColorSecondBrush(IServiceProvider serviceProvider)
        {
            return CreateDynamicBrush(serviceProvider, "SystemListMediumColor");
        }

        /// <summary>
        /// Creates a new brush on every call, so two keys never share an instance even when they
        /// read the same system color. Changing one brush therefore leaves the others untouched.
        /// </summary>
        private static SolidColorBrush CreateDynamicBrush(IServiceProvider serviceProvider, string resourceKey, double? opacity = null)
        {
            var brush = new SolidColorBrush();
            // A null opacity leaves the brush at its default Opacity of 1, so the system color
            // shows exactly as defined.
            if (opacity.HasValue)
            {
                brush.Opacity = opacity.Value;
            }

            // The lookup is made through the serviceProvider handed to the builder, not through a
            // control the brush is later applied to.
            var extension = new DynamicResourceExtension(resourceKey);
            // The brush binds the Color rather than assigning it, because ProvideValue returns a
            // binding source and not a Color. As a result, the brush's Color tracks the named
            // resource when it changes, for example on a theme variant switch, instead of keeping
            // the value it had when the brush was built.
            brush.Bind(SolidColorBrush.ColorProperty, extension.ProvideValue(serviceProvider));
            return brush;
        }
    }
}
