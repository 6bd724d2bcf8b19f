using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using QuaneniaSoftware.Extensions;
using QuaneniaSoftware.Properties.Bars;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;
using QuaneniaSoftware.UI.Avalonia.Controls.Templates;
using QuaneniaSoftware.UI.Avalonia.Data;
using QuaneniaSoftware.UI.Avalonia.Input;
using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Styling;
using Avalonia.VisualTree;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Represents a gallery control for a menu.
/// </summary>
/// <remarks>
/// <para>
/// <see cref="BarMenuGallery"/> is most often used as a menu item.  When the menu <see cref="ItemsControl.ItemsSource"/> contains items
/// that all share a common property value, they will be automatically grouped by the <see cref="BarMenuGallery"/>.
/// </para>
/// <para>
/// Use the <see cref="CategoryHeaderTemplateProperty"/> property to assign a custom template to category headers.
/// Alternatively, use the <see cref="DefaultCategoryHeaderTemplate"/> to assign a default custom template to category headers that
/// do not have templates explicitly applied.
/// </para>
/// <para>
/// Use <see cref="CategoryContainerTheme"/> to restyle the category containers, which are instances of
/// <see cref="GroupItem"/>.
/// </para>
/// </remarks>
[TemplatePart("PART_FilterButton", typeof(BarMenuGalleryFilterButton))]
[TemplatePart("PART_ResizablePanel", typeof(BarMenuGalleryResizablePanel))]
[ToolboxItem(false)]
[PseudoClasses(":no-padding")]
public class BarMenuGallery : BarGalleryBase, IDragResizableControl
{
    /* Fields */
    private BarMenuGalleryFilterButton filterButton;
    private bool isFilterButtonVisible;
    private IEnumerable originalItemsSource;

    /* Commands */
    private DelegateCommand<string> selectFilterCategoryCommand;

    /* Dependency Properties */
    public static readonly StyledProperty<bool> AreSurroundingSeparatorsAllowedProperty
        = AvaloniaProperty.Register<BarMenuGallery, bool>(nameof(AreSurroundingSeparatorsAllowed), true);

    public static readonly StyledProperty<bool> CanCategorizeProperty
        = AvaloniaProperty.Register<BarMenuGallery, bool>(nameof(CanCategorize), true);

    public static readonly StyledProperty<bool> CanFilterProperty
        = AvaloniaProperty.Register<BarMenuGallery, bool>(nameof(CanFilter), false);

    public static readonly StyledProperty<ControlTheme> CategoryContainerThemeProperty
        = AvaloniaProperty.Register<BarMenuGallery, ControlTheme>(nameof(CategoryContainerTheme));

    public static readonly StyledProperty<IDataTemplate> CategoryHeaderTemplateProperty
        = AvaloniaProperty.Register<BarMenuGallery, IDataTemplate>("CategoryHeaderTemplate",
            coerce: (o, v) => ((BarMenuGallery)o).CoerceCategoryHeaderTemplate(v));

    public static readonly StyledProperty<IDataTemplate> DefaultCategoryHeaderTemplateProperty
        = AvaloniaProperty.Register<BarMenuGallery, IDataTemplate>(nameof(DefaultCategoryHeaderTemplate));

    public static readonly StyledProperty<bool> HasCategoryHeadersProperty
        = AvaloniaProperty.Register<BarMenuGallery, bool>("HasCategoryHeaders", true);

    public static readonly DirectProperty<BarMenuGallery, bool> IsFilterButtonVisibleProperty
        = AvaloniaProperty.RegisterDirect<BarMenuGallery, bool>(nameof(IsFilterButtonVisible),
            x => x.IsFilterButtonVisible);

    public static readonly StyledProperty<IDataTemplateSelector> ItemTemplateSelectorProperty
        = AvaloniaProperty.Register<BarMenuGallery, IDataTemplateSelector>(nameof(ItemTemplateSelector),
            defaultBindingMode: BindingMode.OneWay);

