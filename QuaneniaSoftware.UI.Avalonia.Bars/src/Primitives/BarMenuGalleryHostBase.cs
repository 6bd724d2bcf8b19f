using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Input;
using QuaneniaSoftware.Extensions;
using QuaneniaSoftware.UI.Avalonia;
using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;
using QuaneniaSoftware.UI.Avalonia.Controls.Templates;
namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

/// <summary>
/// Serves as a base class for <see cref="Menu" />-hosted gallery controls.
/// </summary>
public abstract class BarMenuGalleryHostBase : BarGalleryBase {

	// Fields
	private ObservableCollection<object>? menuItems;

	/// <summary>
	/// Identifies the <see cref="AboveMenuItems" /> attached property.
	/// </summary>
	public static readonly StyledProperty<IList?> AboveMenuItemsProperty = AvaloniaProperty.Register<BarMenuGalleryHostBase, IList?>(nameof(AboveMenuItems), null);

	/// <summary>
	/// Identifies the <see cref="AreSurroundingSeparatorsAllowedOnMenu" /> attached property.
	/// </summary>
	public static readonly StyledProperty<bool> AreSurroundingSeparatorsAllowedOnMenuProperty = AvaloniaProperty.Register<BarMenuGalleryHostBase, bool>(nameof(AreSurroundingSeparatorsAllowedOnMenu), true);

	/// <summary>
	/// Identifies the <see cref="BelowMenuItems" /> attached property.
	/// </summary>
	public static readonly StyledProperty<IList?> BelowMenuItemsProperty = AvaloniaProperty.Register<BarMenuGalleryHostBase, IList?>(nameof(BelowMenuItems), null);

	/// <summary>
	/// Identifies the <see cref="CanCategorizeOnMenu" /> attached property.
	/// </summary>
	public static readonly StyledProperty<bool> CanCategorizeOnMenuProperty = AvaloniaProperty.Register<BarMenuGalleryHostBase, bool>(nameof(CanCategorizeOnMenu), true);

	/// <summary>
	/// Identifies the <see cref="CanFilterOnMenu" /> attached property.
	/// </summary>
	public static readonly StyledProperty<bool> CanFilterOnMenuProperty = AvaloniaProperty.Register<BarMenuGalleryHostBase, bool>(nameof(CanFilterOnMenu), false);

	/// <summary>
	/// Identifies the <see cref="CategoryHeaderTemplate" /> attached property.
	/// </summary>
	public static readonly StyledProperty<IDataTemplate?> CategoryHeaderTemplateProperty = AvaloniaProperty.Register<BarMenuGalleryHostBase, IDataTemplate?>(nameof(CategoryHeaderTemplate), null);

	/// <summary>
	/// Identifies the <see cref="HasCategoryHeadersOnMenu" /> attached property.
	/// </summary>
	public static readonly StyledProperty<bool> HasCategoryHeadersOnMenuProperty = AvaloniaProperty.Register<BarMenuGalleryHostBase, bool>(nameof(HasCategoryHeadersOnMenu), true);

	/// <summary>
	/// Identifies the <see cref="InvocationFocusBehavior" /> attached property.
	/// </summary>
	public static readonly StyledProperty<InvocationFocusBehavior> InvocationFocusBehaviorProperty = BarControlService.InvocationFocusBehaviorProperty.AddOwner<BarMenuGalleryHostBase>();

	/// <summary>
	/// Identifies the <see cref="ItemTemplateSelector" /> attached property.
	/// </summary>
	public static readonly StyledProperty<IDataTemplateSelector?> ItemTemplateSelectorProperty = AvaloniaProperty.Register<BarMenuGalleryHostBase, IDataTemplateSelector?>(nameof(ItemTemplateSelector), null);

	/// <summary>
	/// Identifies the <see cref="MaxMenuColumnCount" /> attached property.
	/// </summary>
	public static readonly StyledProperty<int> MaxMenuColumnCountProperty = AvaloniaProperty.Register<BarMenuGalleryHostBase, int>(nameof(MaxMenuColumnCount), int.MaxValue, validate: Int32Extensions.IsPositive);

