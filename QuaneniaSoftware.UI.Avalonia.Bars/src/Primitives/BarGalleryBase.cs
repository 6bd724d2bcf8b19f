using System;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using QuaneniaSoftware.Logging;
using System.Windows.Input;
using ICommand = System.Windows.Input.ICommand;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Avalonia.Threading;
using QuaneniaSoftware.UI.Avalonia.Controls.Templates;
using QuaneniaSoftware.UI.Avalonia.Input;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

/// <summary>
/// Provides an abstract base class for a specialized <see cref="SelectingItemsControl"/> that presents some number of items where one is considered "selected."
/// </summary>
public abstract class BarGalleryBase : SelectingItemsControl, ICommandSource, ISupportsCoerceLabel
{
    private enum PreviewState
    {
        /// <summary>State where not previewing.</summary>
        None,

        /// <summary>State where waiting for the initial delay before the first preview.</summary>
        FirstTime,

        /// <summary>State where waiting for the delay between previews (not the first).</summary>
        NotFirstTime,

        /// <summary>State where an item is being previewed.</summary>
        Previewing
    }

    // Fields
    private bool internalSelection; 
    private PreviewState state;
    private object? previewedItem;
    private DispatcherTimer? timer;
    private static readonly Logger Logger = LoggerFactory.DefaultInstance.CreateLogger(typeof(BarGalleryBase));

    /// <summary>
    /// Identifies the <c>HighlightedItemChanged</c> routed event.
    /// </summary>
    public static readonly RoutedEvent<RoutedEventArgs> HighlightedItemChangedEvent = 
    	RoutedEvent.Register<BarGalleryBase, RoutedEventArgs>("HighlightedItemChanged", RoutingStrategies.Bubble);

    /// <summary>
    /// Identifies the <see cref="BetweenPreviewDelay"/> property.
    /// </summary>
    public static readonly StyledProperty<int> BetweenPreviewDelayProperty = 
    	AvaloniaProperty.Register<BarGalleryBase, int>(nameof(BetweenPreviewDelay));

    /// <summary>
    /// Identifies the <c>CanCloneToRibbonQuickAccessToolBar</c> property.
    /// </summary>
    public static readonly StyledProperty<bool> CanCloneToRibbonQuickAccessToolBarProperty = 
    	BarControlService.CanCloneToRibbonQuickAccessToolBarProperty.AddOwner<BarGalleryBase>(new StyledPropertyMetadata<bool>(defaultValue: true));

    /// <summary>
    /// Identifies the <see cref="Command"/> property.
    /// </summary>
    public static readonly StyledProperty<ICommand?> CommandProperty = 
    	AvaloniaProperty.Register<BarGalleryBase, ICommand?>(nameof(Command), enableDataValidation: true);

    /// <summary>
    /// Identifies the <c>CommandParameter</c> property.
    /// </summary>
    public static readonly StyledProperty<object?> CommandParameterProperty = 
    	AvaloniaProperty.Register<BarGalleryBase, object?>("CommandParameter");

    /// <summary>
    /// Identifies the <see cref="HighlightedItem"/> property.
    /// </summary>
    public static readonly StyledProperty<object?> HighlightedItemProperty = 
    	AvaloniaProperty.Register<BarGalleryBase, object?>(nameof(HighlightedItem));

    /// <summary>
    /// Identifies the <see cref="InitialPreviewDelay"/> property.
    /// </summary>
    public static readonly StyledProperty<int> InitialPreviewDelayProperty = 
    	AvaloniaProperty.Register<BarGalleryBase, int>(nameof(InitialPreviewDelay), defaultValue: 300);

    /// <summary>
    /// Identifies the <see cref="IsSelectionSupported"/> property.
    /// </summary>
    public static readonly StyledProperty<bool> IsSelectionSupportedProperty = 
    	AvaloniaProperty.Register<BarGalleryBase, bool>(nameof(IsSelectionSupported), defaultValue: true);

