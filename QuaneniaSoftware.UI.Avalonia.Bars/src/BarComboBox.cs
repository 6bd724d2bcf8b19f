using System;
using System.ComponentModel;
using System.Windows.Input;
using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Controls.Generators;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Metadata;
using Avalonia.Threading;
using QuaneniaSoftware.Extensions;
using QuaneniaSoftware.Logging;
using Avalonia.Markup.Xaml.MarkupExtensions;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;
using QuaneniaSoftware.UI.Avalonia.Input;
using QuaneniaSoftware.UI.Avalonia.Themes;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Represents a combo box that uses an embedded text box and drop-down button instead of a native window.
/// </summary>
[TemplatePart(Name = "PART_DropDownButton", Type = typeof(BarComboBoxDropDownButton))]
[TemplatePart(Name = "PART_TextBox", Type = typeof(EmbeddedTextBox))]
[PseudoClasses(":editable")]
public class BarComboBox : BarMenuGalleryHostBase, ISupportsStarSizing, IVariantSizeItem {

	private BindingExpressionHelper? bindingExpressionHelper;
	private BarComboBoxDropDownButton? dropDownButton;
	private bool isCommitting;
	private bool isProcessingSearchTextChange;
	private DispatcherTimer? typingResetTimer;
	private string lastGoodTextValue;
	private WeakEventListener<BarComboBox, PropertyChangedEventArgs>? selectedItemPropertyChangedListener;
	private string searchText = string.Empty;
	private EmbeddedTextBox? textBox;
	private static readonly Logger logger = LoggerFactory.DefaultInstance.CreateLogger(typeof(BarComboBox));

	/// <summary>
	/// Identifies the <see cref="HasLabel"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<bool> HasLabelProperty =
		BarControlService.HasLabelProperty.AddOwner<BarComboBox>();

	/// <summary>
	/// Identifies the <see cref="InlineIcon"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<object?> InlineIconProperty =
		AvaloniaProperty.Register<BarComboBox, object?>(nameof(InlineIcon));

	/// <summary>
	/// Identifies the <see cref="InlineIconMemberBinding"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<IBinding?> InlineIconMemberBindingProperty =
		AvaloniaProperty.Register<BarComboBox, IBinding?>(nameof(InlineIconMemberBinding));

	/// <summary>
	/// Identifies the <see cref="IsEditable"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<bool> IsEditableProperty =
		AvaloniaProperty.Register<BarComboBox, bool>(nameof(IsEditable));

	/// <summary>
	/// Identifies the <see cref="IsPopupOpen"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<bool> IsPopupOpenProperty =
		AvaloniaProperty.Register<BarComboBox, bool>(nameof(IsPopupOpen));

	/// <summary>
	/// Identifies the <see cref="IsPreviewEnabledWhenPopupClosed"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<bool> IsPreviewEnabledWhenPopupClosedProperty =
		AvaloniaProperty.Register<BarComboBox, bool>(nameof(IsPreviewEnabledWhenPopupClosed));

	/// <summary>
	/// Identifies the <see cref="IsReadOnly"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<bool> IsReadOnlyProperty =
		global::Avalonia.Controls.TextBox.IsReadOnlyProperty.AddOwner<BarComboBox>();

	/// <summary>
	/// Identifies the <see cref="IsStarSizingAllowed"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<bool> IsStarSizingAllowedProperty =
		AvaloniaProperty.Register<BarComboBox, bool>(nameof(IsStarSizingAllowed));

	/// <summary>
	/// Identifies the <see cref="IsTextCompletionEnabled"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<bool> IsTextCompletionEnabledProperty =
		AvaloniaProperty.Register<BarComboBox, bool>(nameof(IsTextCompletionEnabled), true);

	/// <summary>
	/// Identifies the <see cref="IsTextSearchCaseSensitive"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<bool> IsTextSearchCaseSensitiveProperty =
		AvaloniaProperty.Register<BarComboBox, bool>(nameof(IsTextSearchCaseSensitive));

	/// <summary>
	/// Identifies the <see cref="IsUnmatchedTextAllowed"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<bool> IsUnmatchedTextAllowedProperty =
		AvaloniaProperty.Register<BarComboBox, bool>(nameof(IsUnmatchedTextAllowed), true);

	/// <summary>
	/// Identifies the <see cref="KeyTipText"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<string?> KeyTipTextProperty =
		KeyTipService.KeyTipTextProperty.AddOwner<BarComboBox>();

	/// <summary>
	/// Identifies the <see cref="MaxPopupHeight"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<double> MaxPopupHeightProperty =
		AvaloniaProperty.Register<BarComboBox, double>(nameof(MaxPopupHeight), double.PositiveInfinity);

	/// <summary>
	/// Identifies the <see cref="PlaceholderText"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<string?> PlaceholderTextProperty =
		AvaloniaProperty.Register<BarComboBox, string?>(nameof(PlaceholderText));

	/// <summary>
	/// Identifies the <see cref="PopupIndicatorTemplate"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<IDataTemplate?> PopupIndicatorTemplateProperty =
		AvaloniaProperty.Register<BarComboBox, IDataTemplate?>(nameof(PopupIndicatorTemplate));

	/// <summary>
	/// Identifies the <see cref="RequestedWidth"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<double> RequestedWidthProperty =
		AvaloniaProperty.Register<BarComboBox, double>(nameof(RequestedWidth), 110, validate: DoubleExtensions.IsNonnegative);

	/// <summary>
	/// Identifies the <see cref="ScreenTipFooter"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<object?> ScreenTipFooterProperty =
		ScreenTipService.ScreenTipFooterProperty.AddOwner<BarComboBox>();

	/// <summary>
	/// Identifies the <see cref="ScreenTipHeader"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<object?> ScreenTipHeaderProperty =
		ScreenTipService.ScreenTipHeaderProperty.AddOwner<BarComboBox>();

	/// <summary>
	/// Identifies the <see cref="Text"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<string> TextProperty =
		AvaloniaProperty.Register<BarComboBox, string>(nameof(Text), string.Empty, defaultBindingMode: BindingMode.TwoWay);

	/// <summary>
	/// Identifies the <see cref="TextMemberBinding"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<IBinding?> TextMemberBindingProperty =
		AvaloniaProperty.Register<BarComboBox, IBinding?>(nameof(TextMemberBinding));

	/// <summary>
	/// Identifies the <see cref="ToolBarItemCollapseBehavior"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<ItemCollapseBehavior> ToolBarItemCollapseBehaviorProperty =
		BarControlService.ToolBarItemCollapseBehaviorProperty.AddOwner<BarComboBox>();

