namespace QuaneniaSoftware.UI.Avalonia.Controls;

using global::Avalonia;
using global::Avalonia.Collections;
using global::Avalonia.Controls;
using global::Avalonia.Media;
using System;
using System.Globalization;

public partial class CircularProgressBar {

	/// <summary>
	/// Gets the settings that the template uses to draw the ring and the progress text.
	/// </summary>
	public CircularProgressBarTemplateSettings TemplateSettings { get; } = new();

	/// <summary>
	/// Gets or sets the brush of the progress arc.
	/// </summary>
	public IBrush IndicatorBrush {
		get => GetValue(IndicatorBrushProperty);
		set => SetValue(IndicatorBrushProperty, value);
	}

	/// <summary>
	/// Gets or sets the cap of the ends of the lines.
	/// </summary>
	public PenLineCap LineCap {
		get => GetValue(LineCapProperty);
		set => SetValue(LineCapProperty, value);
	}

	/// <summary>
	/// Gets or sets the dash pattern of the lines.
	/// </summary>
	public AvaloniaList<double>? LineDashArray {
		get => GetValue(LineDashArrayProperty);
		set => SetValue(LineDashArrayProperty, value);
	}

	/// <summary>
	/// Gets or sets the offset of the dash pattern of the lines.
	/// </summary>
	public double LineDashOffset {
		get => GetValue(LineDashOffsetProperty);
		set => SetValue(LineDashOffsetProperty, value);
	}

	/// <summary>
	/// Gets or sets the brush of the track behind the arc.
	/// </summary>
	public IBrush TrackBrush {
		get => GetValue(TrackBrushProperty);
		set => SetValue(TrackBrushProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether the progress is indeterminate.
	/// </summary>
	public bool IsIndeterminate {
		get => GetValue(IsIndeterminateProperty);
		set => SetValue(IsIndeterminateProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether the progress text may be shown.
	/// </summary>
	public bool IsProgressTextAllowed {
		get => GetValue(IsProgressTextAllowedProperty);
		set => SetValue(IsProgressTextAllowedProperty, value);
	}

	/// <summary>
	/// Gets or sets the thickness of the ring.
	/// </summary>
	public double LineThickness {
		get => GetValue(LineThicknessProperty);
		set => SetValue(LineThicknessProperty, value);
	}

	/// <summary>
	/// Gets or sets the format of the progress text; argument 0 is the value and 1 the percentage.
	/// </summary>
	public string ProgressTextFormat {
		get => GetValue(ProgressTextFormatProperty);
		set => SetValue(ProgressTextFormatProperty, value);
	}

	/// <inheritdoc/>
	protected override void OnSizeChanged(SizeChangedEventArgs e) {
		base.OnSizeChanged(e);
		this.UpdateTemplateSettings();
	}

	/// <summary>
	/// Called when <see cref="IsProgressTextAllowed"/> changes.
	/// </summary>
	private void OnIsProgressTextAllowedChanged() => this.UpdatePseudoClasses();

	/// <summary>
	/// Updates the pseudo-classes from the state of the control.
	/// </summary>
	private void UpdatePseudoClasses() {
		PseudoClasses.Set(":indeterminate", this.IsIndeterminate);
		PseudoClasses.Set(":determinate", !this.IsIndeterminate);
		PseudoClasses.Set(":has-progress-text", this.IsProgressTextAllowed && !this.IsIndeterminate);
		PseudoClasses.Set(":no-progress-text", !this.IsProgressTextAllowed || this.IsIndeterminate);
	}

	/// <summary>
	/// Updates the <see cref="TemplateSettings"/> from the value, range and size of the control.
	/// </summary>
	private void UpdateTemplateSettings() {
		var range = this.Maximum - this.Minimum;
		var percentage = range > 0 ? Math.Clamp((this.Value - this.Minimum) / range, 0, 1) * 100 : 0;
		var settings = this.TemplateSettings;
		settings.Percentage = percentage;
		settings.ProgressText = string.Format(CultureInfo.CurrentCulture, this.ProgressTextFormat, this.Value, percentage);
		settings.Radius = Math.Max(0, (Math.Min(this.Bounds.Width, this.Bounds.Height) - this.LineThickness) / 2);
		settings.StartAngle = -90;
		settings.SweepAngle = percentage * 3.6;
		this.UpdatePseudoClasses();
	}

	public partial class CircularProgressBarTemplateSettings {

		private double percentage;
		private string progressText = string.Empty;
		private double radius;
		private double startAngle;
		private double sweepAngle;

		/// <summary>
		/// Gets the progress in percent.
		/// </summary>
		public double Percentage {
			get => this.percentage;
			internal set => SetAndRaise(PercentageProperty, ref this.percentage, value);
		}

		/// <summary>
		/// Gets the progress text.
		/// </summary>
		public string ProgressText {
			get => this.progressText;
			internal set => SetAndRaise(ProgressTextProperty, ref this.progressText, value);
		}

		/// <summary>
		/// Gets the radius of the ring.
		/// </summary>
		public double Radius {
			get => this.radius;
			internal set => SetAndRaise(RadiusProperty, ref this.radius, value);
		}

		/// <summary>
		/// Gets the angle at which the progress arc starts.
		/// </summary>
		public double StartAngle {
			get => this.startAngle;
			internal set => SetAndRaise(StartAngleProperty, ref this.startAngle, value);
		}

		/// <summary>
		/// Gets the angle that the progress arc sweeps.
		/// </summary>
		public double SweepAngle {
			get => this.sweepAngle;
			internal set => SetAndRaise(SweepAngleProperty, ref this.sweepAngle, value);
		}

	}

}
