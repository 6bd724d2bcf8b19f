using System;
using Avalonia.Controls;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Provides data for an event that opens a menu, which handlers may replace or cancel.
/// </summary>
public class MenuEventArgs : EventArgs {

	/// <summary>Gets or sets whether the menu is not shown.</summary>
	public bool Cancel { get; set; }

	/// <summary>Gets or sets the menu.</summary>
	public MenuFlyout? Menu { get; set; }

}
