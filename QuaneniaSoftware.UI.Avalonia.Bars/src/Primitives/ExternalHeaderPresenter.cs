namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

using global::Avalonia;
using global::Avalonia.Controls;
using global::Avalonia.Controls.Presenters;

/// <summary>
/// Presents the header of a control in a control group outside of the control, beside it: the title or label of the control.
/// </summary>
public class ExternalHeaderPresenter : ContentPresenter {
	/// <summary>
	/// Identifies the <c>ExternalHeaderPresenter</c> attached property, which holds the presenter of the header of a control.
	/// </summary>
	public static readonly AttachedProperty<ExternalHeaderPresenter?> ExternalHeaderPresenterProperty =
		AvaloniaProperty.RegisterAttached<ExternalHeaderPresenter, Control, ExternalHeaderPresenter?>("ExternalHeaderPresenter");

	/// <summary>
	/// Initializes a new instance of the <see cref="ExternalHeaderPresenter"/> class that presents the header of the specified control.
	/// </summary>
	/// <param name="control">The control whose header is presented.</param>
	public ExternalHeaderPresenter(Control control) {
		this[!ContentProperty] = control[!BarControlService.LabelProperty];
		this[!IsVisibleProperty] = control[!IsVisibleProperty];
		this.VerticalContentAlignment = global::Avalonia.Layout.VerticalAlignment.Center;
	}

	/// <summary>
	/// Returns the presenter of the header of the specified control, if it has one.
	/// </summary>
	/// <param name="control">The control.</param>
	/// <returns>The presenter, or <see langword="null"/>.</returns>
	public static ExternalHeaderPresenter? GetExternalHeaderPresenter(Control control) => control.GetValue(ExternalHeaderPresenterProperty);

	/// <summary>
	/// Sets the presenter of the header of the specified control.
	/// </summary>
	/// <param name="control">The control.</param>
	/// <param name="value">The presenter.</param>
	public static void SetExternalHeaderPresenter(Control control, ExternalHeaderPresenter? value) => control.SetValue(ExternalHeaderPresenterProperty, value);

	/// <summary>
	/// Sets the size that the panel of the control group gives the header.
	/// </summary>
	/// <param name="size">The size.</param>
	internal void SetRequestedSize(Size size) {
		this.Width = size.Width;
		this.Height = size.Height;
	}
}