	/// <summary>
	/// Identifies the <see cref="ToolBarItemVariantBehavior"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<ItemVariantBehavior> ToolBarItemVariantBehaviorProperty =
		BarControlService.ToolBarItemVariantBehaviorProperty.AddOwner<BarComboBox>();

	/// <summary>
	/// Identifies the <see cref="UnmatchedTextCommand"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<ICommand?> UnmatchedTextCommandProperty =
		AvaloniaProperty.Register<BarComboBox, ICommand?>(nameof(UnmatchedTextCommand));

	/// <summary>
	/// Identifies the <see cref="VariantSize"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<VariantSize> VariantSizeProperty =
		BarControlService.VariantSizeProperty.AddOwner<BarComboBox>();

	/// <summary>
	/// Identifies the <c>PopupClosed</c> routed event.
	/// </summary>
	public static readonly RoutedEvent<RoutedEventArgs> PopupClosedEvent =
		RoutedEvent.Register<BarComboBox, RoutedEventArgs>("PopupClosed", RoutingStrategies.Bubble);

	/// <summary>
	/// Identifies the <c>PopupOpened</c> routed event.
	/// </summary>
	public static readonly RoutedEvent<RoutedEventArgs> PopupOpenedEvent =
		RoutedEvent.Register<BarComboBox, RoutedEventArgs>("PopupOpened", RoutingStrategies.Bubble);

	/// <summary>
	/// Identifies the <c>PopupOpening</c> routed event.
	/// </summary>
	public static readonly RoutedEvent<CancelRoutedEventArgs> PopupOpeningEvent =
		RoutedEvent.Register<BarComboBox, CancelRoutedEventArgs>("PopupOpening", RoutingStrategies.Bubble);

	/// <summary>
	/// Identifies the <c>TextCommitted</c> routed event.
	/// </summary>
	public static readonly RoutedEvent<RoutedEventArgs> TextCommittedEvent =
		RoutedEvent.Register<BarComboBox, RoutedEventArgs>("TextCommitted", RoutingStrategies.Bubble);

