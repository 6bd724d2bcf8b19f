namespace QuaneniaSoftware.UI.Avalonia.Controls;

using global::Avalonia.Controls;
using global::Avalonia.Controls.Templates;

public partial class SettingsCard {

	/// <summary>
	/// Gets or sets the template used to display the <see cref="ActionIcon"/>.
	/// </summary>
	public IDataTemplate? ActionIconTemplate {
		get => GetValue(ActionIconTemplateProperty);
		set => SetValue(ActionIconTemplateProperty, value);
	}

	/// <summary>
	/// Gets or sets the template used to display the <see cref="Description"/>.
	/// </summary>
	public IDataTemplate? DescriptionTemplate {
		get => GetValue(DescriptionTemplateProperty);
		set => SetValue(DescriptionTemplateProperty, value);
	}

	/// <summary>
	/// Gets or sets the template used to display the <see cref="Header"/>.
	/// </summary>
	public IDataTemplate? HeaderTemplate {
		get => GetValue(HeaderTemplateProperty);
		set => SetValue(HeaderTemplateProperty, value);
	}

	/// <summary>
	/// Gets or sets the template used to display the <see cref="HeaderIcon"/>.
	/// </summary>
	public IDataTemplate? HeaderIconTemplate {
		get => GetValue(HeaderIconTemplateProperty);
		set => SetValue(HeaderIconTemplateProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether the action icon is visible; <see langword="null"/> decides from the value.
	/// </summary>
	public bool? IsActionIconVisible {
		get => GetValue(IsActionIconVisibleProperty);
		set => SetValue(IsActionIconVisibleProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether the description is visible; <see langword="null"/> decides from the value.
	/// </summary>
	public bool? IsDescriptionVisible {
		get => GetValue(IsDescriptionVisibleProperty);
		set => SetValue(IsDescriptionVisibleProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether the header icon is visible; <see langword="null"/> decides from the value.
	/// </summary>
	public bool? IsHeaderIconVisible {
		get => GetValue(IsHeaderIconVisibleProperty);
		set => SetValue(IsHeaderIconVisibleProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether the header is visible; <see langword="null"/> decides from the value.
	/// </summary>
	public bool? IsHeaderVisible {
		get => GetValue(IsHeaderVisibleProperty);
		set => SetValue(IsHeaderVisibleProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether clicking the card runs its click action; a command turns it on.
	/// </summary>
	public bool IsClickEnabled {
		get => GetValue(IsClickEnabledProperty);
		set => SetValue(IsClickEnabledProperty, value);
	}

	/// <summary>
	/// Gets a value indicating whether the content is wrapped below the header.
	/// </summary>
	public bool? IsWrapped => GetValue(IsWrappedProperty);

	/// <summary>
	/// Runs the click action only while <see cref="IsClickEnabled"/> is on.
	/// </summary>
	protected override void OnClick() {
		if (IsClickEnabled)
			base.OnClick();
	}

	/// <summary>
	/// Coerces <see cref="IsWrapped"/> again for the new width.
	/// </summary>
	/// <param name="e">The event data.</param>
	protected override void OnSizeChanged(SizeChangedEventArgs e) {
		base.OnSizeChanged(e);
		CoerceValue(IsWrappedProperty);
	}

	/// <summary>
	/// Updates the pseudo-classes from the state of the card.
	/// </summary>
	private void UpdatePseudoClasses() => PseudoClasses.Set(":wrapped", IsWrapped == true);

}