    /// <summary>
    /// Identifies the <c>ItemContainerTemplateSelector</c> property.
    /// </summary>
    public static readonly StyledProperty<IItemContainerTemplateSelector?> ItemContainerTemplateSelectorProperty = 
    	BarControlService.ItemContainerTemplateSelectorProperty.AddOwner<BarGalleryBase>();

    /// <summary>
    /// Identifies the <see cref="ItemSpacing"/> property.
    /// </summary>
    public static readonly StyledProperty<double> ItemSpacingProperty = 
    	AvaloniaProperty.Register<BarGalleryBase, double>(nameof(ItemSpacing), defaultValue: 0d);

    /// <summary>
    /// Identifies the <c>Key</c> property.
    /// </summary>
    public static readonly StyledProperty<string?> KeyProperty = 
    	BarControlService.KeyProperty.AddOwner<BarGalleryBase>();

    /// <summary>
    /// Identifies the <see cref="Label"/> property.
    /// </summary>
    public static readonly StyledProperty<string?> LabelProperty = 
    	BarControlService.LabelProperty.AddOwner<BarGalleryBase>();

    /// <summary>
    /// Identifies the <c>LargeIcon</c> property.
    /// </summary>
    public static readonly StyledProperty<object?> LargeIconProperty = 
    	BarControlService.LargeIconProperty.AddOwner<BarGalleryBase>();

    /// <summary>
    /// Identifies the <c>MediumIcon</c> property.
    /// </summary>
    public static readonly StyledProperty<object?> MediumIconProperty = 
    	BarControlService.MediumIconProperty.AddOwner<BarGalleryBase>();

    /// <summary>
    /// Identifies the <see cref="MinItemHeight"/> property.
    /// </summary>
    public static readonly StyledProperty<double> MinItemHeightProperty = 
    	AvaloniaProperty.Register<BarGalleryBase, double>(nameof(MinItemHeight), 16d);

    /// <summary>
    /// Identifies the <see cref="MinItemWidth"/> property.
    /// </summary>
    public static readonly StyledProperty<double> MinItemWidthProperty = 
    	AvaloniaProperty.Register<BarGalleryBase, double>(nameof(MinItemWidth), 16d);

    /// <summary>
    /// Identifies the <see cref="PreviewedItem"/> property.
    /// </summary>
    public static readonly StyledProperty<object?> PreviewedItemProperty = 
    	AvaloniaProperty.Register<BarGalleryBase, object?>(nameof(PreviewedItem));

    /// <summary>
    /// Identifies the <c>SmallIcon</c> property.
    /// </summary>
    public static readonly StyledProperty<object?> SmallIconProperty = 
    	BarControlService.SmallIconProperty.AddOwner<BarGalleryBase>();

    /// <summary>
    /// Identifies the <see cref="StaysOpenOnClick"/> property.
    /// </summary>
    public static readonly StyledProperty<bool> StaysOpenOnClickProperty = 
    	AvaloniaProperty.Register<BarGalleryBase, bool>(nameof(StaysOpenOnClick));

    /// <summary>
    /// Identifies the <c>Title</c> property.
    /// </summary>
    public static readonly StyledProperty<string?> TitleProperty = 
    	BarControlService.TitleProperty.AddOwner<BarGalleryBase>();

    /// <summary>
    /// Identifies the <see cref="UseAccentedItemBorder"/> property.
    /// </summary>
    public static readonly StyledProperty<bool> UseAccentedItemBorderProperty = 
    	AvaloniaProperty.Register<BarGalleryBase, bool>(nameof(UseAccentedItemBorder));

    private bool parentIsControlEnabled = true;