	/// <summary>
	/// Identifies the <see cref="MaxMenuGalleryHeight" /> attached property.
	/// </summary>
	public static readonly StyledProperty<double> MaxMenuGalleryHeightProperty = AvaloniaProperty.Register<BarMenuGalleryHostBase, double>(nameof(MaxMenuGalleryHeight), 1000, validate: DoubleExtensions.IsNonnegative);

	/// <summary>
	/// Identifies the <see cref="MenuResizeMode" /> attached property.
	/// </summary>
	public static readonly StyledProperty<ControlResizeMode> MenuResizeModeProperty = AvaloniaProperty.Register<BarMenuGalleryHostBase, ControlResizeMode>(nameof(MenuResizeMode), ControlResizeMode.None);

	/// <summary>
	/// Identifies the <see cref="MinMenuColumnCount" /> attached property.
	/// </summary>
	public static readonly StyledProperty<int> MinMenuColumnCountProperty = AvaloniaProperty.Register<BarMenuGalleryHostBase, int>(nameof(MinMenuColumnCount), 1, validate: Int32Extensions.IsPositive);

	/// <summary>
	/// Identifies the <see cref="PopupOpeningCommand" /> attached property.
	/// </summary>
	public static readonly StyledProperty<ICommand?> PopupOpeningCommandProperty = AvaloniaProperty.Register<BarMenuGalleryHostBase, ICommand?>(nameof(PopupOpeningCommand), null);

	/// <summary>
	/// Identifies the <see cref="SelectedFilterCategory" /> attached property.
	/// </summary>
	public static readonly StyledProperty<string?> SelectedFilterCategoryProperty = AvaloniaProperty.Register<BarMenuGalleryHostBase, string?>(nameof(SelectedFilterCategory), null, defaultBindingMode: BindingMode.TwoWay);

	/// <summary>
	/// Identifies the <see cref="UseMenuItemAppearance" /> attached property.
	/// </summary>
	public static readonly StyledProperty<bool> UseMenuItemAppearanceProperty = AvaloniaProperty.Register<BarMenuGalleryHostBase, bool>(nameof(UseMenuItemAppearance), false);

	/// <summary>
	/// Identifies the <see cref="UseMenuItemIndent" /> attached property.
	/// </summary>
	public static readonly StyledProperty<bool> UseMenuItemIndentProperty = AvaloniaProperty.Register<BarMenuGalleryHostBase, bool>(nameof(UseMenuItemIndent), false);

