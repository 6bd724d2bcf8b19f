using System;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Controls;
using Avalonia.Media;
using QuaneniaSoftware.UI.Avalonia.Animation;
using QuaneniaSoftware.UI.Avalonia.Themes;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Provides the base class of the panels that slide their children to their new places when the layout moves them.
/// </summary>
public abstract class AnimatedPanelBase : Panel {

	#region Methods

	/// <summary>
	/// Arranges a child in the specified rectangle; when <paramref name="animate"/> is <see langword="true"/>, animations are enabled and the child
	/// was arranged elsewhere before, it slides from its former place to the new one.
	/// </summary>
	/// <param name="child">The child to arrange.</param>
	/// <param name="rect">The rectangle in which the child is arranged.</param>
	/// <param name="animate">Whether a move of the child is animated.</param>
	protected void ArrangeChildWithAnimation(Control child, Rect rect, bool animate = true) {
		var oldBounds = child.Bounds;
		child.Arrange(rect);

		var offset = oldBounds.Position - child.Bounds.Position;
		if (!animate || (oldBounds.Size == default) || (offset == default) || !child.IsVisible || !this.GetValue(ThemeProperties.IsAnimationEnabledProperty))
			return;

		// Start the child at its former place and let the transitions carry it to the new one
		var transform = new TranslateTransform(offset.X, offset.Y);
		child.RenderTransform = transform;
		var settings = AnimationSettings.Instance;
		transform.Transitions = new Transitions {
			new DoubleTransition { Property = TranslateTransform.XProperty, Duration = settings.EmphasizedEnterDuration, Easing = settings.StandardEnterEasing },
			new DoubleTransition { Property = TranslateTransform.YProperty, Duration = settings.EmphasizedEnterDuration, Easing = settings.StandardEnterEasing },
		};
		transform.X = 0;
		transform.Y = 0;
	}

	#endregion

}
