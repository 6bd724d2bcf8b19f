using System;
using System.Threading;
using Avalonia.Animation;
using Avalonia.Animation.Easings;
using Avalonia.Controls;
using Avalonia.Styling;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Animates the properties of a control from one set of values to another; a new animation cancels the running one.
	/// </summary>
	internal class PropertyAnimator
	{
		private CancellationTokenSource cancellation;

		/// <summary>Runs the animation, then sets the final values and calls the completion action.</summary>
		public async void Animate(Control control, Setter[] from, Setter[] to, TimeSpan duration, Easing easing, Action completed)
		{
			cancellation?.Cancel();
			var current = cancellation = new CancellationTokenSource();
			var animation = new Animation { Duration = duration, Easing = easing ?? new LinearEasing(), FillMode = FillMode.Forward };
			var start = new KeyFrame { Cue = new Cue(0) };
			foreach (var setter in from)
				start.Setters.Add(setter);
			var end = new KeyFrame { Cue = new Cue(1) };
			foreach (var setter in to)
				end.Setters.Add(setter);
			animation.Children.Add(start);
			animation.Children.Add(end);
			await animation.RunAsync(control, current.Token);
			if (current.IsCancellationRequested)
				return;
			foreach (var setter in to)
				control.SetValue(setter.Property, setter.Value);
			completed?.Invoke();
		}
	}
}