    /// <summary>
    /// Initializes static members of the <see cref="BarGalleryBase"/> class.
    /// </summary>
    static BarGalleryBase()
    {
        InputElement.IsEnabledProperty.OverrideMetadata<BarGalleryBase>(new StyledPropertyMetadata<bool>(defaultValue: true, coerce: CoerceIsControlEnabled));

        CommandProperty.Changed.AddClassHandler<BarGalleryBase>((x, e) => x.OnCommandPropertyValueChanged(e));
        HighlightedItemProperty.Changed.AddClassHandler<BarGalleryBase>((x, e) => x.OnHighlightedItemPropertyValueChanged(e));
        InputElement.IsKeyboardFocusWithinProperty.Changed.AddClassHandler<BarGalleryBase>((x, e) => x.OnIsKeyboardFocusWithinChanged(e));
        IsSelectionSupportedProperty.Changed.AddClassHandler<BarGalleryBase>((x, e) => x.OnIsSelectionSupportedPropertyValueChanged(e));
        ItemContainerTemplateSelectorProperty.Changed.AddClassHandler<BarGalleryBase>((x, e) => x.RefreshContainers());
        ItemSpacingProperty.Changed.AddClassHandler<BarGalleryBase>((x, e) => x.OnItemSpacingPropertyValueChanged(e));
        MinItemHeightProperty.Changed.AddClassHandler<BarGalleryBase>((x, e) => x.OnMinItemHeightPropertyValueChanged(e));
        MinItemWidthProperty.Changed.AddClassHandler<BarGalleryBase>((x, e) => x.OnMinItemWidthPropertyValueChanged(e));
        PreviewedItemProperty.Changed.AddClassHandler<BarGalleryBase>((x, e) => x.OnPreviewedItemPropertyValueChanged(e));
        UseAccentedItemBorderProperty.Changed.AddClassHandler<BarGalleryBase>((x, e) => x.OnUseAccentedItemBorderPropertyValueChanged());
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="BarGalleryBase"/> class.
    /// </summary>
    protected BarGalleryBase()
    {
        QuaneniaSoftware.Properties.Bars.AssemblyInfo.Instance.ValidateLicense(this);
        CoerceValue(KeyProperty);
        base.SelectionChanged += OnBaseSelectionChanged;
    }

    /// <summary>
    /// Gets the parameter to pass to the <see cref="Command"/> property.
    /// </summary>
    object? ICommandSource.CommandParameter => this.SelectedItem;

    /// <summary>
    /// Gets or sets whether this control is parented with a control that is enabled.
    /// </summary>
    private bool ParentIsControlEnabled
    {
        get => this.parentIsControlEnabled;
        set
        {
            if (this.parentIsControlEnabled != value)
            {
                this.parentIsControlEnabled = value;
                // Force IsEnabled coercion
                this.CoerceValue(InputElement.IsEnabledProperty);
            }
        }
    }

    /// <summary>
    /// Coerces the <see cref="InputElement.IsEnabled"/> property.
    /// </summary>
    private static bool CoerceIsControlEnabled(AvaloniaObject d, bool value)
    {
        if (!((BarGalleryBase)d).ParentIsControlEnabled)
            return false;
        return value;
    }

    /// <summary>
    /// Highlights the specified item.
    /// </summary>
    /// <param name="item">An item to rollover.</param>
    internal void HighlightItem(object? item)
    {
        this.HighlightedItem = item;

        if (item != null)
        {
            if (this.ContainerFromItem(item) is BarGalleryItem container)
            {
                container.BringIntoView();
                return;
            }
        }
        else
            this.ResetPreviewing();
    }

    /// <summary>
    /// Highlights the next item in the specified direction.
    /// </summary>
    /// <param name="direction">The direction to navigate.</param>
    /// <param name="canFocusExternal">A value indicating the previous highlighted element should attempt to focus externally.</param>
    /// <returns>The item that was highlighted.</returns>
    internal object? HighlightNextItem(NavigationDirection direction, bool canFocusExternal)
    {
        if (this.Items.Count > 0)
        {
            // Get the container currently rolled over, or if none use the selected item
            var currentItem = this.HighlightedItem ?? this.SelectedItem;
            var currentContainer = currentItem != null ? this.ContainerFromItem(currentItem) as BarGalleryItem : null;

            // Check if the current item's container can find immediate sibling
            if (currentContainer != null)
            {
                if ((KeyboardNavigationHelper.GetNext(currentContainer, direction, this) is Control siblingElement)
                    && (ItemsControl.ItemsControlFromItemContainer(siblingElement) == this))
                {
                    var siblingItem = this.ItemFromContainer(siblingElement) ?? siblingElement;
                    if ((siblingItem != null) && this.Items.Contains(siblingItem))
                    {
                        // Highlight the sibling
                        this.HighlightItem(siblingItem);
                        return siblingItem;
                    }
                }
            }

            // Get the current item's index (use selected item as alternatively)
            var isForward = direction switch
            {
                NavigationDirection.First => false,
                NavigationDirection.Left => false,
                NavigationDirection.Previous => false,
                NavigationDirection.Up => false,
                _ => true,
            };
            var index = this.Items.IndexOf(currentItem);
            if (index == -1)
                index = this.SelectedIndex;

            // Cycle around when/if possible
            object? onlyItem = null;
            if (isForward)
            {
                if (index < this.Items.Count - 1)
                    onlyItem = this.Items.Skip(index + 1).FirstOrDefault(item => true);

                if (canFocusExternal)
                {
                    var topLevel = TopLevel.GetTopLevel(this);
                    if (topLevel != null)
                    {
                        var next = KeyboardNavigationHelper.GetNext(this, direction, topLevel);

                        if ((next != null) && next.Focus(NavigationMethod.Unspecified, KeyModifiers.None))
                            return null;
                    }
                }

                if ((onlyItem == null) && (index > 0))
                    onlyItem = this.Items.Take(index).FirstOrDefault(item => true);
            }
            else
            {
                if (index > 0)
                    onlyItem = this.Items.Take(index).LastOrDefault(item => true);

                if (canFocusExternal)
                {
                    var topLevel = TopLevel.GetTopLevel(this);
                    if (topLevel != null)
                    {
                        var next = KeyboardNavigationHelper.GetNext(this, direction, topLevel);

                        if ((next != null) && next.Focus(NavigationMethod.Unspecified, KeyModifiers.None))
                            return null;
                    }
                }

                if ((onlyItem == null) && (index < this.Items.Count - 1))
                    onlyItem = this.Items.Skip(index + 1).LastOrDefault(item => true);
            }

            if (onlyItem != null)
                this.HighlightItem(onlyItem);
            return onlyItem;
        }
        return null;
    }

    /// <summary>
    /// Notifies the presenter that an item was clicked.
    /// Executes the <see cref="Command"/> and marks the item as selected.
    /// </summary>
    /// <param name="container">The container of the item that was clicked.</param>
    internal void NotifyItemClick(BarGalleryItem container)
    {
        var item = this.ItemFromContainer(container);
        this.SelectItemAndExecuteCommand(item);
    }

    /// <summary>
    /// Occurs when the current <see cref="Command"/>'s ability to execute has changed.
    /// </summary>
    private void Command_CanExecuteChanged(object? sender, EventArgs e)
        => this.CoerceCommandCanExecute();

    void ICommandSource.CanExecuteChanged(object sender, EventArgs e)
        => this.Command_CanExecuteChanged(sender, e);

    /// <summary>
    /// Called when the <see cref="CommandProperty"/> property value has changed.
    /// </summary>
    private void OnCommandPropertyValueChanged(AvaloniaPropertyChangedEventArgs e)
    {
        if (((ILogical)this).IsAttachedToLogicalTree)
        {
            var (oldValue, newValue) = e.GetOldAndNewValue<ICommand>();
            if (oldValue != null)
                oldValue.CanExecuteChanged -= new EventHandler(Command_CanExecuteChanged);
            if (newValue != null)
                newValue.CanExecuteChanged += new EventHandler(Command_CanExecuteChanged);
        }

        this.CoerceCommandCanExecute();
        ScreenTipService.RequestCoerceToolTipPropertyValue(this);

        if (this is ISupportsCoerceLabel)
            BarControlService.RequestCoerceLabelPropertyValue(this);

        if (this is ISupportsCoerceKeyTipText)
            KeyTipService.RequestCoerceKeyTipTextPropertyValue(this);
    }

    /// <summary>
    /// Called when the <see cref="HighlightedItemProperty"/> property value has changed.
    /// </summary>
    private void OnHighlightedItemPropertyValueChanged(AvaloniaPropertyChangedEventArgs e)
    {
        if (!this.internalSelection)
        {
            try
            {
                this.internalSelection = true;
                var oldItem = e.OldValue;
                var newItem = e.NewValue;

                // Update container state
                if (oldItem != null && (this.ContainerFromItem(oldItem) is BarGalleryItem oldContainer))
                    oldContainer.HasHighlight = false;
                if (newItem != null && (this.ContainerFromItem(newItem) is BarGalleryItem newContainer))
                    newContainer.HasHighlight = true;

                // Update the preview item (use a short delay so mouse can move down the gallery without stuttering, on first time there is an initial delay)
                this.RequestPreviewItem(newItem);
            }
            finally
            {
                this.internalSelection = false;
            }

            this.OnHighlightedItemChanged();
        }
    }

    /// <summary>
    /// Called when the <see cref="IsSelectionSupportedProperty"/> property value has changed.
    /// </summary>
    private void OnIsSelectionSupportedPropertyValueChanged(AvaloniaPropertyChangedEventArgs e)
    {
        if (e.NewValue is bool b && (!b))
            this.SelectedItem = null;
    }

    /// <summary>
    /// Called when the <see cref="PreviewedItemProperty"/> property value has changed.
    /// </summary>
    private void OnPreviewedItemPropertyValueChanged(AvaloniaPropertyChangedEventArgs e)
    {
        var oldItem = e.OldValue;
        var newItem = e.NewValue;

        if (oldItem != null)
            CommandHelper.Invoke(this.Command, oldItem, CommandOperation.CancelPreview);
        if (newItem != null)
            CommandHelper.Invoke(this.Command, newItem, CommandOperation.Preview);
    }

    /// <summary>
    /// Occurs when the timer tick event is raised.
    /// </summary>
    private void Timer_Tick(object? sender, EventArgs e)
    {
        switch (this.state)
        {
            case PreviewState.FirstTime:
            case PreviewState.NotFirstTime:
                var item = this.previewedItem ?? this.HighlightedItem;
                this.SetPreviewState(item != null ? PreviewState.Previewing : PreviewState.None); // Stops timer
                this.PreviewedItem = item;
                break;
            default:
                this.SetPreviewState(null); // Stops timer
                break;
        }
    }

    /// <summary>
    /// Occurs when the <see cref="SelectingItemsControl.SelectionChanged"/> event is raised.
    /// </summary>
    void OnBaseSelectionChanged(object? sender, SelectionChangedEventArgs e)
    {
        // Ignore "bubbled" events - such as events that bubbled to BarLocalToolBar when used in a BarRibbonButtonGallery
        if (e.Source != this)
            return;

        if (!this.IsSelectionSupported && (this.SelectedItem != null))
            this.SelectedItem = null;

        this.CoerceCommandCanExecute();
    }

    /// <summary>
    /// Called when the <see cref="UseAccentedItemBorderProperty"/> property value is changed.
    /// </summary>
    private void OnUseAccentedItemBorderPropertyValueChanged()
        => BarsHelper.TransferPropertyValueToItemsControlChildren<BarGalleryItem>(this, BarGalleryItem.UseAccentedBorderProperty, c => this.UseAccentedItemBorder);

    /// <summary>
    /// Requests that a preview item be set.
    /// </summary>
    /// <param name="item">The item to preview, or <c>null</c> to do nothing.</param>
    private void RequestPreviewItem(object? item)
    {
        if (item != null)
        {
            this.previewedItem = item;
            // Start the timer when not already waiting
            switch (this.state)
            {
                case PreviewState.None:
                    this.StartPreviewTimer(PreviewState.FirstTime);
                    break;
                case PreviewState.Previewing:
                    this.StartPreviewTimer(PreviewState.NotFirstTime);
                    break;
            }
        }
    }

    /// <summary>
    /// Restarts the initial preview delay if still waiting for the first preview.
    /// </summary>
    private void PreviewAgainIfPossible()
    {
        if (this.state == PreviewState.FirstTime)
            this.StartPreviewTimer(PreviewState.FirstTime);
    }

    /// <summary>
    /// Attempts to execute the current <see cref="Command"/> with the specified item parameter.
    /// </summary>
    /// <param name="item">The item to pass to the command.</param>
    /// <returns><c>true</c> if the command executed; otherwise <c>false</c>.</returns>
    internal bool SelectItemAndExecuteCommand(object? item)
    {
        this.SelectedItem = item;
        return CommandHelper.Invoke(this.Command, item, CommandOperation.Execute);
    }

    /// <summary>
    /// Sets the preview state and (re)starts the preview timer.
    /// </summary>
    private void StartPreviewTimer(PreviewState state)
    {
        if (this.timer == null)
        {
            this.timer = new DispatcherTimer();
            this.timer.Tick += Timer_Tick;
        }
        else if (this.timer.IsEnabled)
            this.timer.Stop();

        this.state = state;
        var delay = state == PreviewState.FirstTime ? this.InitialPreviewDelay : this.BetweenPreviewDelay;
        this.timer.Interval = TimeSpan.FromMilliseconds(Math.Max(1, delay));
        this.timer.Start();
    }

    /// <summary>
    /// Stops previewing and clears the previewed item.
    /// </summary>
    private void ResetPreviewing()
    {
        this.SetPreviewState(PreviewState.None);
        this.PreviewedItem = null;
    }

    /// <summary>
    /// Sets the preview state.
    /// </summary>
    private void SetPreviewState(PreviewState? state)
    {
        this.previewedItem = null;
        if (state.HasValue)
            this.state = state.Value;
        if (this.timer?.IsEnabled ?? false)
            this.timer.Stop();
    }

    /// <summary>
    /// Updates the value of the <see cref="Command"/> <c>CanExecute</c> state and updates the control's <see cref="InputElement.IsEnabled"/> property.
    /// </summary>
    private void CoerceCommandCanExecute()
    {
        if (this.Command != null)
            this.ParentIsControlEnabled = CommandHelper.CanExecute(this.Command, this.SelectedItem);
        else
            this.ParentIsControlEnabled = true;
    }

    /// <summary>
    /// Updates the item indicated as being highlighted.
    /// </summary>
    /// <param name="container">The container whose highlighting should be updated.</param>
    internal void UpdateHighlightedItem(BarGalleryItem container, bool isHighlighted)
    {
        var item = this.ItemFromContainer(container);

        if (isHighlighted)
        {
            if (this.HighlightedItem != item)
                this.HighlightedItem = item;
        }
        else if (this.HighlightedItem == item)
            this.HighlightedItem = null;
    }

    /// <summary>
    /// Gets the delay (in milliseconds) to use when transitioning from one preview item to the next.
    /// </summary>
    public int BetweenPreviewDelay => this.GetValue(BetweenPreviewDelayProperty);

    /// <summary>
    /// Gets whether previewing is stopped when the mouse leaves the items host, which applies mainly to BarColorGalleryPopup.
    /// </summary>
    protected virtual bool CanStopPreviewingOnMouseLeave => true;

    /// <summary>
    /// Clears the container for an item at the specified index prior to the container being re-used.
    /// </summary>
    protected override void ClearContainerForItemOverride(Control container)
    {
        BarsHelper.ClearCommonParentElementPropertyBindings(container);
        if (container is BarGalleryItem barGalleryItem)
            this.UpdateHighlightedItem(barGalleryItem, false);
        base.ClearContainerForItemOverride(container);
    }

    /// <summary>
    /// Gets or sets the command to invoke when an item is picked, and to preview an item if it is an <see cref="IPreviewableCommand"/>.
    /// </summary>
    public ICommand? Command
    {
        get => this.GetValue(CommandProperty);
        set => this.SetValue(CommandProperty, value);
    }

    /// <summary>
    /// Creates or identifies the element that is used to display the specified item.
    /// </summary>
    protected override Control CreateContainerForItemOverride(object? item, int index, object? recycleKey)
    {
        var itemContainerTemplateSelector = BarControlService.GetItemContainerTemplateSelector(this);
        var container = itemContainerTemplateSelector != null ? BarsHelper.CreateItemsControlContainer(itemContainerTemplateSelector, this, item) : null;
        return container ?? new BarGalleryItem();
    }

    /// <summary>
    /// Gets the item in the gallery that is currently highlighted.
    /// </summary>
    public object? HighlightedItem
    {
        get => this.GetValue(HighlightedItemProperty);
        private set => this.SetValue(HighlightedItemProperty, value);
    }

    /// <summary>
    /// Gets the delay (in milliseconds) to use before beginning preview of the highlighted item.
    /// </summary>
    public int InitialPreviewDelay => this.GetValue(InitialPreviewDelayProperty);

    /// <summary>
    /// Gets whether the control supports maintaining the <see cref="SelectingItemsControl.SelectedItem"/>, which is used to maintain one item that is in a checked state (which is mainly used by <see cref="IBarRibbonButtonGallery"/>).
    /// </summary>
    public bool IsSelectionSupported => this.GetValue(IsSelectionSupportedProperty);

    /// <summary>
    /// Gets the spacing in between items of the gallery.
    /// </summary>
    public double ItemSpacing => this.GetValue(ItemSpacingProperty);

    /// <summary>
    /// Gets the optional user interface (UI) label for the control.
    /// </summary>
    public string? Label => this.GetValue(LabelProperty);

    /// <summary>
    /// Gets the minimum height for items in the gallery.
    /// </summary>
    public double MinItemHeight => this.GetValue(MinItemHeightProperty);

    /// <summary>
    /// Gets the minimum width for items in the gallery.
    /// </summary>
    public double MinItemWidth => this.GetValue(MinItemWidthProperty);

    /// <summary>
    /// Returns whether the specified item is or should be its own container.
    /// </summary>
    protected override bool NeedsContainerOverride(object? item, int index, out object? recycleKey)
    {
        if (item is Visual)
        {
            recycleKey = null;
            return false;
        }
        else
        {
            recycleKey = ItemsControl.DefaultRecycleKey;
            return true;
        }
    }

    /// <summary>
    /// Raises the <see cref="StyledElement.AttachedToLogicalTree"/> event.
    /// </summary>
    protected override void OnAttachedToLogicalTree(LogicalTreeAttachmentEventArgs e)
    {
        base.OnAttachedToLogicalTree(e);

        if (this.Command != null)
        {
            this.Command.CanExecuteChanged += new EventHandler(Command_CanExecuteChanged);
            this.CoerceCommandCanExecute();
        }
    }

    /// <summary>
    /// Raises the <see cref="StyledElement.DetachedFromLogicalTree"/> event.
    /// </summary>
    protected override void OnDetachedFromLogicalTree(LogicalTreeAttachmentEventArgs e)
    {
        base.OnDetachedFromLogicalTree(e);

        if (this.Command != null)
            this.Command.CanExecuteChanged -= new EventHandler(Command_CanExecuteChanged);
    }

    /// <summary>
    /// Raises the <see cref="Visual.DetachedFromVisualTree"/> event.
    /// </summary>
    protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e)
    {
        this.ResetPreviewing();
        this.HighlightedItem = null;
        base.OnDetachedFromVisualTree(e);
    }

