using System;
using System.Runtime.CompilerServices;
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

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnIsVerticalLayoutOrientationSupportedPropertyChanged() {
		throw new NotSupportedException("Linked away");
	}

}
