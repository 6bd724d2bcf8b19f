using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Layout;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Represents a <see cref="Separator"/> control that supports advanced Bars features such as vertical orientation.
/// </summary>
[PseudoClasses(":horizontal", ":vertical")]
public class BarSeparator : Separator {

	/// <summary>
	/// Initializes static members of the <see cref="BarSeparator"/> class.
	/// </summary>
	static BarSeparator() {
		BarControlService.IsVerticalLayoutOrientationSupportedProperty.OverrideDefaultValue<BarSeparator>(true);
		BarControlService.IsVerticalLayoutOrientationSupportedProperty.Changed.AddClassHandler<BarSeparator>((x, e) => x.OnIsVerticalLayoutOrientationSupportedPropertyChanged());
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="BarSeparator"/> class.
	/// </summary>
	public BarSeparator() {
		this.OnIsVerticalLayoutOrientationSupportedPropertyChanged();
	}

	private void OnIsVerticalLayoutOrientationSupportedPropertyChanged() {
		var isVertical = BarControlService.GetIsVerticalLayoutOrientationSupported(this);
		this.PseudoClasses.SetWorkaround(":vertical", isVertical);
		this.PseudoClasses.SetWorkaround(":horizontal", !isVertical);
	}

}
