using System.Globalization;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Themes;
using Avalonia.Media;
using System.Runtime.CompilerServices;
using Avalonia.Controls.Metadata;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Represents a control that can display a circular value.
/// </summary>
[PseudoClasses(":determinate", ":indeterminate")]
[PseudoClasses(":has-progress-text", ":no-progress-text")]
public partial class CircularProgressBar : RangeBase {

	/// <summary>
	/// Identifies the <c>IndicatorBrush</c> property.
	/// </summary>
	public static readonly StyledProperty<IBrush> IndicatorBrushProperty =
		AvaloniaProperty.Register<CircularProgressBar, IBrush>("IndicatorBrush");

	/// <summary>
	/// Identifies the <c>IsAnimationEnabled</c> property.
	/// </summary>
	public static readonly StyledProperty<bool> IsAnimationEnabledProperty =
		ThemeProperties.IsAnimationEnabledProperty.AddOwner<CircularProgressBar>();

	/// <summary>
	/// Identifies the <c>IsIndeterminate</c> property.
	/// </summary>
	public static readonly StyledProperty<bool> IsIndeterminateProperty =
		AvaloniaProperty.Register<CircularProgressBar, bool>("IsIndeterminate");

	/// <summary>
	/// Identifies the <c>IsProgressTextAllowed</c> property.
	/// </summary>
	public static readonly StyledProperty<bool> IsProgressTextAllowedProperty =
		AvaloniaProperty.Register<CircularProgressBar, bool>("IsProgressTextAllowed", true);

	/// <summary>
	/// Identifies the <c>LineCap</c> property.
	/// </summary>
	public static readonly StyledProperty<PenLineCap> LineCapProperty =
		AvaloniaProperty.Register<CircularProgressBar, PenLineCap>("LineCap", PenLineCap.Round);

	/// <summary>
	/// Identifies the <c>LineDashArray</c> property.
	/// </summary>
	public static readonly StyledProperty<AvaloniaList<double>?> LineDashArrayProperty =
		AvaloniaProperty.Register<CircularProgressBar, AvaloniaList<double>?>("LineDashArray");

	/// <summary>
	/// Identifies the <c>LineDashOffset</c> property.
	/// </summary>
	public static readonly StyledProperty<double> LineDashOffsetProperty =
		AvaloniaProperty.Register<CircularProgressBar, double>("LineDashOffset");

	/// <summary>
	/// Identifies the <c>LineThickness</c> property.
	/// </summary>
	public static readonly StyledProperty<double> LineThicknessProperty =
		AvaloniaProperty.Register<CircularProgressBar, double>("LineThickness", 4d);

	/// <summary>
	/// Identifies the <c>ProgressTextFormat</c> property.
	/// </summary>
	public static readonly StyledProperty<string> ProgressTextFormatProperty =
		AvaloniaProperty.Register<CircularProgressBar, string>("ProgressTextFormat", GetDefaultProgressTextFormatPattern());

	/// <summary>
	/// Identifies the <c>TrackBrush</c> property.
	/// </summary>
	public static readonly StyledProperty<IBrush> TrackBrushProperty =
		AvaloniaProperty.Register<CircularProgressBar, IBrush>("TrackBrush");

	/// <summary>
	/// Initializes the <see cref="CircularProgressBar"/> class.
	/// </summary>
	static CircularProgressBar() {
		IsIndeterminateProperty.Changed.AddClassHandler<CircularProgressBar>((x, e) => x.UpdatePseudoClasses());
		IsProgressTextAllowedProperty.Changed.AddClassHandler<CircularProgressBar>((x, e) => x.OnIsProgressTextAllowedChanged());
		MaximumProperty.Changed.AddClassHandler<CircularProgressBar>((x, e) => x.UpdateTemplateSettings());
		MinimumProperty.Changed.AddClassHandler<CircularProgressBar>((x, e) => x.UpdateTemplateSettings());
		ProgressTextFormatProperty.Changed.AddClassHandler<CircularProgressBar>((x, e) => x.UpdateTemplateSettings());
		ValueProperty.Changed.AddClassHandler<CircularProgressBar>((x, e) => x.UpdateTemplateSettings());
	}

	/// <summary>
	/// Returns the default progress text format pattern based on the current culture.
	/// </summary>
	private static string GetDefaultProgressTextFormatPattern() {
		return (CultureInfo.CurrentCulture.NumberFormat.PercentPositivePattern) switch {
			0 => // "0 %"
				"{1:0} %",
			1 => // "0%"
				"{1:0}%",
			2 => // "%0"
				"%{1:0}",
			3 => // "% 0"
				"% {1:0}",
			_ =>// "{1:0}%"
				"{1:0}%",
		};
	}

	/// <summary>
	/// Represents the settings a <see cref="CircularProgressBar"/> can change.
	/// </summary>
	public partial class CircularProgressBarTemplateSettings : AvaloniaObject {

		/// <summary>
		/// Identifies the <see cref="Percentage"/> property.
		/// </summary>
		public static readonly DirectProperty<CircularProgressBarTemplateSettings, double> PercentageProperty =
			AvaloniaProperty.RegisterDirect<CircularProgressBarTemplateSettings, double>(nameof(Percentage), x => x.Percentage);

		/// <summary>
		/// Identifies the <see cref="ProgressText"/> property.
		/// </summary>
		public static readonly DirectProperty<CircularProgressBarTemplateSettings, string> ProgressTextProperty =
			AvaloniaProperty.RegisterDirect<CircularProgressBarTemplateSettings, string>(nameof(ProgressText), x => x.ProgressText);

		/// <summary>
		/// Identifies the <see cref="Radius"/> property.
		/// </summary>
		public static readonly DirectProperty<CircularProgressBarTemplateSettings, double> RadiusProperty =
			AvaloniaProperty.RegisterDirect<CircularProgressBarTemplateSettings, double>(nameof(Radius), x => x.Radius);

		/// <summary>
		/// Identifies the <see cref="StartAngle"/> property.
		/// </summary>
		public static readonly DirectProperty<CircularProgressBarTemplateSettings, double> StartAngleProperty =
			AvaloniaProperty.RegisterDirect<CircularProgressBarTemplateSettings, double>(nameof(StartAngle), x => x.StartAngle);

		/// <summary>
		/// Identifies the <see cref="SweepAngle"/> property.
		/// </summary>
		public static readonly DirectProperty<CircularProgressBarTemplateSettings, double> SweepAngleProperty =
			AvaloniaProperty.RegisterDirect<CircularProgressBarTemplateSettings, double>(nameof(SweepAngle), x => x.SweepAngle);

	}

}