    public static readonly StyledProperty<int> MaxColumnCountProperty
        = AvaloniaProperty.Register<BarMenuGallery, int>(nameof(MaxColumnCount), int.MaxValue,
            validate: Int32Extensions.IsPositive);

    public static readonly StyledProperty<int> MinColumnCountProperty
        = AvaloniaProperty.Register<BarMenuGallery, int>(nameof(MinColumnCount), 1, validate: Int32Extensions.IsPositive);

    public static readonly StyledProperty<ControlResizeMode> ResizeModeProperty
        = AvaloniaProperty.Register<BarMenuGallery, ControlResizeMode>(nameof(ResizeMode));

    public static readonly StyledProperty<string> SelectedFilterCategoryProperty
        = AvaloniaProperty.Register<BarMenuGallery, string>(nameof(SelectedFilterCategory),
            defaultBindingMode: BindingMode.TwoWay);

    public static readonly StyledProperty<bool> UseMenuItemAppearanceProperty
        = AvaloniaProperty.Register<BarMenuGallery, bool>(nameof(UseMenuItemAppearance));

    public static readonly StyledProperty<bool> UseMenuItemIndentProperty
        = AvaloniaProperty.Register<BarMenuGallery, bool>(nameof(UseMenuItemIndent));

    /* Other */
    private BarMenuGalleryResizablePanel resizablePanel;
    private double? surroundingMenuItemMaxWidth;