    /// <summary>
    /// Raises the <see cref="HighlightedItemChangedEvent"/> routed event.
    /// </summary>
    protected virtual void OnHighlightedItemChanged()
    {
        var e = new RoutedEventArgs
        {
            RoutedEvent = HighlightedItemChangedEvent,
            Source = this,
        };
        this.RaiseEvent(e);
    }

    /// <summary>
    /// Called when the <see cref="InputElement.IsKeyboardFocusWithin"/> property value has changed.
    /// </summary>
    /// <param name="e">The event data.</param>
    protected virtual void OnIsKeyboardFocusWithinChanged(AvaloniaPropertyChangedEventArgs e)
    {
        if (false.Equals(e.NewValue))
            this.ResetPreviewing();
    }

    /// <summary>
    /// Called when the <see cref="ItemSpacingProperty"/> property value has changed.
    /// </summary>
    /// <param name="e">The event data.</param>
    protected virtual void OnItemSpacingPropertyValueChanged(AvaloniaPropertyChangedEventArgs e) { }

    /// <summary>
    /// Called when the <see cref="MinItemHeightProperty"/> property value has changed.
    /// </summary>
    /// <param name="e">The event data.</param>
    protected virtual void OnMinItemHeightPropertyValueChanged(AvaloniaPropertyChangedEventArgs e) { }

