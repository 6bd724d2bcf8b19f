using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Metadata;
using System.Diagnostics;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Represents a panel with a setting item.
/// </summary>
[DebuggerDisplay("SettingsCard; Header=[{Header}]")]
[PseudoClasses(":wrapped")]
[TemplatePart(Name = "PART_ContentPresenter", Type = typeof(ContentPresenter))]
[TemplatePart(Name = "PART_ActionIconPresenter", Type = typeof(ContentPresenter))]
[TemplatePart(Name = "PART_HeaderPresenter", Type = typeof(ContentPresenter))]
[TemplatePart(Name = "PART_DescriptionPresenter", Type = typeof(ContentPresenter))]
[TemplatePart(Name = "PART_HeaderIconPresenter", Type = typeof(ContentPresenter))]
public partial class SettingsCard : Button
{
	/// <summary>
	/// Identifies the <see cref="ActionIcon"/> property.
	/// </summary>
	public static readonly StyledProperty<object?> ActionIconProperty = AvaloniaProperty.Register<SettingsCard, object?>(
		nameof(ActionIcon),
		defaultValue: null);
	
	/// <summary>
	/// Identifies the <see cref="ActionIconTemplate"/> property.
	/// </summary>
	public static readonly StyledProperty<IDataTemplate?> ActionIconTemplateProperty = AvaloniaProperty.Register<SettingsCard, IDataTemplate?>(
		nameof(ActionIconTemplate));
	
	/// <summary>
	/// Identifies the <see cref="Description"/> property.
	/// </summary>
	public static readonly StyledProperty<object?> DescriptionProperty = AvaloniaProperty.Register<SettingsCard, object?>(
		nameof(Description),
		defaultValue: null);
	
	/// <summary>
	/// Identifies the <see cref="DescriptionTemplate"/> property.
	/// </summary>
	public static readonly StyledProperty<IDataTemplate?> DescriptionTemplateProperty = AvaloniaProperty.Register<SettingsCard, IDataTemplate?>(
		nameof(DescriptionTemplate));
	
	/// <summary>
	/// Identifies the <see cref="HasContent"/> property.
	/// </summary>
	public static readonly DirectProperty<SettingsCard, bool> HasContentProperty = AvaloniaProperty.RegisterDirect<SettingsCard, bool>(
		nameof(HasContent),
		(x) => x.HasContent,
		setter: null);
	
	/// <summary>
	/// Identifies the <see cref="Header"/> property.
	/// </summary>
	public static readonly StyledProperty<object?> HeaderProperty = AvaloniaProperty.Register<SettingsCard, object?>(
		nameof(Header),
		defaultValue: null);
	
	/// <summary>
	/// Identifies the <see cref="HeaderIcon"/> property.
	/// </summary>
	public static readonly StyledProperty<object?> HeaderIconProperty = AvaloniaProperty.Register<SettingsCard, object?>(
		nameof(HeaderIcon),
		defaultValue: null);
	
	/// <summary>
	/// Identifies the <see cref="HeaderIconTemplate"/> property.
	/// </summary>
	public static readonly StyledProperty<IDataTemplate?> HeaderIconTemplateProperty = AvaloniaProperty.Register<SettingsCard, IDataTemplate?>(
		nameof(HeaderIconTemplate));
	
	/// <summary>
	/// Identifies the <see cref="HeaderTemplate"/> property.
	/// </summary>
	public static readonly StyledProperty<IDataTemplate?> HeaderTemplateProperty = AvaloniaProperty.Register<SettingsCard, IDataTemplate?>(
		nameof(HeaderTemplate));
	
	/// <summary>
	/// Identifies the <see cref="IsActionIconVisible"/> property.
	/// </summary>
	public static readonly StyledProperty<bool?> IsActionIconVisibleProperty = AvaloniaProperty.Register<SettingsCard, bool?>(
		nameof(IsActionIconVisible),
		coerce: static (c, e) => {
			SettingsCard control;
			if ((control = (c as SettingsCard)!) != null) {
				if ((e == null)) {
					return HasValue(control.ActionIcon);
				}
			}
			return e;
		});
	
	/// <summary>
	/// Identifies the <see cref="IsClickEnabled"/> property.
	/// </summary>
	public static readonly StyledProperty<bool> IsClickEnabledProperty = AvaloniaProperty.Register<SettingsCard, bool>(
		nameof(IsClickEnabled),
		defaultValue: false,
		coerce: static (c, e) => {
			SettingsCard control;
			if ((control = (c as SettingsCard)!) != null) {
				if (control.Command != null) {
					return true;
				}
			}
			return e;
		});
	
	/// <summary>
	/// Identifies the <see cref="IsDescriptionVisible"/> property.
	/// </summary>
	public static readonly StyledProperty<bool?> IsDescriptionVisibleProperty = AvaloniaProperty.Register<SettingsCard, bool?>(
		nameof(IsDescriptionVisible),
		coerce: static (c, e) => {
			SettingsCard control;
			if ((control = (c as SettingsCard)!) != null) {
				if ((e == null)) {
					return HasValue(control.Description);
				}
			}
			return e;
		});
	
	/// <summary>
	/// Identifies the <see cref="IsHeaderIconVisible"/> property.
	/// </summary>
	public static readonly StyledProperty<bool?> IsHeaderIconVisibleProperty = AvaloniaProperty.Register<SettingsCard, bool?>(
		nameof(IsHeaderIconVisible),
		coerce: static (c, e) => {
			SettingsCard control;
			if ((control = (c as SettingsCard)!) != null) {
				if ((e == null)) {
					return HasValue(control.HeaderIcon);
				}
			}
			return e;
		});
	
