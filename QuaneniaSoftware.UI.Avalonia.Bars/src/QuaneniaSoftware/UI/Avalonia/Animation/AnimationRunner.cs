using System;
using Avalonia.Animation.Easings;
using Avalonia.Threading;

namespace QuaneniaSoftware.UI.Avalonia.Animation;

/// <summary>
/// Runs one animation at a time: it reports the eased progress of the animation, from 0 to 1, on each frame.
/// </summary>
/// <remarks>Starting an animation stops the one that runs.</remarks>
public class AnimationRunner {

	private DispatcherTimer? timer;

	#region Properties

	/// <summary>
	/// Gets whether an animation runs.
	/// </summary>
	public bool IsRunning => timer is not null;

	#endregion

	#region Methods

	/// <summary>
	/// Starts an animation.
	/// </summary>
	/// <param name="duration">The duration of the animation.</param>
	/// <param name="easing">The easing of the progress.</param>
	/// <param name="onProgress">Called on each frame with the eased progress, and last with 1.</param>
	public void Start(TimeSpan duration, Easing easing, Action<double> onProgress) {
		Stop();
		if (duration <= TimeSpan.Zero) {
			onProgress(1);
			return;
		}

		var startTime = DateTime.UtcNow;
		var newTimer = new DispatcherTimer(DispatcherPriority.Render) { Interval = TimeSpan.FromMilliseconds(16) };
		newTimer.Tick += (s, e) => {
			var progress = Math.Min(1, (DateTime.UtcNow - startTime).TotalMilliseconds / duration.TotalMilliseconds);
			if (progress >= 1)
				Stop();
			onProgress(easing.Ease(progress));
		};
		timer = newTimer;
		newTimer.Start();
	}

	/// <summary>
	/// Stops the animation that runs, leaving it where it is.
	/// </summary>
	public void Stop() {
		timer?.Stop();
		timer = null;
	}

	#endregion

}