	/// <summary>
	/// Initializes static members of the <see cref="BarComboBox"/> class.
	/// </summary>
	static BarComboBox() {
		// Configure other style properties
		BarControlService.HasExternalHeaderProperty.OverrideDefaultValue<BarComboBox>(true);
		BarControlService.IsVerticalLayoutOrientationSupportedProperty.OverrideDefaultValue<BarComboBox>(false);
		MaxMenuColumnCountProperty.OverrideDefaultValue<BarComboBox>(1);
		BarControlService.PanelSpacingSuggestionProperty.OverrideDefaultValue<BarComboBox>(PanelSpacingSuggestion.Both);
		IsTextSearchEnabledProperty.OverrideDefaultValue<BarComboBox>(true);

		// Override metadata
		IsVisibleProperty.OverrideMetadata<BarComboBox>(new StyledPropertyMetadata<bool>(
			defaultValue: true,
			coerce: static (o, value) => ((BarComboBox)o).VariantSize != VariantSize.Collapsed && value
		));

		// Register class handlers
		InlineIconMemberBindingProperty.Changed.AddClassHandler<BarComboBox, IBinding?>(static (x, e) => x.UpdateInlineIcon());
		IsEditableProperty.Changed.AddClassHandler<BarComboBox, bool>(static (x, e) => x.OnIsEditableChanged());
		IsPopupOpenProperty.Changed.AddClassHandler<BarComboBox, bool>(static (x, e) => x.OnIsPopupOpenChanged());
		TextMemberBindingProperty.Changed.AddClassHandler<BarComboBox, IBinding?>(static (x, e) => x.OnTextMemberBindingChanged());

		// Register for KeyTip events
		ScreenTipService.ConfigureScreenTipProperties<BarComboBox>();
		KeyTipService.KeyTipInvokedEvent.AddClassHandler<BarComboBox>(OnKeyTipInvoked, handledEventsToo: false);
		KeyTipService.KeyTipOpeningEvent.AddClassHandler<BarComboBox>(OnKeyTipOpening, handledEventsToo: false);
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="BarComboBox"/> class.
	/// </summary>
	public BarComboBox() {
		SelectionChanged += OnSelectionChanged;
		OnIsEditableChanged();
	}

	/// <summary>
	/// Returns a value indicating if the item is compatible with the specified <see cref="VariantSize" />.
	/// </summary>
	/// <param name="container">The <see cref="IVariantSizeItemContainer" /> used by the <paramref name="item" />.</param>
	/// <param name="variantSize">The <see cref="VariantSize" /> to check.</param>
	/// <remarks>IsItemVariantSizeSupported returns <c>True</c> if the specified item is compatible with the <paramref name="variantSize" />.  The item can be a container generated for the item.</remarks>
	bool IVariantSizeItem.IsVariantSizeSupported(IVariantSizeItemContainer container, VariantSize variantSize) {
		return variantSize <= VariantSize.Small;
	}

	/// <summary>
	/// Registers for property changed notification for the selected item.
	/// </summary>
	private void RegisterSelectedItemPropertyChanged() {
		// Unregister existing notification
		if (selectedItemPropertyChangedListener != null) {
			selectedItemPropertyChangedListener.Detach();
			selectedItemPropertyChangedListener = null;
		}

		// Hook up new notifications
		if (IsLoaded) {
			var selectedItem = SelectedItem;
			if (selectedItem is INotifyPropertyChanged selectedObject) {
				selectedItemPropertyChangedListener = new WeakEventListener<BarComboBox, PropertyChangedEventArgs>(
					this,
					static (instance, source, eventArgs) => instance.OnSelectedItemPropertyChanged(source, eventArgs),
					eventUnsubscriber: (weakEventListener) => selectedObject.PropertyChanged -= weakEventListener.OnEvent
					);
				selectedObject.PropertyChanged += selectedItemPropertyChangedListener.OnEvent;
			}
		}
	}

	/// <summary>
	/// Commits the text which is equivalent to performing a search and selecting an item if possible.
	/// </summary>
	/// <returns>
	/// <c>True</c> if the text was committed; otherwise, <c>False</c> if there was no action taken.
	/// </returns>
	internal bool CommitText() {
		// Don't nest calls
		if (isCommitting)
			return false;

		isCommitting = true;
		try {
			var text = this.Text;
			var foundExact = false;
			var itemToSelect = IsTextSearchEnabled ? FindItemResult(text, 0, out foundExact) : null;
			var textHandled = false;

			// We've got an exact match, select it
			if (foundExact && itemToSelect != null) {
				SetInternalText(GetItemText(itemToSelect));
				TextBox?.SelectAll();
				ForceSetText();
				textHandled = SelectItemAndExecuteCommand(itemToSelect);
			}

			// Not an exact match
			else {
				var unmatchedTextCommand = this.UnmatchedTextCommand;
				if (this.IsUnmatchedTextAllowed && 
					(unmatchedTextCommand == null || CommandHelper.CanExecute(unmatchedTextCommand, text))) {
					// Ensure deselection
					base.SelectedItem = null;

					// Raise unmatched text command
					if (unmatchedTextCommand != null) {
						CommandHelper.Invoke(unmatchedTextCommand, text, CommandOperation.Execute);
					}

					textHandled = true;
					lastGoodTextValue = text;
				}

				// No match and no action taken, so restore previous value
				else {
					ResetText();
				}
			}

			// Was handled
			if (textHandled) {
				OnTextCommitted();
				return true;
			}
		}
		finally {
			isCommitting = false;
		}

		return false;
	}

	/// <summary>
	/// Gets or sets the <see cref="BarComboBoxDropDownButton"/> applied to the editor template.
	/// </summary>
	internal BarComboBoxDropDownButton? DropDownButton {
		get => dropDownButton;
		private set {
			if (dropDownButton != value) {
				if (dropDownButton != null) {
					BarsHelper.ClearCommonParentElementPropertyBindings(dropDownButton);
					dropDownButton.Closed -= DropDownButtonClosed;
					dropDownButton.Opened -= DropDownButtonOpened;
					dropDownButton.Opening -= DropDownButtonOpening;
				}

				dropDownButton = value;
				if (dropDownButton != null) {
					BarsHelper.BindToCommonPropertiesFromParentElement(dropDownButton, this);
					dropDownButton.Closed += DropDownButtonClosed;
					dropDownButton.Opened += DropDownButtonOpened;
					dropDownButton.Opening += DropDownButtonOpening;
				}
			}
		}
	}

	/// <summary>
	/// Forces a text set operation.
	/// </summary>
	private void ForceSetText() {
		var expr = BindingOperations.GetBindingExpressionBase(this, TextProperty);

		expr?.UpdateSource();
	}
	/// <summary>
	/// Finds the first text match for the specified value using the "starts with" rule regardless of whether the <see cref="IsTextCompletionEnabled"/> property is
	/// <c>True</c>
	/// </summary>
	/// <param name="value">The target value.</param>
	/// <returns>The first item match for the specified value.</returns>
	private object? FindItemResult(string? value, int startIndex, out bool foundExact) {
		if (string.IsNullOrEmpty(value)) {
			foundExact = false;
			return null;
		}

		object? firstTextMatch = null;
		var comparison = this.IsTextSearchCaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;

		// Search items from the start index, wrapping around
		var items = this.Items;
		var itemsCount = items.Count;
		var i = startIndex;
		foundExact = false;
		while (i < itemsCount) {
			var item = items[i];
			var itemText = GetItemText(item);
			if (!string.IsNullOrEmpty(itemText)) {
				//Is exact match
				if (itemText!.Equals(value, comparison)) {
					foundExact = true;
					return item;
				}

				// First partial match, but keep looking for exact
				if (firstTextMatch == null && itemText!.StartsWith(value, comparison))
					firstTextMatch = item;
			}

			if (++i >= itemsCount) {
				i = 0;
			}
			if (i == startIndex)
				break;
		}

		return firstTextMatch;
	}

	/// <summary>
	/// Retrieves the text of the specified item.
	/// </summary>
	/// <param name="item">The item to retrieve text from.</param>
	/// <returns>The text of the specified item.</returns>
	private string GetItemText(object? item) {
		if (item != null) {
			// Use the container text first
			if (item is Control tangibleItem) {
				var text = TextSearch.GetText(tangibleItem);
				if (!string.IsNullOrEmpty(text))
					return (string)text!;
			}

			// Otherwise, fall back to member binding
			var textMemberBinding = this.TextMemberBinding;
			if (textMemberBinding != null) {
				bindingExpressionHelper ??= new BindingExpressionHelper();
				var value = bindingExpressionHelper.GetBindingValue<object?>(textMemberBinding, item);
				if (value != null)
					return value.ToString() ?? string.Empty;
			}

			// As a last resort, ToString()
			return item.ToString() ?? string.Empty;
		}

		return string.Empty;
	}
	/// <summary>
	/// Highlights an item from the specified text (or last full Text value) and performs a text completion if applicable.
	/// </summary>
	/// <param name="text">The target text
	/// ; or <c>Null</c> to use the last entered value.</param>
	/// <returns>
	/// <c>True</c> if an item was highlighted; otherwise, <c>False</c>.
	/// </returns>
	internal bool HighlightItemFromTextAndPerformCompletion(string? text = null) {
		// Determines if the Text was not specified explicitly
		text ??= this.Text;

		// Only if not coming from the search text being updated in this class
		var isEditable = this.IsEditable;
		var isRelevantToChangeHighlightedItem = (isEditable ? textBox?.IsFocused : IsFocused || XMenuGallery?.IsKeyboardFocusWithin == true) == true;
		if (!isProcessingSearchTextChange && isRelevantToChangeHighlightedItem && !string.IsNullOrEmpty(text)) {
			var foundExact = false;
			var selectedIndex = Math.Max(0, isEditable ? 0 : SelectedIndex);
			var newItem = IsTextSearchEnabled ? FindItemResult(text, selectedIndex, out foundExact) : null;

			// Not editable
			if (!isEditable) {
				if (newItem != null && SelectedItem != newItem) {
					SelectItemAndExecuteCommand(newItem);

					var galleryItemContainer = XMenuGallery;
					if (galleryItemContainer?.IsKeyboardFocusWithin == true) {
						(galleryItemContainer.ContainerFromItem(newItem) as BarGalleryItem)?.Focus();
					}
				}

				return newItem != null;
			}

			// Is editable, so update the appropriate region
			if (this.IsTextCompletionEnabled) {
				if (IsPopupOpen || IsPreviewEnabledWhenPopupClosed) {
					UpdateHighlightedItem(newItem);
				}

				// Handle text completion
				if (newItem != null && isEditable && textBox is not null && !foundExact && IsTextCompletionEnabled) {
					var itemText = GetItemText(newItem);
					if (!string.IsNullOrEmpty(itemText)) {
						var posStart = Math.Max(0, itemText.Length - text.Length);
						if (posStart > 0) {
							var textNew = text + itemText.Substring(text.Length);
							SetSearchText(textNew);
							textBox.CaretIndex = textNew.Length - posStart;
							textBox.SelectionStart = textBox.CaretIndex;
							textBox.SelectionEnd = textNew.Length;
						}
					}
				}
			}
			else {
				if (IsPopupOpen || IsPreviewEnabledWhenPopupClosed) {
					UpdateHighlightedItem(foundExact ? newItem : null);
				}
			}

			return newItem != null;
		}

		return false;
	}
	/// <summary>
	/// Updates the highlighted item.
	/// </summary>
	/// <param name="newItem">The new item to highlight; or <c>Null</c> for no item.</param>
	private void UpdateHighlightedItem(object? newItem) {
		if (this.IsPopupOpen) {
			var xMenuGallery = XMenuGallery;
			if (xMenuGallery != null) {
				if (newItem != null && xMenuGallery.SelectedItem == newItem) {
					xMenuGallery.ScrollToSelectedItem(false);
				}
				else {
					xMenuGallery.HighlightItem(newItem);
				}
			}
		}
		else {
			HighlightItem(newItem);
		}
	}
	/// <summary>
	/// Highlights the next/dir item in the specified navigation direction.
	/// </summary>
	/// <param name="direction">The direction to move focus to.</param>
	/// <returns>The item highlighted; otherwise, <c>Null</c> if not highlighted.</returns>
	private object? HighlightNextItem(NavigationDirection direction) {
		var xMenuGallery = XMenuGallery;
		if (xMenuGallery != null)
			return xMenuGallery.HighlightNextItem(direction, true);

		return null;
	}
	/// <summary>
	/// Gets a value indicating whether the textbox needs updating.
	/// </summary>
	private bool ShouldUpdateText => lastGoodTextValue != Text;

	/// <summary>
	/// Gets the menu gallery within the drop-down button.
	/// </summary>
	private BarMenuGallery? XMenuGallery => dropDownButton?.FirstGallery;

	/// <summary>
	/// Occurs when the drop-down button or one of its parents was closed.
	/// </summary>
	/// <param name="sender">The sender.</param>
	/// <param name="e">A <see cref="RoutedEventArgs"/> that contains the event data.</param>
	private void DropDownButtonClosed(object? sender, RoutedEventArgs e) {
		e.Handled = true;
		OnPopupClosed();
	}

	/// <summary>
	/// Occurs when the drop-down button or one of its parents was opened.
	/// </summary>
	/// <param name="sender">The sender.</param>
	/// <param name="e">A <see cref="RoutedEventArgs"/> that contains the event data.</param>
	private void DropDownButtonOpened(object? sender, RoutedEventArgs e) {
		e.Handled = true;
		OnPopupOpened();
	}

	/// <summary>
	/// Occurs when the drop-down button or one of its parents is opening.
	/// </summary>
	/// <param name="sender">The sender.</param>
	/// <param name="e">A <see cref="CancelRoutedEventArgs"/> that contains the event data.</param>
	private void DropDownButtonOpening(object? sender, CancelRoutedEventArgs e) {
		e.Handled = true;
		e.Cancel = !OnPopupOpening();
	}

	/// <summary>
	/// Called when <see cref="IsPopupOpen"/> changes.
	/// </summary>
	private void OnIsPopupOpenChanged() {
		using var traceScope = logger?.BeginScope();

		// Align the drop-down button
		if (dropDownButton != null) {
			var isPopupOpen = this.IsPopupOpen;
			if (dropDownButton.IsOpen != isPopupOpen) {
				if (isPopupOpen) {
					dropDownButton.Open();
				}
				else {
					dropDownButton.Close();
				}
			}
		}

		HighlightItem(null);

		// Notify the automation peer
		Dispatcher.UIThread.Invoke(() => {
			var peer = ControlAutomationPeer.FromElement(this) as BarComboBoxAutomationPeer;
			peer?.RaiseExpandCollapseStatePropertyChangedAutomationEvent(this.IsPopupOpen);
		},
		DispatcherPriority.Loaded);
	}

	/// <summary>
	/// Called when the KeyTip is invoked.
	/// </summary>
	/// <param name="sender">The sender.</param>
	/// <param name="e">A <see cref="RoutedEventArgs"/> that contains the event data.</param>
	private static void OnKeyTipInvoked(object? sender, RoutedEventArgs e) {
		(sender as BarComboBox)?.OnKeyTipInvoked((KeyTipInvokedEventArgs)e);
	}

	/// <summary>
	/// Called when the KeyTip is opening.
	/// </summary>
	/// <param name="sender">The sender.</param>
	/// <param name="e">A <see cref="RoutedEventArgs"/> that contains the event data.</param>
	private static void OnKeyTipOpening(object? sender, RoutedEventArgs e) {
		(sender as BarComboBox)?.OnKeyTipOpening((KeyTipOpeningEventArgs)e);
	}

	/// <summary>
	/// Occurs when the typing reset timer ticks.
	/// </summary>
	/// <param name="sender">The sender.</param>
	/// <param name="e">The event data.</param>
	private void OnTypingResetTimerTick(object? sender, EventArgs e) {
		searchText = string.Empty;
		typingResetTimer?.Stop();
		typingResetTimer = null;
	}

	/// <summary>
	/// Occurs when the <see cref="BarComboBox.SelectionChanged"/> event is raised.
	/// </summary>
	/// <param name="sender">The sender.</param>
	/// <param name="e">A <see cref="SelectionChangedEventArgs"/> that contains the event data.</param>
	private void OnSelectionChanged(object? sender, SelectionChangedEventArgs e) {
		if (e.Source != this)
			return;

		RegisterSelectedItemPropertyChanged();

		// Update the inline icon
		UpdateInlineIcon();

		// Force text update, if changed
		if (!isCommitting) {
			UpdateFromSelectedItem();
		}

		// Highlight all the text
		if (textBox?.IsFocused == true) {
			textBox.SelectAll();
		}
	}

	/// <summary>
	/// Called when <c>GotFocus</c> is raised on the text <see cref="TextBox"/>.
	/// </summary>
	private void TextBox_GotFocus(object? sender, GotFocusEventArgs e) {
		// Record the last value to restore if needed from commit failure
		lastGoodTextValue = Text;
	}

	/// <summary>
	/// Occurs when the editor text box loses focus.
	/// </summary>
	/// <param name="sender">The event source.</param>
	/// <param name="e">The event data.</param>
	private void TextBox_LostFocus(object? sender, RoutedEventArgs e) {
		// Attempt to commit the search text
		if (ShouldUpdateText && !isCommitting) {
			CommitText();
		}

		// Clear the selection when the context menu is closed to deselect all the text
		if (TextBox?.ContextFlyout?.IsOpen == true) {
			TextBox.ContextFlyout.Closed += TextBoxContextFlyout_Closed;
		}
		else {
			TextBox?.ClearSelection();
		}
	}

	/// <summary>
	/// Occurs when the text box context flyout has been closed.
	/// </summary>
	/// <param name="sender">The sender.</param>
	/// <param name="e">The event data.</param>
	private void TextBoxContextFlyout_Closed(object? sender, EventArgs e) {
		if (sender is FlyoutBase flyout)
			flyout.Closed -= TextBoxContextFlyout_Closed;
		TextBox?.ClearSelection();
	}

	/// <summary>
	/// Called when a key is pressed in the text box.
	/// </summary>
	/// <param name="sender">The sender.</param>
	/// <param name="e">A <see cref="RoutedEventArgs"/> that contains the event data.</param>
	private void TextBox_KeyDown(object? sender, KeyEventArgs e) {
		if (!e.Handled && e.Source == textBox) {
			switch (e.Key) {
				case Key.Up:
				case Key.Down:
					if (this.IsPopupOpen) {
						var item = HighlightNextItem(e.Key == Key.Up ? NavigationDirection.Up : NavigationDirection.Down);
						if (item != null) {
							SetSearchText(GetItemText(item));
							TextBox?.SelectAll();
						}
					}
					else {
						PopOpenStartedWithKeyboard = true;
						this.IsPopupOpen = true;
					}
					e.Handled = true;
					break;
				case Key.Enter:
					CommitText();
					if (this.StaysOpenOnClick) {
						Focus();
					}
					else {
						TransferFocusAfterInvocation();
					}
					this.IsPopupOpen = false;
					e.Handled = true;
					break;
				case Key.Escape:
					if (e.KeyModifiers != KeyModifiers.None)
						break;

					// Perform revert to last good
					if (ShouldUpdateText) {
						ResetText();
					}
					this.IsPopupOpen = false;
					UpdateHighlightedItem(null);

					// Restore focus
					BarsFocusManager.RestoreFocusToMainFocusScope(this);

					e.Handled = true;
					break;
				case Key.Left:
				case Key.Right:
					if (IsPopupOpen && MaxMenuColumnCount > 1) {
						var item = HighlightNextItem(e.Key == Key.Left ? NavigationDirection.Left : NavigationDirection.Right);
						if (item != null) {
							SetSearchText(GetItemText(item));
							TextBox?.SelectAll();
						}
						e.Handled = true;
					}
					break;
			}
		}
	}

	/// <summary>
	/// Called when the text input event occurs.
	/// </summary>
	/// <param name="sender">The sender.</param>
	/// <param name="e">A <see cref="RoutedEventArgs"/> that contains the event data.</param>
	private void TextBox_PostTextInput(object? sender, RoutedEventArgs e) {
		// Update selection based on current text
		HighlightItemFromTextAndPerformCompletion();
	}

	/// <summary>
	/// Transfers focus after invocation completes.
	/// </summary>
	private void TransferFocusAfterInvocation() {
		var invocationFocusBehavior = InvocationFocusBehavior;

		// Handle "stay open" when/if the default experience
		if (invocationFocusBehavior == InvocationFocusBehavior.Default && StaysOpenOnClick)
			invocationFocusBehavior = InvocationFocusBehavior.None;

		// Transfer focus after completion of invocation
		switch (invocationFocusBehavior) {
			case InvocationFocusBehavior.Default:
				BarsFocusManager.RestoreFocusToMainFocusScope(this);
				break;
			case InvocationFocusBehavior.Self:
				Focus();
				break;
		}
	}

	/// <summary>
	/// Raises the <c>PopupClosed</c> event.
	/// </summary>
	private void OnPopupClosed() {
		var eventArgs = new RoutedEventArgs(PopupClosedEvent, this);
		OnPopupClosed(eventArgs);
	}

	/// <summary>
	/// Raises the <c>PopupOpened</c> event.
	/// </summary>
	private void OnPopupOpened() {
		var eventArgs = new RoutedEventArgs(PopupOpenedEvent, this);
		OnPopupOpened(eventArgs);
	}

	/// <summary>
	/// Raises the <c>PopupOpening</c> event.
	/// </summary>
	/// <returns>
	/// <c>True</c> if the event wasn't canceled; otherwise, <c>False</c>.
	/// </returns>
	private bool OnPopupOpening() {
		var eventArgs = new CancelRoutedEventArgs(PopupOpeningEvent, this);
		OnPopupOpening((CancelRoutedEventArgs)eventArgs);
		return !eventArgs.Cancel;
	}

	/// <summary>
	/// Notifies that the text was committed.
	/// </summary>
	private void OnTextCommitted() {
		var eventArgs = new RoutedEventArgs(TextCommittedEvent, this);
		OnTextCommitted(eventArgs);
	}

	/// <summary>
	/// Called when <see cref="TextMemberBinding"/> changes.
	/// </summary>
	private void OnTextMemberBindingChanged() {
		UpdateFromSelectedItem();
	}

	/// <summary>
	/// Starts or restarts the timer that resets the typed search text.
	/// </summary>
	private void InitializeTypingResetTimer() {
		if (typingResetTimer == null) {
			typingResetTimer = new DispatcherTimer(DispatcherPriority.Normal);
			typingResetTimer.Tick += OnTypingResetTimerTick;
		}
		else {
			typingResetTimer.Stop();
		}

		typingResetTimer.Interval = TimeSpan.FromSeconds(1);
		typingResetTimer.Start();
	}

	/// <summary>
	/// Restores the text to the last good value.
	/// </summary>
	private void ResetText() {
		SetSearchText(lastGoodTextValue);
		textBox?.SelectAll();
	}

	/// <summary>
	/// Gets the requested width adjusted for the current layout scale unit.
	/// </summary>
	/// <returns>
	/// The requested width adjusted for the current layout scale unit.
	/// </returns>
	private double GetCalculatedRequestedWidth() {
		var value = this.RequestedWidth;
		var scaleUnit = LayoutSettings.Instance.ScaleUnit;
		if (scaleUnit == 4)
			return Math.Max(0, 0.9285714285714286 * value - scaleUnit * 2);
		else if (scaleUnit == 8)
			return value + scaleUnit;

		return value;
	}

	/// <summary>
	/// Sets the internal text.
	/// </summary>
	/// <param name="value">The value.</param>
	private void SetInternalText(string? value) {
		lastGoodTextValue = value;
		SetSearchText(value);
	}

	/// <summary>
	/// Updates the search text.
	/// </summary>
	/// <param name="value">The value.</param>
	private void SetSearchText(string value) {
		isProcessingSearchTextChange = true;
		try {
			this.Text = value;
		}
		finally {
			isProcessingSearchTextChange = false;
		}
	}

	/// <summary>
	/// Gets or sets the <see cref="EmbeddedTextBox"/> applied to the editor template.
	/// </summary>
	internal EmbeddedTextBox? TextBox {
		get => textBox;
		private set {
			if (textBox != value) {
				if (textBox != null) {
					textBox.GotFocus -= TextBox_GotFocus;
					textBox.LostFocus -= TextBox_LostFocus;
					textBox.PostTextInput -= TextBox_PostTextInput;
					textBox.RemoveHandler(InputElement.KeyDownEvent, TextBox_KeyDown);
				}

				textBox = value;
				if (textBox != null) {
					textBox.GotFocus += TextBox_GotFocus;
					textBox.LostFocus += TextBox_LostFocus;
					textBox.PostTextInput += TextBox_PostTextInput;
					textBox.AddHandler(InputElement.KeyDownEvent, TextBox_KeyDown, RoutingStrategies.Tunnel);
				}
			}
		}
	}

	/// <summary>
	/// Updates the <see cref="InlineIcon"/> property based on the <see cref="InlineIconMemberBinding"/> property for the selected item.
	/// </summary>
	private void UpdateInlineIcon() {
		object? inlineIcon = null;
		var selectedItem = this.SelectedItem;
		if (selectedItem != null) {
			// Inline icon
			var binding = this.InlineIconMemberBinding;
			if (binding != null) {
				bindingExpressionHelper ??= new BindingExpressionHelper();
				inlineIcon = bindingExpressionHelper.GetBindingValue<object?>(binding, selectedItem);
			}
		}

		InlineIcon = inlineIcon;
	}

	/// <summary>
	/// Called when <see cref="IsEditable"/> changes.
	/// </summary>
	private void OnIsEditableChanged() {
		// Set pseudo classes
		this.PseudoClasses.SetWorkaround(":editable", this.IsEditable);
	}

	/// <summary>
	/// Called when a property of the selected item changes.
	/// </summary>
	/// <param name="sender">The item whose property changed.</param>
	/// <param name="e">A <see cref="PropertyChangedEventArgs"/> that contains the event data.</param>
	protected virtual void OnSelectedItemPropertyChanged(object? sender, PropertyChangedEventArgs e) {
		if (!Dispatcher.UIThread.CheckAccess())
			Dispatcher.UIThread.InvokeAsync(() => OnSelectedItemPropertyChanged(sender, e));
		else {
			if (sender != null && this.SelectedItem == sender && !string.IsNullOrEmpty(e.PropertyName)) {
				if (TextMemberBinding is Binding textMemberBinding && textMemberBinding.Path == e.PropertyName ||
					TextMemberBinding is CompiledBindingExtension textMemberBindingExtension && textMemberBindingExtension.Path?.ToString() == e.PropertyName) {
					UpdateFromSelectedItem();
					return;
				}
				
				if (InlineIconMemberBinding is Binding inlineIconMemberBinding && inlineIconMemberBinding.Path == e.PropertyName ||
					InlineIconMemberBinding is CompiledBindingExtension inlineIconMemberBindingExtension && inlineIconMemberBindingExtension.Path?.ToString() == e.PropertyName) {
					UpdateInlineIcon();
				}
			}
		}
	}

	/// <summary>
	/// Updates the <see cref="Text"/> property based on the <see cref="TextMemberBinding"/> property for the selected item.
	/// </summary>
	private void UpdateFromSelectedItem() {
		var selectedItem = SelectedItem;
		var newText = (selectedItem != null) ? (GetItemText(selectedItem) ?? string.Empty) : string.Empty;
		SetInternalText(newText);
	}

	/// <summary>
	/// Sets a value indicating if the popup was opened with the keyboard.
	/// </summary>
	private bool PopOpenStartedWithKeyboard {
		set {
			if (dropDownButton != null)
				dropDownButton.WasPopupOpenedWithKeyboard = value;
		}
	}

	#region InlineIcon Avalonia

	private object? InlineIcon {
		set => SetValue(InlineIconProperty, value);
	}

	#endregion

	#region InlineIconMemberBinding

	/// <summary>
	/// Gets the member binding to use for showing an optional inline icon.
	/// </summary>
	/// <value>
	/// The member binding to use for showing an optional inline icon.
	/// </value>
	[InheritDataTypeFromItems(nameof(ItemsSource))]
	[AssignBinding]
	public IBinding? InlineIconMemberBinding {
		get => GetValue(InlineIconMemberBindingProperty);
	}

	#endregion

	#region IsEditable

	/// <summary>
	/// Gets or sets a value indicating whether the combo box text is editable.
	/// </summary>
	/// <value>
	/// <c>true</c> if the combo box text is editable; otherwise, <c>false</c>.
	/// </value>
	public bool IsEditable {
		get => GetValue(IsEditableProperty);
		set => SetValue(IsEditableProperty, value);
	}

	#endregion

	#region IsPopupOpen

	/// <summary>
	/// Gets or sets a value indicating whether the popup is open.
	/// </summary>
	/// <value>
	/// <c>true</c> if the popup is open; otherwise, <c>false</c>.
	/// </value>
	public bool IsPopupOpen {
		get => GetValue(IsPopupOpenProperty);
		set => SetValue(IsPopupOpenProperty, value);
	}

	#endregion

	#region IsPreviewEnabledWhenPopupClosed

	/// <summary>
	/// Gets a value indicating if text search will change item selection with a closed popup.
	/// </summary>
	/// <value><c>True</c> if text search will change item selection with a closed popup; otherwise, <c>False</c>.</value>
	public bool IsPreviewEnabledWhenPopupClosed {
		get => GetValue(IsPreviewEnabledWhenPopupClosedProperty);
	}

	#endregion

	#region IsReadOnly
	public bool IsReadOnly {
		get => GetValue(IsReadOnlyProperty);
	}

	#endregion

	#region IsStarSizingAllowed

	/// <summary>
	/// Gets a value indicating whether the <see cref="BarComboBox"/> allows its width to be automatically determined by remaining space available in a parent <see cref="BarToolBarPanel"/> via <see cref="StarSizingExtensions"/>.
	/// </summary>
	/// <value>
	/// <c>True</c> if the <see cref="BarComboBox"/> allows its width to be automatically determined by remaining space available in a parent <see cref="BarToolBarPanel"/> via
	/// <see cref="StarSizingExtensions"/>; otherwise, <c>False</c>.
	/// </value>
	public bool IsStarSizingAllowed {
		get => GetValue(IsStarSizingAllowedProperty);
	}

	#endregion

	#region IsTextCompletionEnabled

	/// <summary>
	/// Gets a value indicating if text completion is enabled.
	/// </summary>
	/// <value><c>True</c> if text completion is enabled; otherwise, <c>False</c>.</value>
	public bool IsTextCompletionEnabled {
		get => GetValue(IsTextCompletionEnabledProperty);
	}

	#endregion

	#region IsTextSearchCaseSensitive

	/// <summary>
	/// Gets a value indicating if text search is case-sensitive.
	/// </summary>
	/// <value><c>True</c> if text search is case-sensitive; otherwise, <c>False</c>.</value>
	public bool IsTextSearchCaseSensitive {
		get => GetValue(IsTextSearchCaseSensitiveProperty);
	}

	#endregion

	#region IsUnmatchedTextAllowed

	/// <summary>
	/// Gets or sets a value indicating whether text that matches no item may be committed.
	/// </summary>
	/// <value>
	/// <c>true</c> if text that matches no item may be committed; otherwise, <c>false</c>.
	/// </value>
	public bool IsUnmatchedTextAllowed {
		get => GetValue(IsUnmatchedTextAllowedProperty);
		set => SetValue(IsUnmatchedTextAllowedProperty, value);
	}

	#endregion

	#region MaxPopupHeight

	/// <summary>
	/// Gets a value indicating the maximum height of the popup before vertical scrolling begins.
	/// </summary>
	/// <value>The maximum height of the popup in pixels.</value>
	public double MaxPopupHeight {
		get => GetValue(MaxPopupHeightProperty);
	}

	#endregion

	#region MeasureOverride

	/// <summary>
	/// Measures the control, using the requested width when no explicit width is set.
	/// </summary>
	/// <param name="constraint">The available size.</param>
	/// <returns>The desired size.</returns>
	protected override Size MeasureOverride(Size constraint) {
		var width = double.IsNaN(Width) ? GetCalculatedRequestedWidth() : Width;
		Size desiredSize;
		if (double.IsPositiveInfinity(constraint.Width)) {
			constraint = constraint.WithWidth(width);
			desiredSize = base.MeasureOverride(constraint);
			desiredSize = new Size(width, DoubleExtensions.Round(desiredSize.Height, RoundMode.CeilingToDisplay));
		}
		else {
			desiredSize = base.MeasureOverride(constraint);
			desiredSize = new Size(Math.Max(width, desiredSize.Width), DoubleExtensions.Round(desiredSize.Height, RoundMode.CeilingToDisplay));
		}

		return desiredSize;
	}

	#endregion

	#region PlaceholderText

	/// <summary>
	/// Sets the placeholder text for the text box.
	/// </summary>
	/// <value>
	/// The placeholder text for the text box.
	/// </value>
	/// <remarks>
	/// This text is displayed when <see cref="BarComboBox"/> is <see cref="IsEditable"/>.
	/// </remarks>
	public string? PlaceholderText {
		set => SetValue(PlaceholderTextProperty, value);
	}

	#endregion

	#region RequestedWidth

	/// <summary>
	/// Gets a value indicating the requested width of the combo box.
	/// </summary>
	/// <value>The requested width of the combo box.</value>
	public double RequestedWidth {
		get => GetValue(RequestedWidthProperty);
	}

	#endregion

	#region Text
	public string Text {
		get => GetValue(TextProperty);
		set => SetValue(TextProperty, value);
	}


	#endregion

	#region TextMemberBinding

	/// <summary>
	/// Gets the member binding to use for retrieving text for each item.
	/// </summary>
	/// <value>
	/// The member binding to use for retrieving text for each item.
	/// </value>
	[InheritDataTypeFromItems(nameof(ItemsSource))]
	[AssignBinding]
	public IBinding? TextMemberBinding {
		get => GetValue(TextMemberBindingProperty);
	}

	#endregion

	#region UnmatchedTextCommand

	/// <summary>
	/// Gets the command to invoke when unmatched text has been committed.
	/// </summary>
	/// <value>The command to invoke when unmatched text has been committed.</value>
	public ICommand? UnmatchedTextCommand {
		get => GetValue(UnmatchedTextCommandProperty);
	}

	#endregion

	#region VariantSize

	/// <summary>
	/// Gets or sets the available <see cref="VariantSize"/> sizes for the control.
	/// </summary>
	/// <value>The <see cref="VariantSize" /> level for the control.</value>
	public VariantSize VariantSize {
		get => GetValue(VariantSizeProperty);
		set => SetValue(VariantSizeProperty, value);
	}

	#endregion

	#region Event Handlers

	#region OnApplyTemplate

	/// <summary>
	/// Called on the <see cref="BarComboBox"/> when a control template is applied.
	/// </summary>
	/// <param name="e">The <see cref="TemplateAppliedEventArgs" /> instance containing the event data.</param>
	protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
		base.OnApplyTemplate(e);

		// Cache visual references
		this.DropDownButton = e.NameScope.Get<BarComboBoxDropDownButton>("PART_DropDownButton");
		this.TextBox = e.NameScope.Get<EmbeddedTextBox>("PART_TextBox");

		// Update visuals in case the selected item is set before the visual tree
		if (SelectedItem != null) {
			UpdateInlineIcon();
			UpdateFromSelectedItem();
		}
	}