    /// <summary>
    /// Initializes static members of the <see cref="BarMenuGallery"/> class.
    /// </summary>
    static BarMenuGallery()
    {
        // Override default values
        BarControlService.IsMenuControlProperty.OverrideDefaultValue<BarMenuGallery>(true);

        ItemsSourceProperty.OverrideMetadata<BarMenuGallery>(
            new StyledPropertyMetadata<IEnumerable>(
                coerce: (o, v) => ((BarMenuGallery)o).CoerceItemsSource(v)));

        // Define property change handlers
        AreSurroundingSeparatorsAllowedProperty.Changed.AddClassHandler<BarMenuGallery>((x, e) => x.OnAreSurroundingSeparatorsAllowedPropertyChanged());
        CanCategorizeProperty.Changed.AddClassHandler<BarMenuGallery>((x, e) => x.OnCanCategorizePropertyChanged());
        CanFilterProperty.Changed.AddClassHandler<BarMenuGallery>((x, e) => x.OnCanFilterPropertyChanged());
        CategoryHeaderTemplateProperty.Changed.AddClassHandler<BarMenuGallery>((x, e) =>
            x.CoerceValue(CategoryHeaderTemplateProperty));
        DefaultCategoryHeaderTemplateProperty.Changed.AddClassHandler<BarMenuGallery>((x, e) =>
            x.CoerceValue(CategoryHeaderTemplateProperty));
        ItemTemplateSelectorProperty.Changed.AddClassHandler<BarMenuGallery>((x, e) =>
            x.OnItemTemplateSelectorPropertyChanged());
        MaxColumnCountProperty.Changed.AddClassHandler<BarMenuGallery>((x, e) => x.OnMaxColumnCountPropertyChanged());
        MinColumnCountProperty.Changed.AddClassHandler<BarMenuGallery>((x, e) => x.InvalidateItemsHostPanelLayouts());
        SelectedFilterCategoryProperty.Changed.AddClassHandler<BarMenuGallery>((x, e) =>
            x.OnSelectedFilterCategoryPropertyChanged());
        UseMenuItemAppearanceProperty.Changed.AddClassHandler<BarMenuGallery>((x, e) => x.OnUseMenuItemAppearancePropertyChanged());
        UseMenuItemIndentProperty.Changed.AddClassHandler<BarMenuGallery>((x, e) => x.InvalidateItemsHostPanelLayouts());

        ScrollViewer.ScrollChangedEvent.AddClassHandler<BarMenuGallery>(OnScrollChanged);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="BarMenuGallery"/> class.
    /// </summary>
    public BarMenuGallery()
    {
        // Force ItemsSource coerce
        CoerceValue(ItemsSourceProperty);
    }

    /// <summary>
    /// Gets whether the user has resized the gallery.
    /// </summary>
    internal bool HasRequestedSize => this.GetResizablePanel()?.RequestedSize.HasValue == true;

    /// <inheritdoc cref="IDragResizableControl.ApplyDragResizeDelta" />
    void IDragResizableControl.ApplyDragResizeDelta(double horizontalDelta, double verticalDelta)
    {
        // If the panel has been resized in the past, update it
        if (this.GetResizablePanel() is BarMenuGalleryResizablePanel panel)
        {
            Size? newSize = default;
            if (panel.RequestedSize.HasValue)
                newSize = new Size(
                    Math.Max(0, panel.RequestedSize.Value.Width + horizontalDelta),
                    Math.Max(0, panel.RequestedSize.Value.Height + verticalDelta));
            else
            {
                if (panel.Bounds.Width > 0)
                    if (panel.Bounds.Height > 0)
                        newSize = new Size(
                            Math.Max(0, panel.Bounds.Width + horizontalDelta),
                            Math.Max(0, panel.Bounds.Height + verticalDelta));
            }

            if (newSize.HasValue)
            {
                panel.RequestedSize = newSize;
                panel.InvalidateMeasureForVisualAncestorPath<BarMenuFlyoutPresenter>(true);
            }
        }
    }

    private IDataTemplate CoerceCategoryHeaderTemplate(IDataTemplate template)
    {
        return template ?? DefaultCategoryHeaderTemplate;
    }

    private IEnumerable CoerceItemsSource(IEnumerable itemsSource)
    {
        // Save the original used as coercion input
        this.originalItemsSource = itemsSource;

        if (this.IsCategorizing)
        {
            if (itemsSource is ICollectionView iCollectionView)
            {
                // Apply the filter only when filtering is enabled
                iCollectionView.Filter = this.CanFilter ? new Predicate<object>(this.FilterItem) : null;

                // Use custom enumerable
                itemsSource = new GroupItemUnionEnumerable(iCollectionView);
            }
        }
        else if (itemsSource is ICollectionView plainView && Equals(plainView.Filter, new Predicate<object>(this.FilterItem)))
        {
            // Remove the category filter applied while categorizing
            plainView.Filter = null;
        }

        // Refresh the filter to reflect latest grouping
        this.UpdateIsFilterButtonVisible();

        return itemsSource;
    }

    private BarMenuItem CreateFilterMenuItem(string category)
    {
        var text = category ?? SR.GetString(SRName.UIRibbonMenuItemAllFilterText);
        var menuItem = MenuHelper.CreateBarMenuItem(sourceControl: null, text,
            command: this.SelectFilterCategoryCommand,
            commandParameter: category,
            isChecked: category?.Equals(this.SelectedFilterCategory) ?? this.SelectedFilterCategory == null);
        menuItem.StaysOpenOnClick = true;
        return menuItem;
    }

    internal BarMenuGalleryFilterButton FilterButton
    {
        set
        {
            if (!ReferenceEquals(this.filterButton, value))
            {
                // Detach event handlers from old value
                if (this.filterButton != null)
                {
                    this.filterButton.Closed -= this.OnFilterButtonClosed;
                    this.filterButton.Opening -= this.OnFilterButtonOpening;
                }

                this.filterButton = value;

                // Attach event handlers to new value
                if (this.filterButton != null)
                {
                    this.filterButton.Closed += this.OnFilterButtonClosed;
                    this.filterButton.Opening += this.OnFilterButtonOpening;
                    this.UpdateFilterButtonLabel();
                }
            }
        }
    }

    private double GetRequestedMinWidth()
    {
        return this.FindAncestorOfType<ResizablePopupContentHost>()?.RequestedMinWidth ?? 0;
    }

    internal double GetResolvedGalleryMinWidth()
    {
        double requestedMinWidth = this.GetRequestedMinWidth();

        double requestedMaxWidth = this.SurroundingMenuItemMaxWidth ?? default;
        double finalMinWidth = Math.Max(requestedMinWidth, requestedMaxWidth);

        return finalMinWidth;
    }

    internal void InvalidateItemsHostPanelLayouts()
    {
        // Force measurement of the entire visual path, starting with the panel
        foreach (var panel
            in this.GetVisualDescendants().OfType<BarMenuGalleryPanel>())
            panel.InvalidateMeasureForVisualAncestorPath<BarMenuGallery>(true);

        // Force the entire menu panel path to get new layout
        if (this.GetVisualParent() is BarMenuPanel menuPanel)
            menuPanel.InvalidateMeasure();
    }

    internal bool IsCategorizing
    {
        get => this.CanCategorize && this.originalItemsSource is ICollectionView iCollectionView ? iCollectionView.HasGroups : false;
    }

    private bool GetIsFilterActive()
    {
        return this.CanFilter && this.IsCategorizing && this.originalItemsSource is ICollectionView iCollectionView ? iCollectionView.HasFilter : false;
    }

    private BarMenuGalleryPanel GetItemsHostPanel()
    {
        return ItemsPanelRoot as BarMenuGalleryPanel;
    }

    private void OnAreSurroundingSeparatorsAllowedPropertyChanged()
    {
        this.InvalidateMeasureForVisualAncestorPath<BarMenuPanel>(true);
        this.UpdatePseudoClasses();
    }

    private void OnCanCategorizePropertyChanged()
    {
        // Force ItemsSource coerce
        this.CoerceValue(ItemsSourceProperty);

        this.UpdateIsFilterButtonVisible();
    }

    private void OnCanFilterPropertyChanged()
    {
        // Force ItemsSource coerce
        this.CoerceValue(ItemsSourceProperty);

        this.UpdateIsFilterButtonVisible();
    }

    private void OnFilterButtonClosed(object sender, RoutedEventArgs e)
    {
        this.filterButton?.Items.Clear();
    }

    private void OnFilterButtonOpening(object sender, CancelRoutedEventArgs e)
    {
        if (this.filterButton != null)
            if (this.originalItemsSource is ICollectionView iCollectionView && iCollectionView.HasGroups)
                if (iCollectionView.GetGroupNames(true).Where(x => !string.IsNullOrEmpty(x)) is IEnumerable<string> groupNames && groupNames.Any())
                {
                    this.filterButton.Items.Clear();
                    var iAllItem = CreateFilterMenuItem(null);
                    this.filterButton.Items.Add(iAllItem);
                    foreach (var groupName in groupNames.OrderBy(x => x))
                        this.filterButton.Items.Add(CreateFilterMenuItem(groupName));
                }
    }

    private bool FilterItem(object item)
    {
        if (!string.IsNullOrEmpty(this.SelectedFilterCategory))
        {
            if (this.originalItemsSource is ICollectionView iCollectionView && iCollectionView.HasGroups)
            {
                var groupName = iCollectionView.ResolveGroupName(item);
                return string.Compare(groupName, this.SelectedFilterCategory, StringComparison.OrdinalIgnoreCase) == 0;
            }
        }

        return true;
    }

    private void OnItemTemplateSelectorPropertyChanged()
    {
        for (int i = this.Items.Count - 1; i >= 0; i--)
        {
            var container = this.ContainerFromIndex(i);
            var item = this.Items[i];

            ApplyItemTemplateSelector(this, container, item);
        }
    }

    private void OnMaxColumnCountPropertyChanged()
    {
        this.InvalidateItemsHostPanelLayouts();
        UpdatePseudoClasses();
    }

    private static void OnScrollChanged(BarMenuGallery gallery, RoutedEventArgs e)
    {
        // Kick off rendering to take the scroll changes into account
        gallery.InvalidateVisual();
    }

    private void OnSelectedFilterCategoryPropertyChanged()
    {
        this.UpdateFilterButtonLabel();
        this.RefreshFilter();
    }

    private void OnUseMenuItemAppearancePropertyChanged()
    {
        this.TransferPropertyValueToItemsControlChildren<BarGalleryItem>(BarGalleryItem.UseMenuItemAppearanceProperty,
            this.GetUseMenuItemAppearance);
        this.UpdatePseudoClasses();
    }

    private void RefreshFilter()
    {
        if (this.CanFilter)
            if (this.originalItemsSource is ICollectionView iCollectionView && iCollectionView.HasFilter)
            {
                iCollectionView.Refresh();

                // Force ItemsSource coerce
                this.CoerceValue(ItemsSourceProperty);
            }
    }

    private void ResetLayout()
    {
        foreach (var panel
            in this.GetVisualDescendants().OfType<BarMenuGalleryPanel>())
            panel.InvalidateMeasure();

        this.GetResizablePanel()?.ResetRequestedSize();
    }

    private BarMenuGalleryResizablePanel GetResizablePanel()
    {
        return this.resizablePanel;
    }

    private void SetResizablePanel(BarMenuGalleryResizablePanel panel)
    {
        this.resizablePanel = panel;
    }

    private void SelectFilterCategory(string category)
    {
        if (category == string.Empty)
            category = null;
        this.SelectedFilterCategory = category;
    }

    internal double? SurroundingMenuItemMaxWidth
    {
        get => this.surroundingMenuItemMaxWidth;
        set => this.surroundingMenuItemMaxWidth = value;
    }

    private static void ApplyItemTemplateSelector(BarMenuGallery gallery, Control container, object item)
    {
        if (!ReferenceEquals(container, item) && container is ContentControl contentControl)
            if (!contentControl.IsSet(ContentControl.ContentTemplateProperty))
                if (gallery?.ItemTemplateSelector?.SelectTemplate(item, container) is IDataTemplate additionalItemTemplate)
                    contentControl.SetCurrentValue(ContentControl.ContentTemplateProperty, additionalItemTemplate);
    }

    private void UpdateFilterButtonLabel()
    {
        if (this.filterButton != null)
        {
            var label = this.SelectedFilterCategory;
            if (string.IsNullOrEmpty(label))
                label = SR.GetString(SRName.UIRibbonMenuItemAllFilterText);
            this.filterButton.Label = label;
        }
    }

    private void UpdateIsFilterButtonVisible()
    {
        this.IsFilterButtonVisible = this.GetIsFilterActive();
    }

    private void UpdatePseudoClasses()
    {
        // Transfer pseudoclass property to PseudoClasses collection workaround
        var v = !this.AreSurroundingSeparatorsAllowed || this.MaxColumnCount == 1 ||
                        this.UseMenuItemAppearance;
        this.PseudoClasses.SetWorkaround(":no-padding", v);
    }

    /// <summary>
    /// Gets whether to allow item separators that surround the gallery.
    /// </summary>
    /// <value><c>true</c> to allow surrounding item separators; otherwise, <c>false</c>.</value>
    /// <remarks>When this property is <c>false</c>, styles must handle the <c>:no-padding</c> pseudo class to exclude padding around the gallery.</remarks>
    public bool AreSurroundingSeparatorsAllowed => this.GetValue(AreSurroundingSeparatorsAllowedProperty);

    /// <summary>
    /// Gets whether the <see cref="BarMenuGallery"/> can group items into categories.
    /// </summary>
    /// <value><c>true</c> if the <see cref="BarMenuGallery"/> can group items into categories; otherwise, <c>false</c>.</value>
    public bool CanCategorize => this.GetValue(CanCategorizeProperty);

    /// <summary>
    /// Gets whether the menu has a filter function that is applied to its categories.
    /// </summary>
    /// <value><c>true</c> if a filter function is applied to the categories of the <see cref="BarMenuGallery"/>; otherwise, <c>false</c>.</value>
    public bool CanFilter => this.GetValue(CanFilterProperty);

    /// <summary>
    /// Gets the <see cref="ControlTheme"/> supplying the theme that will be applied to each category item contained within the <see cref="BarMenuGallery"/>.
    /// </summary>
    /// <value>The <see cref="ControlTheme"/> supplying the theme that will be applied to each category item contained within the <see cref="BarMenuGallery"/>.</value>
    /// <remarks>
    /// <para>
    /// The theme is applied only when the category item is generated.  Changing themes after an item has already been generated will
    /// have no effect.
    /// </para>
    /// </remarks>
    public ControlTheme CategoryContainerTheme => this.GetValue(CategoryContainerThemeProperty);

    /// <summary>
    /// Gets the default data template used to display the header of a category.
    /// </summary>
    /// <value>The default data template used to display the header of a category.</value>
    public IDataTemplate DefaultCategoryHeaderTemplate => this.GetValue(DefaultCategoryHeaderTemplateProperty);

    protected override Control CreateContainerForItemOverride(object item, int index, object recycleKey)
    {
        // The categories of the view get category containers that head their items
        if (item is ICollectionViewGroup)
            return new BarMenuGalleryGroupItem();
        return base.CreateContainerForItemOverride(item, index, recycleKey);
    }

    /// <summary>
    /// Gets whether the filter flyout button is visible.
    /// </summary>
    /// <value><c>true</c> if the filter flyout button is visible; otherwise, <c>false</c>.</value>
    public bool IsFilterButtonVisible
    {
        get => this.isFilterButtonVisible;
        private set => this.SetAndRaise(IsFilterButtonVisibleProperty, ref this.isFilterButtonVisible, value);
    }

    /// <summary>
    /// Gets the <see cref="IDataTemplateSelector"/> that selects data templates based on the item in the <see cref="BarMenuGallery"/>.
    /// </summary>
    /// <value>The <see cref="IDataTemplateSelector"/> that selects data templates based on the item in the <see cref="BarMenuGallery"/>.</value>
    public IDataTemplateSelector ItemTemplateSelector => this.GetValue(ItemTemplateSelectorProperty);

    /// <summary>
    /// Gets the maximum number of columns in the gallery.
    /// </summary>
    /// <value>The maximum number of columns in the gallery.</value>
    public int MaxColumnCount => this.GetValue(MaxColumnCountProperty);

    /// <summary>
    /// Gets the minimum number of columns in the gallery.
    /// </summary>
    /// <value>The minimum number of columns in the gallery.</value>
    public int MinColumnCount => this.GetValue(MinColumnCountProperty);

    protected override void OnApplyTemplate(global::Avalonia.Controls.Primitives.TemplateAppliedEventArgs e)
    {
        base.OnApplyTemplate(e);

        this.FilterButton = e.NameScope.Find<BarMenuGalleryFilterButton>("PART_FilterButton");
        this.SetResizablePanel(e.NameScope.Find<BarMenuGalleryResizablePanel>("PART_ResizablePanel"));
    }

    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new BarMenuGalleryAutomationPeer(this);
    }

    protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e)
    {
        this.ResetLayout();
        base.OnDetachedFromVisualTree(e);
    }

    protected override void PrepareContainerForItemOverride(Control container, object item, int index)
    {
        if ((container is GroupItem) && (this.CategoryContainerTheme is { } categoryContainerTheme))
            container.Theme = categoryContainerTheme;
        container.TransferPropertyValueToControlChild<BarGalleryItem>(BarGalleryItem.UseMenuItemAppearanceProperty,
            this.UseMenuItemAppearance);
        base.PrepareContainerForItemOverride(container, item, index);

        ApplyItemTemplateSelector(this, container, item);
    }

    public override void Render(DrawingContext context)
    {
        base.Render(context);

        var itemsPanel = this.GetItemsHostPanel();
        if (itemsPanel is IRenderingControl panel)
        {
            var matrix = itemsPanel.TransformToVisual(this);
            if (matrix.HasValue)
            {
                using (context.PushTransform(matrix.Value))
                    panel.Render(context);
            }
        }
    }

    /// <summary>
    /// Gets the way the control will be resized by the end-user.
    /// </summary>
    /// <value>The way the control can be resized by the end-user.</value>
    public ControlResizeMode ResizeMode => this.GetValue(ResizeModeProperty);

    /// <summary>
    /// Gets or sets the category to use in out-of-the-box filtering.
    /// </summary>
    /// <value>The category to use in out-of-the-box filtering.</value>
    public string SelectedFilterCategory
    {
        get => this.GetValue(SelectedFilterCategoryProperty);
        set => this.SetValue(SelectedFilterCategoryProperty, value);
    }

    /// <summary>
    /// Gets the command that selects the filtered category.
    /// </summary>
    /// <value>The <see cref="System.Windows.Input.ICommand"/> that selects the filtered category.</value>
    public System.Windows.Input.ICommand SelectFilterCategoryCommand
    {
        get => this.selectFilterCategoryCommand ?? (this.selectFilterCategoryCommand = new DelegateCommand<string>(this.OnSelectFilterCategoryCommandExecute));
    }

    /// <summary>
    /// Gets whether to use menu item appearance when applicable based on the called container panel type.
    /// </summary>
    /// <value><c>true</c> to use menu item appearance when applicable based on the called container panel type; otherwise, <c>false</c>.</value>
    public bool UseMenuItemAppearance => this.GetValue(UseMenuItemAppearanceProperty);

    /// <summary>
    /// Gets whether to use menu item indent area around gallery items.
    /// </summary>
    /// <value><c>true</c> to use menu item indent area around gallery items; otherwise, <c>false</c>.</value>
    public bool UseMenuItemIndent => this.GetValue(UseMenuItemIndentProperty);

    private object GetUseMenuItemAppearance(BarGalleryItem item)
    {
        return this.UseMenuItemAppearance;
    }

    private void OnSelectFilterCategoryCommandExecute(string category)
    {
        this.SelectFilterCategory(category);
        if (this.filterButton?.IsOpen ?? false)
            this.filterButton.Close();
    }

    internal class BarMenuGalleryGroupItem : GroupItem
    {
        protected override Control CreateContainerForItemOverride(object item, int index, object recycleKey)
        {
            if (this.FindAncestorOfType<BarMenuGallery>() is BarMenuGallery barMenuGallery)
            {
                var newElement = BarControlService.GetItemContainerTemplateSelector(barMenuGallery)?.CreateItemsControlContainer(barMenuGallery, item);
                return newElement ?? new BarGalleryItem();
            }

            return base.CreateContainerForItemOverride(item, index, recycleKey);
        }

        protected override void PrepareContainerForItemOverride(Control container, object item, int index)
        {
            base.PrepareContainerForItemOverride(container, item, index);

            BarMenuGallery.ApplyItemTemplateSelector(this.FindAncestorOfType<BarMenuGallery>(), container, item);
        }
    }

    internal class GroupItemUnionEnumerable : IEnumerable
    {
        readonly ICollectionView collectionView;

        public GroupItemUnionEnumerable(ICollectionView collectionView)
        {
            this.collectionView = collectionView;
        }

        public IEnumerator GetEnumerator()
        {
            foreach (var group in this.collectionView.Groups)
            {
                yield return group;
                foreach (var item in group.Items)
                    yield return item;
            }
        }
    }
}
