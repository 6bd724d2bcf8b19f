/*
 * Builds the DataGridRow control theme in code. Build_184 is registered in MacOsTheme's resources
 * under typeof(DataGridRow) and makes a theme that picks the row background from the row's index,
 * installs a template, and adds styles for the :invalid and :selected states. Build_185 builds
 * that template's visual tree and registers each named part in the provider's name scope. The
 * styles in Build_184 reach into the template by those names, so a part's name must match in both
 * methods.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Data;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Styling;
using Daldevel.AvaloniaControls.Converters;
using Daldevel.AvaloniaControls.MarkupExtensions;

namespace Daldevel.AvaloniaTheme.MacOS.Internal;

internal partial class MacOsTheme : Styles
{
    private partial class XamlClosure_54
    {
        public static unsafe object Build_184(IServiceProvider provider)
        {
            var theme = new ControlTheme { TargetType = typeof(DataGridRow) };

            // Index 3 gives 3 % 2 = 1, so this is true; index 4 gives false.
            var isOddRow = new SelfBindingExtension(DataGridRow.IndexProperty)
            {
                Converter = DevoConverters.IsOddConverter,
            };
            // Finds the nearest DataGrid ancestor of the row and reads its RowBackground, so rows
            // follow the grid's own setting.
            var gridRowBackground = new CompiledBindingExtension(
                new CompiledBindingPathBuilder(1)
                    .Ancestor(typeof(DataGrid), 0)
                    .Property(DataGrid.RowBackgroundProperty, PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor)
                    .Build());
            var alternatingBackground = new DynamicResourceExtension("DataGridItemBackgroundAlternating");
            // The toggler returns its third binding when the first gives true. Odd rows (index 1,
            // 3, …) therefore use DataGridItemBackgroundAlternating, and even rows, including row
            // 0, use the grid's RowBackground.
            var background = new BindingTogglerExtension(
                ((CompiledBindingExtension)isOddRow).ProvideValue(provider),
                gridRowBackground.ProvideValue(provider),
                alternatingBackground.ProvideValue(provider));
            theme.Add(new Setter
            {
                Property = TemplatedControl.BackgroundProperty,
                Value = background.ProvideValue(provider),
            });

            // Build_185 is not called here. It is passed as a function pointer and runs only when
            // the template content is built.
            var template = new ControlTemplate
            {
                Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Control>(
                    (nint)(delegate*<IServiceProvider, object>)&Build_185,
                    provider),
            };
            theme.Add(new Setter
            {
                Property = TemplatedControl.TemplateProperty,
                Value = template,
            });

            // In the :invalid state, the red overlay in the template becomes visible at 40%
            // opacity over its resting value of 0.
            var invalidStyle = new Style
            {
                Selector = Selectors.Nesting(null).Class(":invalid"),
            };
            var invalidVisualStyle = new Style
            {
                Selector = Selectors.Nesting(null).Template().OfType(typeof(Rectangle)).Name("InvalidVisualElement"),
            };
            invalidVisualStyle.Add(new Setter
            {
                Property = Visual.OpacityProperty,
                Value = 0.4,
            });
            invalidStyle.Add(invalidVisualStyle);
            theme.Add(invalidStyle);

            // Selected rows repaint ItemBorder, which otherwise shows the row background through
            // the TemplateBinding in Build_185.
            var selectedStyle = new Style
            {
                Selector = Selectors.Nesting(null).Class(":selected").Template().OfType(typeof(Border)).Name("ItemBorder"),
            };
            // While the hosting window is active, the selection uses
            // DataGridItemBackgroundSelected. While it is inactive, it uses
            // SelectionInInactiveWindow.
            var selectedBackground = new WindowActiveResourceTogglerExtension("DataGridItemBackgroundSelected", "SelectionInInactiveWindow");
            selectedStyle.Add(new Setter
            {
                Property = Border.BackgroundProperty,
                Value = selectedBackground.ProvideValue(provider),
            });
            theme.Add(selectedStyle);

            return theme;
        }

        public static object Build_185(IServiceProvider provider)
        {
            // The provider must supply an INameScope. Named registers every part there so that the
            // Template() selectors above and the row can find them by name.
            var nameScope = (INameScope)provider.GetService(typeof(INameScope));
            T Named<T>(T control, string name) where T : Control
            {
                control.Name = name;
                nameScope.Register(name, control);
                return control;
            }

            var itemBorder = Named(new Border(), "ItemBorder");
            // The border paints the row's Background, so the odd/even toggle set in Build_184
            // reaches the screen through this border.
            itemBorder.Bind(Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty).ProvideValue());
            // Grid layout: column 0 holds the row header across all three rows. Column 1 holds the
            // cells (row 0), the details (row 1) and the one-pixel bottom line (row 2).
            var root = Named(new DataGridFrozenGrid
            {
                ColumnDefinitions = new ColumnDefinitions("Auto,*"),
                RowDefinitions = new RowDefinitions("*,Auto,Auto"),
            }, "PART_Root");
            itemBorder.Child = root;

            var invalidVisual = Named(new Rectangle(), "InvalidVisualElement");
            // The opacity is set at Template priority rather than as a local value, so the
            // :invalid style setter can override it. A local value would win over styles.
            invalidVisual.SetValue(Visual.OpacityProperty, 0.0, BindingPriority.Template);
            invalidVisual.Bind(Shape.FillProperty, new DynamicResourceExtension("DataGridRowInvalidBrush"));
            Grid.SetColumnSpan(invalidVisual, 2);
            var rowHeader = Named(new DataGridRowHeader(), "PART_RowHeader");
            Grid.SetRowSpan(rowHeader, 3);
            DataGridFrozenGrid.SetIsFrozen(rowHeader, true);
            var cellsPresenter = Named(new DataGridCellsPresenter(), "PART_CellsPresenter");
            Grid.SetColumn(cellsPresenter, 1);
            DataGridFrozenGrid.SetIsFrozen(cellsPresenter, true);
            var detailsPresenter = Named(new DataGridDetailsPresenter(), "PART_DetailsPresenter");
            Grid.SetRow(detailsPresenter, 1);
            Grid.SetColumn(detailsPresenter, 1);
            var bottomGridLine = Named(new Rectangle { Height = 1 }, "PART_BottomGridLine");
            Grid.SetRow(bottomGridLine, 2);
            Grid.SetColumn(bottomGridLine, 1);
            // Children are drawn in the order added, so the invalid overlay sits beneath the
            // header and the cells.
            root.Children.AddRange(new Control[] { invalidVisual, rowHeader, cellsPresenter, detailsPresenter, bottomGridLine });

            return itemBorder;
        }
    }
}
