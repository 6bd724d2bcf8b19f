namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

#region Namespace Imports

using System;
using System.ComponentModel;
using global::Avalonia;
using global::Avalonia.Controls.Primitives;
using global::Avalonia.Controls.Metadata;
using global::Avalonia.Threading;
using System.Threading;
using Task = System.Threading.Tasks.Task;

#endregion

/// <summary>
/// Represents a key tip displayed for an element.
/// </summary>
[ToolboxItem(false)]
[PseudoClasses(":alert")]
public class KeyTip : TemplatedControl {
	
	// Members
	private CancellationTokenSource? _alertCancellationTokenSource;

	/// <summary>
	/// Identifies the <see cref="Text"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<string> TextProperty = AvaloniaProperty.Register<KeyTip, string>(
		nameof(Text),
		defaultValue: string.Empty
	);

	/// <summary>
	/// Gets the duration of the animated key tip alert.
	/// </summary>
	/// <value>The duration of the animated key tip alert.</value>
	private static TimeSpan ItemAlertDuration => QuaneniaSoftware.UI.Avalonia.Animation.AnimationSettings.Instance.EmphasizedEnterDuration;

	/// <summary>
	/// Resets the pseudo-classes.
	/// </summary>
	private void ResetPseudoClasses() {
		_alertCancellationTokenSource?.Cancel();

		PseudoClassesExtensionsWorkaround.SetWorkaround(this.PseudoClasses, ":alert", false);
	}

	/// <summary>
	/// Shows the Visual Studio-esque alert feedback, storing a new cancellation token.
	/// </summary>
	internal async void ShowAlertFeedback() {
		var alertDuration = ItemAlertDuration;
		if (alertDuration <= TimeSpan.Zero)
			return;

		PseudoClassesExtensionsWorkaround.SetWorkaround(this.PseudoClasses, ":alert", true);

		var oldCancellationTokenSource = Interlocked.Exchange(ref _alertCancellationTokenSource, new CancellationTokenSource());
		oldCancellationTokenSource?.Cancel();

		if (alertDuration <= TimeSpan.MaxValue) {
			var token = _alertCancellationTokenSource!.Token;
			await Task.Delay(alertDuration).ConfigureAwait(true);
			if (!token.IsCancellationRequested) {
				Dispatcher.UIThread.Post(() => {
					ResetPseudoClasses();
				});
			}
		}
	}

	/// <summary>
	/// Gets or sets the display text of the key tip.
	/// </summary>
	/// <value>The display text of the key tip.</value>
	public string Text {
		get { return GetValue(TextProperty); }
		set { SetValue(TextProperty, value); }
	}
	
	/// <inheritdoc/>
	public override string ToString() => GetType().FullName + $"[Text='{Text}']";
	
}