	#endregion

	#region OnCreateAutomationPeer

	/// <summary>
	/// Returns an automation peer for Bars UI infrastructure.
	/// </summary>
	/// <returns>The peer.</returns>
	protected override AutomationPeer OnCreateAutomationPeer() {
		return new BarComboBoxAutomationPeer(this);
	}

	#endregion

	#region OnGotFocus

	/// <summary>
	/// Called on the <see cref="BarComboBox"/> when the <see cref="InputElement.GotFocus"/> event occurs.
	/// </summary>
	/// <param name="e">
	/// The <see cref="GotFocusEventArgs"/> that contains the event data.
	/// </param>
	protected override void OnGotFocus(GotFocusEventArgs e) {
		var eventArgs = e;
		if (e.Source == TextBox) {
			eventArgs = new GotFocusEventArgs() {
				KeyModifiers = e.KeyModifiers,
				NavigationMethod = e.NavigationMethod,
				Route = e.Route,
				Source = this
			};
		}
		base.OnGotFocus(eventArgs);

		// Transfer focus to the text box when editable
		if (!e.Handled && this.IsEditable && e.Source == this) {
			textBox?.Focus();
		}
	}

	#endregion

	#region OnKeyDown

	/// <summary>
	/// Called on the <see cref="BarComboBox"/> when the <see cref="InputElement.KeyDown"/> event occurs.
	/// </summary>
	/// <param name="e">
	/// The <see cref="KeyEventArgs"/> that contains the event data.
	/// </param>
	protected override void OnKeyDown(KeyEventArgs e) {
		if (!e.Handled && !this.IsEditable) {
			switch (e.Key) {
				case Key.Back:
					e.Handled = true;
					if (!string.IsNullOrEmpty(searchText)) {
						searchText = searchText.Substring(0, searchText.Length - 1);
						InitializeTypingResetTimer();
						HighlightItemFromTextAndPerformCompletion(searchText);
					}
					break;
				case Key.Up:
				case Key.Down:
					// Toggle on [Alt] combination, like DropDownButton
					if (e.KeyModifiers.HasFlag(KeyModifiers.Alt)) {
						if (!IsPopupOpen) {
							PopOpenStartedWithKeyboard = true;
							this.IsPopupOpen = true;
						}

						e.Handled = true;
					}
					break;
				case Key.Enter:
				case Key.Space:
					if (!IsPopupOpen) {
						PopOpenStartedWithKeyboard = true;
						this.IsPopupOpen = true;
						e.Handled = true;
					}
					break;
			}
		}

		base.OnKeyDown(e);
	}

