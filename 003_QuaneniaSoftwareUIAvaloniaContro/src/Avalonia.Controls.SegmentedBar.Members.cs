namespace QuaneniaSoftware.UI.Avalonia.Controls;

using global::Avalonia.Controls.Templates;
using global::Avalonia.Styling;

public partial class SegmentedBar {

	/// <summary>
	/// Gets or sets the theme of the scroll buttons.
	/// </summary>
	public ControlTheme? ScrollButtonTheme {
		get => GetValue(ScrollButtonThemeProperty);
		set => SetValue(ScrollButtonThemeProperty, value);
	}

	/// <summary>
	/// Gets or sets the template of the selection indicator.
	/// </summary>
	public IDataTemplate? SelectionTemplate {
		get => GetValue(SelectionTemplateProperty);
		set => SetValue(SelectionTemplateProperty, value);
	}

	/// <summary>
	/// Gets or sets the spacing between the items.
	/// </summary>
	public double Spacing {
		get => GetValue(SpacingProperty);
		set => SetValue(SpacingProperty, value);
	}

}