	/// <inheritdoc />
	static BarMenuGalleryHostBase() {
		AboveMenuItemsProperty.Changed.AddClassHandler<BarMenuGalleryHostBase>((x, e) => x.NotifyMenuItemsPropertyChanged(e));
		BelowMenuItemsProperty.Changed.AddClassHandler<BarMenuGalleryHostBase>((x, e) => x.NotifyMenuItemsPropertyChanged(e));
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="BarMenuGalleryHostBase" /> type.
	/// </summary>
	protected BarMenuGalleryHostBase() {
		this.AboveMenuItems = new ObservableCollection<object>();
		this.BelowMenuItems = new ObservableCollection<object>();
	}

	/// <summary>
	/// Gets whether the <see cref="BarControlService.ItemContainerTemplateSelectorProperty" /> attached property creates a container for the data context.
	/// </summary>
	/// <returns>true if a container is created for the data context; otherwise, false.</returns>
	private bool CanCreateItemTemplateSelectorMenuItemContainer() {
		var selector = BarControlService.GetItemContainerTemplateSelector(this);
		var container = (selector is null) ? null : BarsHelper.CreateItemsControlContainer(selector, this, this.DataContext);
		return container is not null;
	}

	/// <summary>
	/// Returns the popup menu gallery control that will be embedded within the menu.
	/// </summary>
	/// <returns>A popup menu gallery control.</returns>
	private object? CreateMenuGallery() {
		object? result = null;
		if (!CanCreateItemTemplateSelectorMenuItemContainer()) {
			if (new BarMenuGallery() is BarMenuGallery gallery) {
				gallery.BindToProperty(BarMenuGallery.AreSurroundingSeparatorsAllowedProperty, this, AreSurroundingSeparatorsAllowedOnMenuProperty);
				gallery.BindToProperty(BarMenuGallery.BetweenPreviewDelayProperty, this, BetweenPreviewDelayProperty);
				gallery.BindToProperty(BarMenuGallery.CanCategorizeProperty, this, CanCategorizeOnMenuProperty);
				gallery.BindToProperty(BarMenuGallery.CanFilterProperty, this, CanFilterOnMenuProperty);
				gallery.BindToProperty(BarMenuGallery.CategoryHeaderTemplateProperty, this, CategoryHeaderTemplateProperty);
				gallery.BindToProperty(BarMenuGallery.CommandProperty, this, CommandProperty);
				gallery.BindToProperty(BarMenuGallery.HasCategoryHeadersProperty, this, HasCategoryHeadersOnMenuProperty);
				gallery.BindToProperty(BarMenuGallery.InitialPreviewDelayProperty, this, InitialPreviewDelayProperty);
				gallery.BindToProperty(BarMenuGallery.IsSelectionSupportedProperty, this, IsSelectionSupportedProperty);
				gallery.BindToProperty(BarMenuGallery.ItemContainerThemeProperty, this, BarMenuGallery.ItemContainerThemeProperty);
				gallery.BindToProperty(BarMenuGallery.ItemSpacingProperty, this, ItemSpacingProperty);
				gallery.BindToProperty(BarMenuGallery.ItemTemplateProperty, this, BarMenuGallery.ItemTemplateProperty);
				gallery.BindToProperty(BarMenuGallery.ItemTemplateSelectorProperty, this, ItemTemplateSelectorProperty);
				gallery.BindToProperty(BarMenuGallery.MaxColumnCountProperty, this, MaxMenuColumnCountProperty);
				gallery.BindToProperty(BarMenuGallery.MaxHeightProperty, this, MaxMenuGalleryHeightProperty);
				gallery.BindToProperty(BarMenuGallery.MinColumnCountProperty, this, MinMenuColumnCountProperty);
				gallery.BindToProperty(BarMenuGallery.ResizeModeProperty, this, MenuResizeModeProperty);
				gallery.BindToProperty(BarMenuGallery.SelectedFilterCategoryProperty, this, SelectedFilterCategoryProperty);
				gallery.BindToProperty(BarMenuGallery.StaysOpenOnClickProperty, this, StaysOpenOnClickProperty);
				gallery.BindToProperty(BarMenuGallery.UseAccentedItemBorderProperty, this, UseAccentedItemBorderProperty);
				gallery.BindToProperty(BarMenuGallery.UseMenuItemAppearanceProperty, this, UseMenuItemAppearanceProperty);
				gallery.BindToProperty(BarMenuGallery.UseMenuItemIndentProperty, this, UseMenuItemIndentProperty);

				if (this is BarComboBox)
					gallery.BindToProperty(BarMenuGallery.ItemsPanelProperty, this, ItemsPanelProperty);
				gallery.BindToProperty(BarMenuGallery.ItemsSourceProperty, this, ItemsSourceProperty);
				gallery.BindToProperty(BarMenuGallery.SelectedItemProperty, this, SelectedItemProperty, BindingMode.TwoWay);

				result = gallery;
			}
		} else result = this.DataContext;

		return result;
	}

	/// <summary>
	/// Gets the <see cref="AboveMenuItems" /> <see cref="IList" />.
	/// </summary>
	public IList? AboveMenuItems {
		get => this.GetValue(AboveMenuItemsProperty);
		set => this.SetValue(AboveMenuItemsProperty, value);
	}

	/// <summary>
	/// Gets the <see cref="BelowMenuItems" /> <see cref="IList" />.
	/// </summary>
	public IList? BelowMenuItems {
		get => this.GetValue(BelowMenuItemsProperty);
		set => this.SetValue(BelowMenuItemsProperty,value);
	}

	/// <summary>
	/// Gets the <see cref="InvocationFocusBehavior" /> enumeration value for the control.
	/// </summary>
	public InvocationFocusBehavior InvocationFocusBehavior => this.GetValue(InvocationFocusBehaviorProperty);

	/// <summary>
	/// Gets the <see cref="IDataTemplateSelector" /> object that returns a <see cref="IDataTemplate" /> based on custom logic.
	/// </summary>
	public IDataTemplateSelector? ItemTemplateSelector => this.GetValue(ItemTemplateSelectorProperty);

	/// <summary>
	/// Gets the <see cref="MenuItemsSource" /> <see cref="IEnumerable" />.
	/// </summary>
	/// <value>An <see cref="IEnumerable">enumerable collection</see> used to generate the content of the menu.</value>
	internal IEnumerable MenuItemsSource {
		get {
			if (menuItems is null) {
				menuItems = new ObservableCollection<object>();
				CreateMenuItemsCollection();
			}
			return menuItems;
		}
	}

	/// <summary>
	/// Gets the <see cref="MaxMenuColumnCount" /> <see cref="int" />.
	/// </summary>
	public int MaxMenuColumnCount => this.GetValue(MaxMenuColumnCountProperty);

	/// <summary>
	/// Notifies the instance of changes to the <see cref="AboveMenuItems" /> and/or <see cref="BelowMenuItems" /> properties.
	/// </summary>
	/// <param name="e">Provides argument values for property changed events.</param>
	private void NotifyMenuItemsPropertyChanged(AvaloniaPropertyChangedEventArgs e) {
		var (oldValue, newValue) = e.GetOldAndNewValue<IList?>();

		// Remove collection changed event handler
		if (oldValue != null) {
			if (oldValue is INotifyCollectionChanged newCollection)
				newCollection.CollectionChanged -= menuItems_CollectionChanged;
		}
		// Add collection changed event handler
		if (newValue != null) {
			if (newValue is INotifyCollectionChanged newCollection)
				newCollection.CollectionChanged += menuItems_CollectionChanged;
		}

		this.CreateMenuItemsCollection();
	}

	/// <summary>
	/// Called when the <see cref="IList" /> that affects the menu items changes.
	/// </summary>
	/// <param name="sender">The sender of the event.</param>
	/// <param name="e">The <see cref="NotifyCollectionChangedEventArgs" /> that contains the event data.</param>
	private void menuItems_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e) {
		this.CreateMenuItemsCollection();
	}

