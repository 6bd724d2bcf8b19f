/*
 * Animates a control's opacity and scale to show or hide it, keeping one PropertyAnimator per
 * control in a static dictionary so a new animation on that control cancels the one still running.
 * AnimateShowHide turns the hide flag into from and to values and passes them to Animate. Animate
 * chooses the easing and builds the start and end setters. GetAnimator finds or creates the
 * animator and drops entries whose control has been collected.
 */
using System;
using System.Collections.Generic;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Styling;
using QuaneniaSoftware.UI.Avalonia.Animation;

namespace QuaneniaSoftware.Internal;

internal static class FadeScaleAnimationHelper
{
	private static readonly Dictionary<WeakReference<Control>, PropertyAnimator> animators = new Dictionary<WeakReference<Control>, PropertyAnimator>();

	public static void AnimateShowHide(Control control, TimeSpan duration, bool animateOpacity, bool animateScale, bool isHiding, double hiddenOpacity, double hiddenScale)
	{
		// Showing with hiddenOpacity 0 and hiddenScale 0.9 runs opacity 0→1 and scale 0.9→1, while
		// hiding runs the reverse.
		double fromOpacity = ((!isHiding) ? hiddenOpacity : 1);
		double toOpacity = ((!isHiding) ? 1 : hiddenOpacity);
		double fromScale = ((!isHiding) ? hiddenScale : 1);
		double toScale = ((!isHiding) ? 1 : hiddenScale);
		Animate(control, duration, animateOpacity, animateScale, fromOpacity, toOpacity, fromScale, toScale);
	}

	public static void Animate(Control control, TimeSpan duration, bool animateOpacity, bool animateScale, double fromOpacity, double toOpacity, double fromScale, double toScale)
	{
		if (control == null)
		{
			throw new ArgumentNullException("control");
		}
		// With nothing to animate it returns before an animator is created or stored.
		if (!animateOpacity && !animateScale)
		{
			return;
		}
		PropertyAnimator animator = GetAnimator(control);
		// Any animated property that grows counts as entering, so showing uses the enter easing
		// and hiding uses the exit easing.
		bool easingIn = (animateOpacity && toOpacity > fromOpacity) || (animateScale && toScale > fromScale);
		// A property that is not animated keeps the control's current value in both keyframes, so
		// it stays put. ScaleX and ScaleY always get the same value.
		animator.Animate(control,
			[
				new Setter(Visual.OpacityProperty, animateOpacity ? fromOpacity : control.Opacity),
				new Setter(ScaleTransform.ScaleXProperty, animateScale ? fromScale : control.GetValue(ScaleTransform.ScaleXProperty)),
				new Setter(ScaleTransform.ScaleYProperty, animateScale ? fromScale : control.GetValue(ScaleTransform.ScaleYProperty))
			],
			[
				new Setter(Visual.OpacityProperty, animateOpacity ? toOpacity : control.Opacity),
				new Setter(ScaleTransform.ScaleXProperty, animateScale ? toScale : control.GetValue(ScaleTransform.ScaleXProperty)),
				new Setter(ScaleTransform.ScaleYProperty, animateScale ? toScale : control.GetValue(ScaleTransform.ScaleYProperty))
			], duration, easingIn ? QuaneniaSoftware.UI.Avalonia.Animation.AnimationSettings.Instance.StandardEnterEasing : QuaneniaSoftware.UI.Avalonia.Animation.AnimationSettings.Instance.StandardExitEasing, null);
	}

	private static PropertyAnimator GetAnimator(Control control)
	{
		PropertyAnimator animator = null;
		HashSet<WeakReference<Control>>? deadReferences = null;
		// Keys are matched by their target rather than by dictionary lookup, because two
		// WeakReference objects to one control are different keys. Dead keys found before a match
		// are only collected here, since the dictionary can't change during enumeration.
		foreach (KeyValuePair<WeakReference<Control>, PropertyAnimator> item in animators)
		{
			WeakReference<Control> key = item.Key;
			if (key == null)
			{
				continue;
			}
			if (key.TryGetTarget(out var target))
			{
				if (control == target)
				{
					animator = item.Value;
					break;
				}
			}
			else
			{
				(deadReferences ?? (deadReferences = new HashSet<WeakReference<Control>>())).Add(key);
			}
		}
		if (deadReferences != null)
		{
			foreach (WeakReference<Control> deadReference in deadReferences)
			{
				animators.Remove(deadReference);
			}
		}
		// The key is a weak reference, so the dictionary does not keep the control alive.
		if (animator == null)
		{
			animator = new PropertyAnimator();
			animators.Add(new WeakReference<Control>(control), animator);
		}
		return animator;
	}
}
