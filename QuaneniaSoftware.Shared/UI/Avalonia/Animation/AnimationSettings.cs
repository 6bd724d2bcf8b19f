using System;
using Avalonia.Animation.Easings;

namespace QuaneniaSoftware.UI.Avalonia.Animation;

/// <summary>
/// Provides the durations and easings that the control animations use.
/// </summary>
public class AnimationSettings {

	private AnimationSettings() {
	}

	/// <summary>
	/// Gets the single instance of the <see cref="AnimationSettings"/> class.
	/// </summary>
	public static AnimationSettings Instance { get; } = new();

	/// <summary>
	/// Gets or sets the duration of an emphasized animation that brings an element in.
	/// </summary>
	public TimeSpan EmphasizedEnterDuration { get; set; } = TimeSpan.FromMilliseconds(400);

	/// <summary>
	/// Gets or sets the easing of a standard animation that brings an element in: it decelerates.
	/// </summary>
	public Easing StandardEnterEasing { get; set; } = new SplineEasing(0, 0, 0, 1);

	/// <summary>
	/// Gets or sets the easing of a standard animation that takes an element out: it accelerates.
	/// </summary>
	public Easing StandardExitEasing { get; set; } = new SplineEasing(0.3, 0, 1, 1);

}
