namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

#region Namespace Imports

using System;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using global::Avalonia;
using global::Avalonia.Controls;
using global::Avalonia.Data;
using global::Avalonia.Input;
using global::Avalonia.Interactivity;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.UI.Avalonia.Input;
using Logging = QuaneniaSoftware.Logging;

#endregion

/// <summary>
/// Represents an editable field of text on a bar.
/// </summary>
public class BarTextBox : TextBox, ICommandSource, IVariantSizeItem, ISupportsCoerceKeyTipText, ISupportsCoerceLabel, ISupportsStarSizing {

	// Members
	private static readonly Logging.Logger _logger = Logging.LoggerFactory.DefaultInstance.CreateLogger(typeof(BarTextBox));

	/// <summary>
	/// Identifies the <see cref="CanCloneToRibbonQuickAccessToolBar"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<bool> CanCloneToRibbonQuickAccessToolBarProperty = BarControlService.CanCloneToRibbonQuickAccessToolBarProperty.AddOwner<BarTextBox>(
		new StyledPropertyMetadata<bool>(defaultValue: true)
	);

	/// <summary>
	/// Identifies the <see cref="Command"/> property.
	/// </summary>
	public static readonly StyledProperty<ICommand?> CommandProperty = AvaloniaProperty.Register<BarTextBox, ICommand?>(nameof(Command),
		enableDataValidation: true
	);

	/// <summary>
	/// Identifies the <see cref="CommandParameter"/> property.
	/// </summary>
	public static readonly StyledProperty<object?> CommandParameterProperty = AvaloniaProperty.Register<BarTextBox, object?>(nameof(CommandParameter));

	/// <summary>
	/// Identifies the <see cref="InvocationFocusBehavior"/> property.
	/// </summary>
	public static readonly StyledProperty<InvocationFocusBehavior> InvocationFocusBehaviorProperty = BarControlService.InvocationFocusBehaviorProperty.AddOwner<BarTextBox>();

	/// <summary>
	/// Identifies the <see cref="IsStarSizingAllowed"/> property.
	/// </summary>
	public static readonly StyledProperty<bool> IsStarSizingAllowedProperty = AvaloniaProperty.Register<BarTextBox, bool>(nameof(IsStarSizingAllowed));

	/// <summary>
	/// Identifies the <see cref="Key"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<string?> KeyProperty = BarControlService.KeyProperty.AddOwner<BarTextBox>();

	/// <summary>
	/// Identifies the <see cref="KeyTipText"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<string?> KeyTipTextProperty = KeyTipService.KeyTipTextProperty.AddOwner<BarTextBox>();

	/// <summary>
	/// Identifies the <see cref="Label"/> property.
	/// </summary>
	public static readonly StyledProperty<string?> LabelProperty = BarControlService.LabelProperty.AddOwner<BarTextBox>();

	/// <summary>
	/// Identifies the <see cref="PlaceholderText"/> property.
	/// </summary>
	public static readonly StyledProperty<string?> PlaceholderTextProperty = AvaloniaProperty.Register<BarTextBox, string?>(nameof(PlaceholderText));

	/// <summary>
	/// Identifies the <see cref="RequestedWidth"/> property.
	/// </summary>
	public static readonly StyledProperty<double> RequestedWidthProperty = AvaloniaProperty.Register<BarTextBox, double>(nameof(RequestedWidth),
		defaultValue: 110.0,
		validate: QuaneniaSoftware.Extensions.DoubleExtensions.IsNonnegative
	);

	/// <summary>
	/// Identifies the <see cref="ScreenTipFooter"/> property.
	/// </summary>
	public static readonly StyledProperty<object?> ScreenTipFooterProperty = ScreenTipService.ScreenTipFooterProperty.AddOwner<BarTextBox>();

	/// <summary>
	/// Identifies the <see cref="ScreenTipHeader"/> property.
	/// </summary>
	public static readonly StyledProperty<object?> ScreenTipHeaderProperty = ScreenTipService.ScreenTipHeaderProperty.AddOwner<BarTextBox>();

	/// <summary>
	/// Identifies the <see cref="SmallIcon"/> property.
	/// </summary>
	public static readonly StyledProperty<object?> SmallIconProperty = BarControlService.SmallIconProperty.AddOwner<BarTextBox>();

	/// <summary>
	/// Identifies the <see cref="Title"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<string?> TitleProperty = BarControlService.TitleProperty.AddOwner<BarTextBox>();

	/// <summary>
	/// Identifies the <see cref="ToolBarItemCollapseBehavior"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<ItemCollapseBehavior> ToolBarItemCollapseBehaviorProperty = BarControlService.ToolBarItemCollapseBehaviorProperty.AddOwner<BarTextBox>();

	/// <summary>
	/// Identifies the <see cref="VariantSize"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<VariantSize> VariantSizeProperty = BarControlService.VariantSizeProperty.AddOwner<BarTextBox>();

	/// <summary>
	/// Initializes the static instance of the <see cref="BarTextBox"/> class.
	/// </summary>
	static BarTextBox() {
		BarControlService.HasExternalHeaderProperty.OverrideDefaultValue<BarTextBox>(true);
		BarControlService.PanelSpacingSuggestionProperty.OverrideDefaultValue<BarTextBox>(PanelSpacingSuggestion.Both);
		IsEnabledProperty.OverrideMetadata<BarTextBox>(
			new StyledPropertyMetadata<bool>(
				defaultValue: true,
				coerce: static (b, c) => ((BarTextBox)b).CoerceIsEnabled() == false ? false : c
			)
		);
		IsVisibleProperty.OverrideMetadata<BarTextBox>(
			new StyledPropertyMetadata<bool>(
				defaultValue: true,
				coerce: static (b, c) => ((BarTextBox)b).VariantSize == VariantSize.Collapsed ? false : c
			)
		);

		CommandProperty.Changed.AddClassHandler<BarTextBox>((x, e) => x.OnCommandChanged(e));
		CommandParameterProperty.Changed.AddClassHandler<BarTextBox>((x, e) => x.OnCommandParameterChanged());

		// Configure screen tip properties
		ScreenTipService.ConfigureScreenTipProperties<BarTextBox>();

		ContextRequestedEvent.AddClassHandler<BarTextBox>(static (sender, b) => {
			// Show the context menu for the parent root bar control if the pointer is
			// outside the text content area, over the border or padding of the TextBox
			if (sender is TextBox textBox) {
				if (b.TryGetPosition(textBox, out var position)) {
					var contentBounds = new Rect(textBox.Bounds.Size);
					var margin = new Thickness(
						-textBox.BorderThickness.Left - textBox.Padding.Left,
						-textBox.BorderThickness.Top - textBox.Padding.Top,
						-textBox.BorderThickness.Right - textBox.Padding.Right,
						-textBox.BorderThickness.Bottom - textBox.Padding.Bottom
					);
					contentBounds = contentBounds.Inflate(margin);
					if (!contentBounds.Contains(position)) {
						var rootBarControl = BarControlService.GetRootBarControl(textBox);
						if (rootBarControl?.OpenContextMenuForElement(textBox) == true)
							b.Handled = true;
					}
				}
			}
		});

		KeyTipService.KeyTipInvokedEvent.AddClassHandler<BarTextBox>(static (sender, b) => {
		});
	}

	/// <inheritdoc/>
	bool IVariantSizeItem.IsVariantSizeSupported(IVariantSizeItemContainer container, VariantSize variantSize)
		=> BarControlService.IsVariantSizeSupportedByBehavior(this.ToolBarItemCollapseBehavior, ItemVariantBehavior.AlwaysSmall, variantSize);

	void ICommandSource.CanExecuteChanged(object sender, EventArgs e) => this.CoerceValue(IsEnabledProperty);

	private bool CoerceIsEnabled() => CommandHelper.CanExecute(this.Command!, this.CommandParameter!);

	/// <summary>
	/// Returns the parameter that the <see cref="Command"/> gets: the <see cref="CommandParameter"/>, or else the text.
	/// </summary>
	private object? GetCommandParameter() => this.CommandParameter ?? this.Text;

	private void OnCommandChanged(AvaloniaPropertyChangedEventArgs e) {
		var (oldCommand, newCommand) = e.GetOldAndNewValue<ICommand?>();
		if (oldCommand is not null)
			oldCommand.CanExecuteChanged -= this.OnCommandCanExecuteChanged;
		if (newCommand is not null)
			newCommand.CanExecuteChanged += this.OnCommandCanExecuteChanged;
		this.CoerceValue(IsEnabledProperty);
		BarControlService.RequestCoerceLabelPropertyValue(this);
	}

	private void OnCommandCanExecuteChanged(object? sender, EventArgs e) => this.CoerceValue(IsEnabledProperty);

	private void OnCommandParameterChanged() => this.CoerceValue(IsEnabledProperty);

	/// <summary>
	/// Gets or sets the command to invoke when this <see cref="BarTextBox"/> is invoked.
	/// </summary>
	public ICommand? Command {
		get => this.GetValue(CommandProperty);
		set => this.SetValue(CommandProperty, value);
	}

	/// <summary>
	/// Gets or sets the parameter to pass to the <see cref="Command"/> property; while none is set, the command gets the text.
	/// </summary>
	public object? CommandParameter {
		get => this.GetValue(CommandParameterProperty);
		set => this.SetValue(CommandParameterProperty, value);
	}

	/// <summary>
	/// Gets a value indicating whether fractional star sizing is allowed.
	/// </summary>
	public bool IsStarSizingAllowed => this.GetValue(IsStarSizingAllowedProperty);

	/// <summary>
	/// Called when a key tip text is invoked to access this item.
	/// </summary>
	/// <param name="e">A <see cref="KeyTipInvokedEventArgs"/> that contains the event data.</param>
	protected virtual void OnKeyTipInvoked(KeyTipInvokedEventArgs e) { }

	/// <summary>
	/// Gets or sets the variant size of this bar's size-sensitive items.
	/// </summary>
	/// <value>The size the items are to be displayed in.</value>
	public VariantSize VariantSize {
		get => this.GetValue(VariantSizeProperty);
		set => this.SetValue(VariantSizeProperty, value);
	}

	/// <summary>
	/// Gets the item collapse behavior to use in a toolbar.
	/// </summary>
	public ItemCollapseBehavior ToolBarItemCollapseBehavior => this.GetValue(ToolBarItemCollapseBehaviorProperty);

	/// <inheritdoc/>
	protected override void OnKeyDown(KeyEventArgs e) {
		// Enter invokes the command with the text
		if (!e.Handled && (e.Key == Key.Enter) && (this.Command is { } command)) {
			CommandHelper.Invoke(command, this.GetCommandParameter()!, CommandOperation.Execute);
			e.Handled = true;
		}
		base.OnKeyDown(e);
	}

	/// <summary>
	/// Gets or sets the text shown while the text box is empty.
	/// </summary>
	public string? PlaceholderText {
		get => this.GetValue(PlaceholderTextProperty);
		set => this.SetValue(PlaceholderTextProperty, value);
	}

	/// <summary>
	/// Gets the width that the text box asks for.
	/// </summary>
	public double RequestedWidth => this.GetValue(RequestedWidthProperty);
}