	#endregion
	#region OnKeyTipInvoked

	/// <summary>
	/// Called when the KeyTip is invoked.
	/// </summary>
	/// <param name="e">A <see cref="KeyTipInvokedEventArgs"/> that contains the event data.</param>
	protected virtual void OnKeyTipInvoked(KeyTipInvokedEventArgs e) {
		if (e.Source == this) {
			// Show the editing UI when editable
			if (this.IsEditable && textBox is not null) {
				e.Handled = true;
				textBox.SelectAll();
				textBox.Focus();
			}

			// Alternatively, show the drop-down when not editable
			else {
				dropDownButton?.InvokeKeyTip(e);
			}
		}
	}

	#endregion

	#region OnKeyTipOpening

	/// <summary>
	/// Called when the KeyTip is opening.
	/// </summary>
	/// <param name="e">A <see cref="KeyTipOpeningEventArgs"/> that contains the event data.</param>
	protected virtual void OnKeyTipOpening(KeyTipOpeningEventArgs e) { }

	#endregion

	#region OnLoaded/Unloaded

	/// <summary>
	/// Called on the <see cref="BarComboBox"/> when the <see cref="Control.Loaded"/> event occurs.
	/// </summary>
	/// <param name="e">
	/// The <see cref="RoutedEventArgs"/> that contains the event data.
	/// </param>
	protected override void OnLoaded(RoutedEventArgs e) {
		base.OnLoaded(e);
		RegisterSelectedItemPropertyChanged();
	}

