using System;
using System.Linq;
using QuaneniaSoftware.UI.Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Threading;
using Avalonia.VisualTree;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Provides an internal set of utility methods.
	/// </summary>
	internal static class FocusHelper
	{
		private static int focusAttemptId;

		#region Private Static Methods

		/// <summary>
		/// Attempts to get the ListBox-like control of the passed-in item container.
		/// </summary>
		/// <param name="e">The <see cref="InputElement"/> to evaluate.</param>
		/// <returns>
		/// The owning items control when the item container is not selected, the selected item container of a non-selecting
		/// items control when it is selected, or otherwise <paramref name="e"/>.
		/// </returns>
		private static InputElement? GetListBoxLikeControl(InputElement? e)
		{
			if (e != null)
			{
				if (e.GetVisualParent() is Panel panel)
				{
					if (panel.GetVisualParent() is ItemsPresenter itemsPresenter)
					{
						var itemsControl = itemsPresenter.FindAncestorOfType<ItemsControl>();
						if (itemsControl != null)
						{
							if (itemsControl is SelectingItemsControl)
							{
								if (e is Control control)
								{
									if (!SelectingItemsControl.GetIsSelected(control))
										e = itemsControl;
								}
							}
							else
							{
								try
								{
									var provider = Avalonia.Automation.Peers.ControlAutomationPeer.CreatePeerForElement(itemsControl) as Avalonia.Automation.Provider.ISelectionProvider;
									if (provider != null)
									{
										var selection = provider.GetSelection();
										if (selection != null)
										{
											var cc = e as ContentControl;
											var itemValue = cc?.Content ?? e;
											if (selection.OfType<Avalonia.Automation.Peers.ControlAutomationPeer>().Any(x => x.Owner == itemValue))
											{
												var itemValueContainer = GetSelectedItem(itemsControl) as ContentControl;
												if (itemValueContainer != null && itemValueContainer != cc && ItemsControl.ItemsControlFromItemContainer(itemValueContainer) == itemsControl)
												{
													if (selection.OfType<Avalonia.Automation.Peers.ControlAutomationPeer>().Any(x => x.Owner == itemValueContainer.Content))
														e = itemValueContainer;
												}
											}
										}
									}
								}
								catch { }
							}
						}
					}
				}
			}

			return e;
		}
		
		private static bool SetFocusTo(InputElement targetElement, InputElement? fallbackElement)
		{
			if (targetElement == null)
				throw new ArgumentNullException("targetElement");

			bool result;
			var target = GetInnerControl(targetElement);

			if (target is DockingWindow dockingWindow)
				result = SetFocusTo(dockingWindow);
			else if (target is DockHost dockHost)
				result = SetFocusTo(dockHost);
			else
				result = SetFocusToContainer(target!, fallbackElement);

			// If focus could not be given to the inner control, try to give focus to the container instead
			if (!result && (target != targetElement) && targetElement.Focusable)
				result = SetFocus(targetElement);

			return result;
		}
			
		/// <summary>
		/// Sets focus to the most recently active <see cref="DockingWindow"/> within the specified <see cref="DockHost"/>.
		/// </summary>
		/// <param name="dockHost">
		/// The <see cref="DockHost"/> to which focus will be set.
		/// </param>
		/// <returns>
		/// <c>true</c> if the operation was successful; otherwise, <c>false</c>.
		/// </returns>
		private static bool SetFocusTo(DockHost dockHost)
		{
			if (dockHost == null)
				throw new ArgumentNullException("dockHost");

			if (dockHost.IsFocusWithin())
				return true;

			var dockingWindows = TreeSearch.FindDescendants<DockingWindow>(dockHost, null);
			if (dockingWindows != null)
			{
				var bestWindow = dockingWindows
					.Select(x => x.GetNode())
					.OrderByDescending(x => x.LastActiveDateTime)
					.FirstOrDefault();
				if (bestWindow != null)
					return SetFocusTo(bestWindow);
			}

			return false;
		}

		/// <summary>
		/// Sets focus to the best eligible sub-element within the specified <see cref="DockingWindow"/>.
		/// </summary>
		/// <param name="window">
		/// The <see cref="DockingWindow"/> to which focus will be set, either the specified <see cref="DockingWindow"/> itself
		/// or one of its sub-elements.
		/// </param>
		/// <returns>
		/// <c>true</c> if the operation was successful; otherwise, <c>false</c>.
		/// </returns>
		private static bool SetFocusTo(DockingWindow window)
		{
			if (window == null)
				throw new ArgumentNullException("window");

			if ((window.ContentHost is InputElement docContent) && (window != docContent) && window.IsVisualAncestorOf(docContent))
			{ 
				var listBoxLikeControl = GetListBoxLikeControl(docContent);
				if (listBoxLikeControl?.IsVisible == true)
					return SetFocusTo(listBoxLikeControl, window);
			}

			if (window.Content is InputElement inputElement)
				return SetFocusTo(inputElement, window);

			return SetFocusToContainer(window, null);
		}
		
		/// <summary>
		/// Sets focus to the best eligible sub-element within the specified container.
		/// </summary>
		/// <param name="targetElement">The target <see cref="InputElement"/> to which focus will be set.</param>
		/// <param name="fallbackElement">An option fallback element to set focus to if the targetElement fails.</param>
		/// <returns>
		/// <c>true</c> if the operation was successful; otherwise, <c>false</c>.
		/// </returns>
		private static bool SetFocusToContainer(InputElement targetElement, InputElement? fallbackElement)
		{
			if (targetElement == null)
				throw new ArgumentNullException("targetElement");

			// Rotate the id
			focusAttemptId = focusAttemptId > 1000000 ? 0 : focusAttemptId + 1;

			// Only proceed if element does not have input focus
			if (!targetElement.IsFocusWithin() && !SetFocusToContainerHelper(targetElement))
			{
				var id = focusAttemptId;
				// Perform the focus on a subsequent tick so that layout has occurred and focusable sub-children can be found
				Dispatcher.UIThread.InvokeAsync(() =>
				{
					// Stop performing if id got bumped by another attempt
					if (id != focusAttemptId)
						return;

					// Ensure the container has been updated, so we can set focus to any new children
					targetElement.UpdateLayout();

					// If the target element is an item container, try again with its ListBox-like control
					var listBoxLikeItem = GetListBoxLikeControl(targetElement);
					if ((listBoxLikeItem != null))
					{
						if (!SetFocusToContainerHelper(listBoxLikeItem))
						{
							// If given a valid fallback element, try it as well
							if (fallbackElement != null)
								SetFocusToContainerHelper(fallbackElement);
						}
					}
				}, DispatcherPriority.Render);

				return false;
			}

			return true;
		}

		/// <summary>
		/// Sets focus to the best eligible sub-element within the specified container.
		/// </summary>
		/// <param name="targetElement">The target <see cref="InputElement"/> to which focus will be set.</param>
		/// <returns>
		/// <c>true</c> if the operation was successful; otherwise, <c>false</c>.
		/// </returns>
		private static bool SetFocusToContainerHelper(InputElement targetElement)
		{
			if (targetElement == null)
				throw new ArgumentNullException("targetElement");

			// Focus specified element, if it meets criteria for focus
			if (targetElement.IsTabStop && SetFocus(targetElement))
				return true;

			// Try selected item to receive focus if target element is an ItemsControl
			if (targetElement is ItemsControl)
			{
				InputElement? selectedItem = GetSelectedItem((ItemsControl)targetElement);
				if ((selectedItem?.IsTabStop == true) && SetFocus(selectedItem))
					return true;
			}

			// Attempt to set focus to potential isolated tab stops first
			var firstTabStopVisualDescendant = targetElement.GetFirstTabStopVisualDescendant();
			if ((firstTabStopVisualDescendant != null) && SetFocus(firstTabStopVisualDescendant))
				return true;

			// Now try to find best control to focus
			var firstFocusableVisualDescendant = targetElement.GetFirstFocusableVisualDescendant();
			if ((firstFocusableVisualDescendant != null) && SetFocus(firstFocusableVisualDescendant))
				return true;

			// Focus specified element, if it meets criteria for focus
			if (!targetElement.IsTabStop && SetFocus(targetElement))
				return true;
			
			return false;
		}

		/// <summary>
		/// Gets selected item of an <see cref="ItemsControl"/>.
		/// </summary>
		/// <returns>
		/// The selected item of the target <see cref="ItemsControl"/>, if any; otherwise, <c>null</c>.
		/// </returns>
		private static Control? GetSelectedItem(Control? e)
		{
			if (e != null)
				return KeyboardNavigation.GetTabOnceActiveElement(e) as Control;
			return null;
		}

		/// <summary>
		/// Gets the inner control within a given <see cref="InputElement"/>.
		/// </summary>
		/// <param name="e">The <see cref="InputElement"/> to evaluate.</param>
		/// <returns>
		/// An <see cref="InputElement"/> value that results from checking if the specified item is a <see cref="WindowControl"/>
		/// and if so returning its Content; if target item is a <see cref="ContentPresenter"/>, returning its Content.
		/// </returns>
		private static InputElement? GetInnerControl(InputElement? e)
		{
			if (e is WindowControl)
			{
				if (((WindowControl)e).Content is InputElement)
					e = (InputElement)((WindowControl)e).Content!;
			}
			else if (e is ContentPresenter)
			{
				if (((ContentPresenter)e).Content is InputElement)
					e = (InputElement)((ContentPresenter)e).Content!;
			}
			return e;
		}

		#endregion

		#region Public Static Methods

		public static bool SetFocusTo(InputElement? e)
		{
			return SetFocusTo(e!, null);
		}

		public static IInputElement? GetFocusedElement(Visual? e)
		{
			var topLevel = TopLevel.GetTopLevel(e);
			if (topLevel == null)
				return null;

			return topLevel.GetFocusedElement();
		}

		public static System.Threading.Tasks.Task<IInputElement?> GetFocusedElementAsync(Visual? e)
		{
			return Dispatcher.UIThread.InvokeAsync(() => GetFocusedElement(e)).GetTask();
		}
		
		/// <summary>
		/// Sets input focus to the specified child <see cref="InputElement"/>.
		/// </summary>
		/// <returns>
		/// <c>true</c> if the operation was successful; otherwise, <c>false</c>.
		/// </returns>
		public static bool SetFocus(InputElement e)
		{
			return (e.Focus() || e.IsKeyboardFocusWithin);
		}

		/// <summary>
		/// Updates the dock site to identify the last active docking site.
		/// </summary>
		/// <param name="container">The <see cref="IDockingWindowContainer"/> which just became the active container.</param>
		public static void UpdateLastActiveDockingSite(IDockingWindowContainer container)
		{
			if (container == null)
				throw new ArgumentNullException("container");

			var dockSite = container.DockHost?.DockSite;

			// Determine whether container is focused
			var isFocused = (container as InputElement)?.IsKeyboardFocusWithin ?? false;

			if (dockSite != null)
				dockSite.UpdateLastActiveDockingSite(container, isFocused);
			else
				container.IsActive = isFocused;
		}

		#endregion
	}
}