    /// <summary>
    /// Called when the <see cref="MinItemWidthProperty"/> property value has changed.
    /// </summary>
    /// <param name="e">The event data.</param>
    protected virtual void OnMinItemWidthPropertyValueChanged(AvaloniaPropertyChangedEventArgs e) { }

    /// <summary>
    /// Raises the <see cref="InputElement.PointerExited"/> routed event.
    /// </summary>
    protected override void OnPointerExited(PointerEventArgs e)
    {
        base.OnPointerExited(e);
        if (this.CanStopPreviewingOnMouseLeave)
            this.ResetPreviewing();
    }

    /// <summary>
    /// Raises the <see cref="InputElement.PointerMoved"/> routed event.
    /// </summary>
    protected override void OnPointerMoved(PointerEventArgs e)
    {
        base.OnPointerMoved(e);
        this.PreviewAgainIfPossible();
    }

    /// <summary>
    /// Prepares the specified element to display the specified item.
    /// </summary>
    protected override void PrepareContainerForItemOverride(Control container, object? item, int index)
    {
        // Parent element properties
        BarsHelper.BindToCommonPropertiesFromParentElement(container, this);

        // Apply UseAccentedItemBorder to children
        BarsHelper.TransferPropertyValueToControlChild<BarGalleryItem>(container, BarGalleryItem.UseAccentedBorderProperty, this.UseAccentedItemBorder);

        base.PrepareContainerForItemOverride(container, item, index);
    }