	/// <summary>
	/// Creates an <see cref="ObservableCollection{Object}" /> of menu items based on the values in various properties.
	/// </summary>
	private void CreateMenuItemsCollection() {
		if (menuItems is not null) {
			menuItems.Clear();

			// If there are above menu items...
			if (this.AboveMenuItems is not null) {

				// Add non-null objects to the items collection
				foreach (var item in this.AboveMenuItems) {
					if (item != null)
						menuItems.Add(item);
				}
			}

			// Get the menu gallery object
			var menuGallery = this.CreateMenuGallery();
			if (menuGallery is not null)
				menuItems.Add(menuGallery);

			// If there are below menu items...
			if (this.BelowMenuItems is not null) {

				// Add non-null objects to the items collection
				foreach (var item in this.BelowMenuItems) {
					if (item != null)
						menuItems.Add(item);
				}
			}
		}
	}

	/// <inheritdoc />
	protected override void PrepareContainerForItemOverride(Control container, object? item, int index) {
		base.PrepareContainerForItemOverride(container, item, index);

		if (container != item) {

			if (container is ContentControl contentControl) {
				if ((contentControl.IsSet(ContentControl.ContentTemplateProperty) == false) &&
					(ItemTemplateSelector?.SelectTemplate(item, container) is IDataTemplate newItemTemplate))
					contentControl.SetCurrentValue(ContentControl.ContentTemplateProperty, newItemTemplate);
			}
		}
	}