	/// <summary>
	/// Called on the <see cref="BarComboBox"/> when the <see cref="Control.Unloaded"/> event occurs.
	/// </summary>
	/// <param name="e">
	/// The <see cref="RoutedEventArgs"/> that contains the event data.
	/// </param>
	protected override void OnUnloaded(RoutedEventArgs e) {
		base.OnUnloaded(e);
		RegisterSelectedItemPropertyChanged();
	}

	#endregion

	#region OnLostFocus

	/// <summary>
	/// Called on the <see cref="BarComboBox"/> when the <see cref="InputElement.LostFocus"/> event occurs.
	/// </summary>
	/// <param name="e">The <see cref="RoutedEventArgs" /> that contains the event data.</param>
	protected override void OnLostFocus(RoutedEventArgs e) {
		base.OnLostFocus(e);

		// Ensure the text box is scrolled to the left
		if (IsEditable) {
			textBox?.ScrollToLine(0);
		}
	}

	#endregion

	#region OnPopupClosed

	/// <summary>
	/// Called when the popup is closed.
	/// </summary>
	/// <param name="e">A <see cref="RoutedEventArgs"/> that contains the event data.</param>
	protected virtual void OnPopupClosed(RoutedEventArgs e) => RaiseEvent(e);

	#endregion

	#region OnPopupOpened