    /// <summary>
    /// Sets the item in the gallery that is currently is being previewed.
    /// </summary>
    private object? PreviewedItem { set => this.SetValue(PreviewedItemProperty, value); }

    /// <summary>
    /// Scrolls the gallery to ensure the selected item is in view.
    /// </summary>
    /// <param name="canFocus">A value indicating the selected item should attempt to focus.</param>
    public void ScrollToSelectedItem(bool canFocus)
    {
        var item = this.SelectedItem;
        if (item != null)
        {
            if (this.ContainerFromItem(item) is BarGalleryItem container)
            {
                container.BringIntoView();
                if (canFocus)
                    container.Focus();
            }
        }
    }

    /// <summary>
    /// Gets whether selecting an item in the gallery results in the containing popup staying open.
    /// </summary>
    public bool StaysOpenOnClick => this.GetValue(StaysOpenOnClickProperty);

    /// <summary>
    /// Returns a string that represents the current object.
    /// </summary>
    public override string ToString()
        => $"{this.GetType().FullName}[Label='{this.Label}', Items.Count={this.Items.Count}]";

    /// <summary>
    /// Gets whether to use an accented item border instead of the border described by the visual style.
    /// </summary>
    public bool UseAccentedItemBorder => this.GetValue(UseAccentedItemBorderProperty);
}
