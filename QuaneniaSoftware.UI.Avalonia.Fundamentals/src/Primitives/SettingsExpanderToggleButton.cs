using QuaneniaSoftware.UI.Avalonia;
using Avalonia;
using Avalonia.Controls.Primitives;
using Avalonia.Input;

using ToggleButtonOG = global::Avalonia.Controls.Primitives.ToggleButton;
namespace QuaneniaSoftware.UI.Avalonia.Controls.Primitives;

/// <summary>
/// Represents a toggle button used by the template for a <see cref="SettingsExpander"/> with expansion header behavior.
/// </summary>
public class SettingsExpanderToggleButton : ToggleButtonOG
{
	/// <summary>
	/// Identifies the <see cref="CanToggleExpansion"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<bool> CanToggleExpansionProperty =
		AvaloniaProperty.Register<SettingsExpanderToggleButton, bool>(nameof(CanToggleExpansion), true);

	/// <summary>
	/// Gets whether the user can expand or collapse the associated <see cref="SettingsExpander"/> using this <see cref="SettingsExpanderToggleButton"/>.
	/// </summary>
	public bool CanToggleExpansion => GetValue(CanToggleExpansionProperty);

	/// <inheritdoc/>
	protected override void OnKeyDown(KeyEventArgs e)
	{
		if (IsFocused)
			base.OnKeyDown(e);
	}

	/// <inheritdoc/>
	protected override void OnKeyUp(KeyEventArgs e)
	{
		if (IsFocused)
			base.OnKeyUp(e);
	}

	/// <inheritdoc/>
	protected override void Toggle()
	{
		if (CanToggleExpansion)
			base.Toggle();
	}
}
