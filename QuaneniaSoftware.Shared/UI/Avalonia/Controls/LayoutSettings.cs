namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Provides the settings that scale the layout of the controls.
/// </summary>
public class LayoutSettings {

	private LayoutSettings() {
	}

	/// <summary>
	/// Gets the single instance of the <see cref="LayoutSettings"/> class.
	/// </summary>
	public static LayoutSettings Instance { get; } = new();

	/// <summary>
	/// Gets or sets the unit (in device-independent pixels) by which spacings are scaled. The default is 4.
	/// </summary>
	public int ScaleUnit { get; set; } = 4;

	/// <summary>
	/// Gets or sets how densely the controls are laid out.
	/// </summary>
	public UserInterfaceDensity UserInterfaceDensity { get; set; }

	/// <summary>
	/// Scales a value given in units.
	/// </summary>
	/// <param name="units">The number of units.</param>
	/// <returns>The value in device-independent pixels.</returns>
	public double ScaleDouble(double units) => units * ScaleUnit;

}