	/// <summary>
	/// Called when the popup is opened.
	/// </summary>
	/// <param name="e">A <see cref="RoutedEventArgs"/> that contains the event data.</param>
	protected virtual void OnPopupOpened(RoutedEventArgs e) => RaiseEvent(e);

	#endregion

	#region OnPopupOpening

	/// <summary>
	/// Called when the popup is opening.
	/// </summary>
	/// <param name="e">A <see cref="CancelRoutedEventArgs"/> that contains the event data.</param>
	protected virtual void OnPopupOpening(CancelRoutedEventArgs e) => RaiseEvent(e);

	#endregion

	#region OnTextCommitted

	/// <summary>
	/// Called when the text is committed.
	/// </summary>
	/// <param name="e">A <see cref="RoutedEventArgs"/> that contains the event data.</param>
	protected virtual void OnTextCommitted(RoutedEventArgs e) { }

	#endregion

	#region OnTextInput

	/// <summary>
	/// Called on the control when the <see cref="InputElement.TextInput"/> event occurs.
	/// </summary>
	/// <param name="e">The <see cref="TextInputEventArgs"/> that contains the event data.</param>
	protected override void OnTextInput(TextInputEventArgs e) {
		if (!e.Handled && !IsEditable) {
			e.Handled = true;
			var previousText = searchText;
			searchText += e.Text;
			InitializeTypingResetTimer();
			if (!HighlightItemFromTextAndPerformCompletion(searchText))
				searchText = previousText;
		}

		base.OnTextInput(e);
	}

	#endregion

	#endregion

	/// <summary>
	/// Gets or sets the template of the indicator that shows that the combo box opens a popup.
	/// </summary>
	public IDataTemplate? PopupIndicatorTemplate {
		get => this.GetValue(PopupIndicatorTemplateProperty);
		set => this.SetValue(PopupIndicatorTemplateProperty, value);
	}
}