	/// <summary>
	/// Gets or sets whether separators are placed around the gallery in its menu.
	/// </summary>
	public bool AreSurroundingSeparatorsAllowedOnMenu {
		get => this.GetValue(AreSurroundingSeparatorsAllowedOnMenuProperty);
		set => this.SetValue(AreSurroundingSeparatorsAllowedOnMenuProperty, value);
	}

	/// <summary>
	/// Gets or sets whether the gallery groups its items into categories in its menu.
	/// </summary>
	public bool CanCategorizeOnMenu {
		get => this.GetValue(CanCategorizeOnMenuProperty);
		set => this.SetValue(CanCategorizeOnMenuProperty, value);
	}

	/// <summary>
	/// Gets or sets whether the gallery lets the user filter its items by category in its menu.
	/// </summary>
	public bool CanFilterOnMenu {
		get => this.GetValue(CanFilterOnMenuProperty);
		set => this.SetValue(CanFilterOnMenuProperty, value);
	}

	/// <summary>
	/// Gets or sets the template of the category headers.
	/// </summary>
	public IDataTemplate? CategoryHeaderTemplate {
		get => this.GetValue(CategoryHeaderTemplateProperty);
		set => this.SetValue(CategoryHeaderTemplateProperty, value);
	}

	/// <summary>
	/// Gets or sets whether the categories have headers in the menu.
	/// </summary>
	public bool HasCategoryHeadersOnMenu {
		get => this.GetValue(HasCategoryHeadersOnMenuProperty);
		set => this.SetValue(HasCategoryHeadersOnMenuProperty, value);
	}

	/// <summary>
	/// Gets or sets the maximum height of the gallery in its menu.
	/// </summary>
	public double MaxMenuGalleryHeight {
		get => this.GetValue(MaxMenuGalleryHeightProperty);
		set => this.SetValue(MaxMenuGalleryHeightProperty, value);
	}

	/// <summary>
	/// Gets or sets how the user may resize the gallery in its menu.
	/// </summary>
	public ControlResizeMode MenuResizeMode {
		get => this.GetValue(MenuResizeModeProperty);
		set => this.SetValue(MenuResizeModeProperty, value);
	}

	/// <summary>
	/// Gets or sets the minimum number of columns of the gallery in its menu.
	/// </summary>
	public int MinMenuColumnCount {
		get => this.GetValue(MinMenuColumnCountProperty);
		set => this.SetValue(MinMenuColumnCountProperty, value);
	}

	/// <summary>
	/// Gets or sets the command executed when the menu of the gallery opens.
	/// </summary>
	public ICommand? PopupOpeningCommand {
		get => this.GetValue(PopupOpeningCommandProperty);
		set => this.SetValue(PopupOpeningCommandProperty, value);
	}

	/// <summary>
	/// Gets or sets the category by which the items are filtered, or <see langword="null"/> for all.
	/// </summary>
	public string? SelectedFilterCategory {
		get => this.GetValue(SelectedFilterCategoryProperty);
		set => this.SetValue(SelectedFilterCategoryProperty, value);
	}

	/// <summary>
	/// Gets or sets whether the items look like menu items in the menu.
	/// </summary>
	public bool UseMenuItemAppearance {
		get => this.GetValue(UseMenuItemAppearanceProperty);
		set => this.SetValue(UseMenuItemAppearanceProperty, value);
	}

	/// <summary>
	/// Gets or sets whether the items are indented like menu items in the menu.
	/// </summary>
	public bool UseMenuItemIndent {
		get => this.GetValue(UseMenuItemIndentProperty);
		set => this.SetValue(UseMenuItemIndentProperty, value);
	}

}
