using System;
using System.Linq;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Layout;
using Orientation = Avalonia.Layout.Orientation;

namespace QuaneniaSoftware.UI.Input
{
	/// <summary>
	/// Provides extension methods for the <see cref="INavigableContainer"/> interface.
	/// </summary>
	internal static class NavigableContainerExtensions
	{
		private static IInputElement GetControlInDirectionForPanel(this INavigableContainer container, NavigationDirection direction, Control? from, Orientation orientation, Predicate<Control>? childPredicate)
		{
			if (container is Panel panel)
			{
				var isHorizontal = orientation == Orientation.Horizontal;

				var fromIndex = from != null ? panel.Children.IndexOf(from) : -1;

				childPredicate ??= static (c) => true;

				switch (direction)
				{
					case NavigationDirection.First:
						return panel.Children.Where(c => childPredicate(c)).FirstOrDefault();
					case NavigationDirection.Last:
						return panel.Children.Where(c => childPredicate(c)).LastOrDefault();
					case NavigationDirection.Next:
						return panel.Children.Skip(fromIndex + 1).Where(c => childPredicate(c)).FirstOrDefault();
					case NavigationDirection.Previous:
						return panel.Children.Take(fromIndex).Where(c => childPredicate(c)).LastOrDefault();
					case NavigationDirection.Up:
						return (isHorizontal) ? panel.Children.Take(fromIndex).Where(c => childPredicate(c)).LastOrDefault() : null;
					case NavigationDirection.Down:
						return (isHorizontal) ? panel.Children.Skip(fromIndex + 1).Where(c => childPredicate(c)).FirstOrDefault() : null;
					case NavigationDirection.Left:
						return (!isHorizontal) ? panel.Children.Take(fromIndex).Where(c => childPredicate(c)).LastOrDefault() : null;
					case NavigationDirection.Right:
						return (!isHorizontal) ? panel.Children.Skip(fromIndex + 1).Where(c => childPredicate(c)).FirstOrDefault() : null;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the input element for relative to the specified input element within a container.
		/// </summary>
		/// <param name="container">The container.</param>
		/// <param name="direction">A value specifying the direction of the traversal.</param>
		/// <param name="from">A value specifying the used as the starting location for the traversal.  Can be <see langword="null"/>.</param>
		/// <param name="wrap">if set to <see langword="true"/> to wrap.</param>
		/// <param name="childPredicate">The predicate query used to identify child items.</param>
		/// <returns>
		/// The input element that was gotten for relative to <paramref name="from" />.
		/// </returns>
		public static IInputElement GetControlInDirectionForOrientedPanel(this INavigableContainer container, NavigationDirection direction, IInputElement? from, bool wrap, Predicate<Control>? childPredicate = null)
		{
			var orientation = (container as QuaneniaSoftware.UI.Avalonia.Controls.IOrientedElement)?.Orientation ?? Orientation.Vertical;
			return GetControlInDirectionForPanel(container, direction, from, wrap, orientation, childPredicate);
		}

		/// <summary>
		/// Returns the input element for relative to the specified input element within a container.
		/// </summary>
		/// <param name="container">The container.</param>
		/// <param name="direction">A value specifying the direction of the traversal.</param>
		/// <param name="from">A value specifying the used as the starting location for the traversal.  Can be <see langword="null"/>.</param>
		/// <param name="wrap">if set to <see langword="true"/> to wrap.</param>
		/// <param name="orientation">The orientation.</param>
		/// <param name="childPredicate">The predicate query used to identify child items.</param>
		/// <returns>
		/// The input element that was gotten for relative to <paramref name="from" />.
		/// </returns>
		public static IInputElement GetControlInDirectionForPanel(this INavigableContainer container, NavigationDirection direction, IInputElement? from, bool wrap, Orientation orientation, Predicate<Control>? childPredicate = null)
		{
			var nextControl = container.GetControlInDirectionForPanel(direction, from as Control, orientation, childPredicate);
			if ((nextControl is null) && wrap)
			{
				var isHorizontal = orientation == Orientation.Horizontal;

				switch (direction)
				{
					case NavigationDirection.Left:
						{
							if (!isHorizontal)
								nextControl = container.GetControlInDirectionForPanel(NavigationDirection.Last, null, orientation, childPredicate);
						}
						break;
					case NavigationDirection.Up:
						{
							if (isHorizontal)
								nextControl = container.GetControlInDirectionForPanel(NavigationDirection.Last, null, orientation, childPredicate);
						}
						break;
					case NavigationDirection.Previous:
					case NavigationDirection.PageUp:
						nextControl = container.GetControlInDirectionForPanel(NavigationDirection.Last, null, orientation, childPredicate);
						break;
					case NavigationDirection.Right:
						{
							if (!isHorizontal)
								nextControl = container.GetControlInDirectionForPanel(NavigationDirection.First, null, orientation, childPredicate);
						}
						break;
					case NavigationDirection.Down:
						{
							if (isHorizontal)
								nextControl = container.GetControlInDirectionForPanel(NavigationDirection.First, null, orientation, childPredicate);
						}
						break;
					case NavigationDirection.Next:
					case NavigationDirection.PageDown:
						nextControl = container.GetControlInDirectionForPanel(NavigationDirection.First, null, orientation, childPredicate);
						break;
				}
			}
			return nextControl;
		}
	}
}