	/// <summary>
	/// Identifies the <see cref="IsHeaderVisible"/> property.
	/// </summary>
	public static readonly StyledProperty<bool?> IsHeaderVisibleProperty = AvaloniaProperty.Register<SettingsCard, bool?>(
		nameof(IsHeaderVisible),
		coerce: static (c, e) => {
			SettingsCard control;
			if ((control = (c as SettingsCard)!) != null) {
				if ((e == null)) {
					return HasValue(control.Header);
				}
			}
			return e;
		});
	
	/// <summary>
	/// Identifies the <see cref="IsWrapped"/> property.
	/// </summary>
	public static readonly StyledProperty<bool?> IsWrappedProperty = AvaloniaProperty.Register<SettingsCard, bool?>(
		nameof(IsWrapped),
		coerce: static (c, e) => {
			SettingsCard control;
			if ((control = (c as SettingsCard)!) != null) {
				if ((e == null)) {
					return (control.Bounds.Width <= control.WrapThreshold);
				}
			}
			return e;
		},
		defaultBindingMode: BindingMode.TwoWay);
	
	/// <summary>
	/// Identifies the <see cref="WrapThreshold"/> property.
	/// </summary>
	public static readonly StyledProperty<double> WrapThresholdProperty = AvaloniaProperty.Register<SettingsCard, double>(
		nameof(WrapThreshold),
		470.0d);
	
	private bool hasContent;
	
	/// <summary>
	/// Initializes static members of the <see cref="SettingsCard"/> class.
	/// </summary>
	static SettingsCard()
	{
		FocusableProperty.OverrideDefaultValue<SettingsCard>(false);

		ActionIconProperty.Changed.AddClassHandler<SettingsCard>((x, e) => x.CoerceValue(IsActionIconVisibleProperty));
		Button.CommandProperty.Changed.AddClassHandler<SettingsCard>((x, e) => x.CoerceValue(IsClickEnabledProperty));
		ContentProperty.Changed.AddClassHandler<SettingsCard>((control, args) => control.HasContent = args.NewValue != null);
		DescriptionProperty.Changed.AddClassHandler<SettingsCard>((x, e) => x.CoerceValue(IsDescriptionVisibleProperty));
		HeaderIconProperty.Changed.AddClassHandler<SettingsCard>((x, e) => x.CoerceValue(IsHeaderIconVisibleProperty));
		HeaderProperty.Changed.AddClassHandler<SettingsCard>((x, e) => x.CoerceValue(IsHeaderVisibleProperty));
		IsWrappedProperty.Changed.AddClassHandler<SettingsCard>((x, e) => x.OnIsWrappedChanged());
		WrapThresholdProperty.Changed.AddClassHandler<SettingsCard>((x, e) => x.CoerceValue(IsWrappedProperty));
	}
	
	/// <summary>
	/// Checks if the value is a valid value.
	/// </summary>
	/// <param name="value">The value.</param>
	/// <param name="isEmptyStringNull">True to treat an empty string as a value.  The default is false.</param>
	private static bool HasValue(object? value, bool isEmptyStringNull = false) {
		if (value is string s) {
			if (!isEmptyStringNull) {
				return !string.IsNullOrEmpty(s);
			}
		}
		
		return value != null;
	}
	
	/// <summary>
	/// Called when the <see cref="IsWrappedProperty"/> value is changed.
	/// </summary>
	private void OnIsWrappedChanged() {
		UpdatePseudoClasses();
	}
	
	/// <summary>
	/// Gets or sets a value representing the source that provides the action icon content.
	/// </summary>
	/// <remarks>
	/// This is usually rendered via the <see cref="ActionIconTemplate"/> property.
	/// </remarks>
	[DependsOn(nameof(ActionIconTemplate))]
	public object? ActionIcon {
		get => GetValue(ActionIconProperty);
		set => SetValue(ActionIconProperty, value);
	}
	
	/// <summary>
	/// Gets or sets a value representing the source that provides the description content.
	/// </summary>
	/// <remarks>
	/// This is usually rendered via the <see cref="DescriptionTemplate"/> property.
	/// </remarks>
	[DependsOn(nameof(DescriptionTemplate))]
	public object? Description {
		get => GetValue(DescriptionProperty);
		set => SetValue(DescriptionProperty, value);
	}
	
	/// <summary>
	/// Gets a value indicating whether there is a value for the content property.
	/// </summary>
	internal bool HasContent {
		get => hasContent;
		private set => SetAndRaise(HasContentProperty, ref hasContent, value);
	}
	
	/// <summary>
	/// Gets or sets a value representing the source that provides the header content.
	/// </summary>
	/// <remarks>
	/// This is usually rendered via the <see cref="HeaderTemplate"/> property.
	/// </remarks>
	[DependsOn(nameof(HeaderTemplate))]
	public object? Header {
		get => GetValue(HeaderProperty);
		set => SetValue(HeaderProperty, value);
	}
	
	/// <summary>
	/// Gets or sets a value representing the source that provides the header icon content.
	/// </summary>
	/// <remarks>
	/// This is usually rendered via the <see cref="HeaderIconTemplate"/> property.
	/// </remarks>
	[DependsOn(nameof(HeaderIconTemplate))]
	public object? HeaderIcon {
		get => GetValue(HeaderIconProperty);
		set => SetValue(HeaderIconProperty, value);
	}
	
	/// <summary>
	/// Gets the width at or below which the card is wrapped.
	/// </summary>
	public double WrapThreshold {
		get => GetValue(WrapThresholdProperty);
	}
}
