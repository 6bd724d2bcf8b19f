/*
 * Carries out the layout operations of a DockSite: showing, opening, closing, destroying, docking,
 * auto-hiding, floating, dragging, turning windows into documents and moving a dock host's content
 * elsewhere. Most public operations follow one sequence: snapshot the affected windows with
 * TrackWindow, raise opening events through PrepareOpening, detach windows with
 * RemoveFromContainer, place them through MoveWindow, raise opened events, and finish with
 * CompleteChanges. MoveWindow tries an explicit target first, then a breadcrumb (a
 * DockingWindowLayout node that marks where a window last sat), then a default location. Dock
 * hosts touched during an operation collect in invalidatedDockHosts. CompleteChanges then prunes
 * empty containers, compares windows against their snapshots to raise change events, refreshes
 * each touched host once, and clears the snapshots.
 */
namespace QuaneniaSoftware.Internal;

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Threading;
using QuaneniaSoftware.UI.Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

/// <summary>
/// Holds no layout of its own; it changes the tree owned by the DockSite passed to the constructor,
/// and uses that site's factory methods, events and properties throughout.
/// </summary>
[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
internal class DockManager
{
	// Private fields
	private readonly DockSite dockSite;
	/// <summary>
	/// Dock hosts changed since the last CompleteChanges. InvalidateDockHost adds a host and sets
	/// its invalidated flag. UpdateInvalidatedDockHosts refreshes each host once and empties the
	/// set, so touching a host many times in one operation still refreshes it only once.
	/// </summary>
	private readonly HashSet<DockHost> invalidatedDockHosts = new();
	/// <summary>
	/// Dock host and state of each window as they were when the window was first tracked in the
	/// current operation. TrackWindow never overwrites an entry, so later moves inside the same
	/// operation do not move the baseline. NotifyStateChanges and NotifyDockHostChanges compare
	/// against it, and CompleteChanges clears it last.
	/// </summary>
	private readonly Dictionary<DockingWindow, WindowSnapshot> originalWindowStates = [];

	// Constructors
	public DockManager(DockSite dockSite)
	{
		// A null site is rejected here, so every other member can use this.dockSite without a null
		// check.
		this.dockSite = dockSite ?? throw new ArgumentNullException(nameof(dockSite));
	}

	// Private methods
	private bool TryAttachToTarget(DockingWindow dockingWindow, IDockTarget target, int index)
	{
		// Returns false for a null window or target, which lets MoveWindow and
		// PlaceAtDefaultLocation fall through to their next placement strategy.
		if ((dockingWindow != null) && (target != null))
		{
			// An MDI host target handles placement entirely by itself, and the index is ignored in
			// that case.
			if (target is IMdiHost mdiHost) return mdiHost.RestoreToDefaultLocation(dockingWindow);
			// A target can be a document window itself or a tabbed MDI container; for a container,
			// its first window stands in as the anchor.
			var targetWindow = target as DockingWindow ?? (target as TabbedMdiContainer)?.Windows?.FirstOrDefault();
			// Attaching beside a closed window would have no container to join, so only an open
			// anchor qualifies.
			if (targetWindow?.IsCurrentlyOpen == true)
			{
				if (targetWindow.CurrentContainer is TabbedMdiContainer container)
				{
					// The new window takes the container's docked size so the container keeps its
					// size when the window is later split out.
					dockingWindow.ContainerDockedSize = container.DockedSize;
					// Index 0 means "append" unless the site inserts new tabs first. Example: a
					// container with 3 tabs, index 0 and the setting off gives index 3, so the
					// window becomes the last tab.
					if ((index == 0) && (!this.dockSite.AreNewTabsInsertedBeforeExistingTabs)) index = container.Windows.Count;
					// Clamps the index into 0 through Count. Example: index 7 with 3 tabs becomes
					// 3, and index -2 becomes 0, so Insert cannot throw.
					index = Math.Max(0, Math.Min(container.Windows.Count, index));
					container.Windows.Insert(index, dockingWindow);

					var dockHost = container.DockHost;
					// Drops any breadcrumb of this window for its current state in this host. A
					// leftover breadcrumb there would later compete with the live position during
					// breadcrumb restore.
					this.RemoveBreadcrumb(dockingWindow.UniqueId, dockingWindow.StateCore, dockHost);
					// The host is only flagged here; the actual refresh is deferred to
					// CompleteChanges.
					if (dockHost != null) this.InvalidateDockHost(dockHost);
					return true;
				}
			}

			// Tool windows are added to the container of the first open target tool window
			if (dockingWindow is ToolWindow toolWindow)
			{
				// Tool windows anchor on a tool window target or on the first window of a tool
				// window container; document targets never reach this branch successfully.
				var targetToolWindow = target as ToolWindow ?? (target as ToolWindowContainer)?.Windows?.FirstOrDefault() as ToolWindow;
				if (targetToolWindow?.IsCurrentlyOpen == true)
				{
					// Uses ParentContainer, not CurrentContainer as the document branch does, to
					// find the tool window container to join.
					if (targetToolWindow.ParentContainer is ToolWindowContainer container)
					{
						dockingWindow.ContainerDockedSize = container.DockedSize;
						if ((index == 0) && (!this.dockSite.AreNewTabsInsertedBeforeExistingTabs)) index = container.Windows.Count;
						index = Math.Max(0, Math.Min(container.Windows.Count, index));
						container.Windows.Insert(index, toolWindow);

						var dockHost = container.DockHost;
						this.RemoveBreadcrumb(dockingWindow.UniqueId, dockingWindow.StateCore, dockHost);
						if (dockHost != null) this.InvalidateDockHost(dockHost);
						return true;
					}
				}
			}
		}
		// Reached when neither branch found an open anchor in a suitable container; callers then
		// try breadcrumbs or a default location.
		return false;
	}

	/// <summary>
	/// Makes a window visible where it is. An MDI-hosted window is brought to front by its MDI
	/// host. A tool window is selected in its container, and its auto-hide popup is opened when
	/// needed. With allowFocus the window also becomes the site's active window, its top-level
	/// window is activated and keyboard focus moves to it.
	/// </summary>
	private static void BringWindowIntoView(DockingWindow window, bool allowFocus)
	{
		if (window != null)
		{
			if (window.CurrentContainer is IMdiWrapperContainer mdiContainer)
			{
				mdiContainer.MdiHost?.BringToFront(window);
			}
			else
			{
				var toolWindow = window as ToolWindow;
				if (toolWindow != null)
				{
					var container = toolWindow.ParentContainer;
					if (container != null)
					{
						var dockHost = container.DockHost;

						// Only update the selection when necessary
						if (container.SelectedWindow != toolWindow)
						{
							// The selection change is posted to the UI dispatcher, so it takes
							// effect after the current call stack unwinds rather than immediately.
							Dispatcher.UIThread.Post(() => container.SelectedWindow = toolWindow);
						}

						if ((container.State == DockingWindowState.AutoHide) && (dockHost != null))
						{
							// Opens the popup only when it is closed or currently showing a
							// different tool window. Reopening it for the same window is skipped.
							if (!dockHost.IsAutoHidePopupOpen || (dockHost.AutoHidePopupToolWindow != window))
							{
								dockHost.OpenAutoHidePopup(toolWindow);
							}
						}
					}
				}
			}

			if (allowFocus)
			{
				if (!window.IsActive)
				{
					var dockSite = window.DockSite;
					// ActiveWindow is assigned only when the window is not already active,
					// avoiding a redundant activation change.
					if (dockSite != null) dockSite.ActiveWindow = window;
				}

				// Activation of the hosting top-level is also posted. The WindowBase cast makes
				// this a no-op when the top level is not a window.
				Dispatcher.UIThread.Post(() =>
				{
					var topLevel = TopLevel.GetTopLevel(window) as WindowBase;
					topLevel?.Activate();
				});

				FocusHelper.SetFocusTo(window);
			}
		}
	}

	/// <summary>
	/// Closes the given windows that IsClosable accepts. It returns false only when the closing
	/// event vetoed the close and force was not set. Callers handle tracking and CompleteChanges
	/// themselves.
	/// </summary>
	private bool CloseCore(IEnumerable<DockingWindow> windows, CloseReason closeReason, bool force, bool allowDocumentDestroy) 
	{
		var success = true;

		if (windows != null)
		{
			// Windows that are not open, or that belong to another dock site, are silently left
			// out. If none remain, nothing happens and the method reports success.
			var openWindows = windows.Where(x => this.IsClosable(x)).ToArray();
			if (openWindows.Length > 0)
			{
				// Proceeds when RaiseWindowsClosing returns false or force is true. The
				// non-short-circuit | still raises the closing event under force, so handlers
				// always see it even though their veto is then ignored.
				if (!this.dockSite.RaiseWindowsClosing(openWindows) | force)
				{
					// Documents are destroyed only when both the caller and the site's
					// AreDocumentWindowsDestroyedOnClose allow it.
					allowDocumentDestroy &= this.dockSite.AreDocumentWindowsDestroyedOnClose;

					foreach (var openWindow in openWindows)
					{
						// The close reason is stored on the window before it leaves its container,
						// so it is readable during removal and the closed event.
						openWindow.SetCurrentValue(DockingWindow.CloseReasonProperty, closeReason);

						// Activation is handed on before removal. Every window in this batch is
						// excluded as a candidate, so focus never lands on a window that is about
						// to close.
						this.ActivateNextWindow(openWindow, openWindows);
						this.RemoveFromContainer(openWindow);

						if (this.dockSite.PrimaryDocument == openWindow)
						{
							// The replacement primary document is the most recently active open
							// document outside this batch. It is null when all documents are
							// closing.
							var newPrimaryDocument = this.dockSite.GetOpenDocuments()
								.Where(x => !openWindows.Contains(x))
								.OrderByDescending(x => x.LastActiveDateTime)
								.FirstOrDefault();
							this.dockSite.PrimaryDocument = newPrimaryDocument;
							newPrimaryDocument?.SetCurrentValue(DockingWindow.IsSelectedProperty, true);
						}

						// Clearing ActiveWindow leaves EnsureActiveWindowInDockSite and
						// ActivateNextWindow to decide what becomes active.
						if (this.dockSite.ActiveWindow == openWindow) this.dockSite.ActiveWindow = null;
					}

					// One closed event covers the whole batch and fires only after every window
					// has been removed.
					this.dockSite.RaiseWindowsClosed(openWindows);

					if (allowDocumentDestroy)
					{
						// Only DocumentWindow instances are detached from the site; tool windows
						// keep their site and can be reopened.
						foreach (var document in openWindows.OfType<DocumentWindow>()) this.DetachFromDockSite(document);
					}
				}
				else
				{
					// On a veto, any window whose IsOpen flag was already cleared gets it set
					// back, so the flag again matches the unchanged layout.
					foreach (var window in openWindows)
					{
						if (!window.IsOpen) window.SetIsOpen(true);
					}

					success = false;
				}
			}
		}

		return success;
	}

	/// <summary>
	/// Hands activation away from an active window that is going away. It searches the window's own
	/// dock host first, then the whole site, for windows that are not ignored and not auto-hidden.
	/// The most recently active one wins. When nothing qualifies, a dock host receives focus
	/// instead.
	/// </summary>
	private void ActivateNextWindow(DockingWindow window, IEnumerable<DockingWindow> windowsToIgnore)
	{
		if (window?.IsActive ?? false)
		{
			var dockPane = window.DockHost;
			if (dockPane != null)
			{
				// Materialised once because the candidate filters test membership for every window
				// visited.
				var allWindowsToIgnore = (windowsToIgnore != null) ? windowsToIgnore.ToArray() : [];
				// candidates is a lazy query, so every later Any, Contains, TakeWhile or Where
				// re-runs the tree search.
				var candidates = TreeSearch.FindDescendants<DockingWindow>(dockPane, x => (x != window) && !allWindowsToIgnore.Contains(x) && (x.StateCore != DockingWindowState.AutoHide))
					.Select(x => x.GetNode())
					.OrderByDescending(x => x.LastActiveDateTime);
				var newActiveWindow = candidates.FirstOrDefault();

				if (newActiveWindow == null)
				{
					// Widens the search to the whole site when the closing window's host holds no
					// other eligible window, for example the last window in a floating host.
					candidates = TreeSearch.FindDescendants<DockingWindow>(this.dockSite, x => ((x != window) && !allWindowsToIgnore.Contains(x) && (x.StateCore != DockingWindowState.AutoHide)))
						.Select(x => x.GetNode())
						.OrderByDescending(x => x.LastActiveDateTime);
					newActiveWindow = candidates.FirstOrDefault();
				}

				if (newActiveWindow != null)
				{
					// Try to prevent switching between container types when possible
					if (candidates.TakeWhile(x => (x.LastActiveDateTime == newActiveWindow.LastActiveDateTime)).ToArray().Length > 1)
					{
						var alternateWindow = candidates
							.Where(x => x.CurrentContainer == window.CurrentContainer);

						if (alternateWindow.Any())
						{
							newActiveWindow = alternateWindow.FirstOrDefault();
						}
						else  
						{
							// Falls back to the primary dock host's MDI host when this host has
							// none.
							var mdiHost = dockPane.GetMdiHost() ?? this.dockSite.PrimaryDockHost?.GetMdiHost();
							if (mdiHost != null)
							{
								var primaryWindow = mdiHost.PrimaryWindow;
								if ((primaryWindow != null) && candidates.Contains(primaryWindow)) newActiveWindow = primaryWindow;
							}
						}
					}

					BringWindowIntoView(newActiveWindow, true);
				}
				else
				{
					// With no candidate anywhere, an empty floating host would be a poor focus
					// target, so focus goes to the primary dock host instead when one exists.
					if (dockPane.IsFloatingHost() && !candidates.Any() && (this.dockSite.PrimaryDockHost != null)) dockPane = this.dockSite.PrimaryDockHost;
					dockPane.Focus();
				}
			}
		}
	}

	/// <summary>
	/// Removes every breadcrumb of the window in any host and any state, then clears its DockSite.
	/// The window can no longer be restored to a previous position in this site.
	/// </summary>
	private void DetachFromDockSite(DockingWindow window)
	{
		if (window != null)
		{
			this.RemoveBreadcrumb(window.UniqueId, null, null);
			window.DockSite = null;
		}
	}

	/// <summary>
	/// Wraps the window in a new container and inserts it on one side of the target. A tool window
	/// gets a ToolWindowContainer unless the target is a tabbed MDI container, where it becomes a
	/// tab in a new TabbedMdiContainer like a document. Returns false only when the window or
	/// target is null or the target has no dock host.
	/// </summary>
	private bool DockToSide(DockingWindow window, IDockTarget target, Dock side)
	{
		if ((window != null) && (target != null))
		{
			var dockHost = target.DockHost;
			if (dockHost != null)
			{
				if ((window is ToolWindow toolWindow) && !(target is TabbedMdiContainer))
				{
					var toolWindowContainer = this.dockSite.CreateToolWindowContainer(dockHost);
					toolWindowContainer.Windows.Add(toolWindow);
					this.InsertContainer(toolWindowContainer, target, side);
				}
				else
				{
					var documentTabContainer = this.dockSite.CreateTabbedMdiContainer(dockHost);
					documentTabContainer.Windows.Add(window);
					this.InsertContainer(documentTabContainer, target, side);
				}

				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Inserts a container that has no host yet on one side of a target. When the target is, or
	/// sits in, a docked container, the new container is split in beside it. Otherwise it is placed
	/// at the edge of the host's root, wrapping that root in a new split container when needed.
	/// isAllowed records that the container is already in place.
	/// </summary>
	[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
	private void InsertContainer(ITreeNode unhostedContainer, IDockTarget target, Dock side)
	{
		// Containers that are not controls cannot be placed in the visual tree and are ignored.
		if (unhostedContainer is Control container)
		{
			var isAllowed = false;
			var host = target as DockHost;

			// Follow some more checks to see if we can find an open window
			if (host == null)
			{
				// The target is either a docked container or a window whose current container is
				// one.
				var windowGroupBase = target as IDockedContainer ?? (target as DockingWindow)?.CurrentContainer as IDockedContainer;
				if (windowGroupBase != null)
				{
					// Find the host
					host = windowGroupBase.DockHost;
					if (host != null)
					{
						// Copy windows if open and tab window
						var isTabbedMdiWindowBase = windowGroupBase is TabbedMdiContainer;
						// A tabbed MDI container cannot sit next to a foreign container type, so
						// the incoming container's windows are moved into a fresh
						// TabbedMdiContainer. That new container is what gets inserted.
						if (isTabbedMdiWindowBase)
						{
							var windowTabGroup = this.dockSite.CreateTabbedMdiContainer(host);

							// Match any given child size if open
							var dockedSize = (unhostedContainer is IDockedContainer containerBase)
								? containerBase.DockedSize
								: windowTabGroup.DockedSize;

							// Move any open windows to the new group
							foreach (var openWindow in TreeSearch.FindDescendants<DockingWindow>(unhostedContainer, null).Select(x => x.GetNode()).ToArray())
							{
								if (openWindow != null)
								{
									// Remove it from the children collection first
									if (openWindow.CurrentContainer?.RemoveWindow(openWindow) ?? false)
									{
										// Attach new size and add to new container
										openWindow.ContainerDockedSize = dockedSize;
										windowTabGroup.Windows.Add(openWindow);
									}
								}
							}

							container = windowTabGroup;
						}

						// Find anywhere window splitting is used and find positioning
						var resultTuple = SplitContainer.FindSlot(windowGroupBase as Control);
						if (resultTuple != null)
						{
							var parentSplitContainer = resultTuple.Item1;
							if (parentSplitContainer != null)
							{
								var currentSplitChild = resultTuple.Item2;
								if (currentSplitChild != null)
								{
									this.InvalidateDockHost(host);

									var index = parentSplitContainer.Children.IndexOf(currentSplitChild);
									// A horizontal split lays children out left to right, so Top
									// or Bottom needs a nested vertical split, and the reverse
									// holds for vertical splits. Example: target in a horizontal
									// split, side Bottom. The child is replaced by a new vertical
									// split holding it at 0, and the index becomes 0, then 1,
									// placing the new container below.
									if (((parentSplitContainer.Orientation == Orientation.Horizontal) && ((side == Dock.Top) || (side == Dock.Bottom))) ||
										((parentSplitContainer.Orientation == Orientation.Vertical) && ((side == Dock.Left) || (side == Dock.Right))))
									{
										var newSplitContainer = DockSite.CreateSplitContainer(host, (side == Dock.Left) || (side == Dock.Right) ? Orientation.Horizontal : Orientation.Vertical);
										parentSplitContainer.ReplaceChildWithSplitContainer(index, newSplitContainer);
										newSplitContainer.Children.Add(currentSplitChild);
										// ApplyTemplate runs after the child is added so the new
										// split container is fully initialised before further
										// insertion.
										newSplitContainer.ApplyTemplate();

										parentSplitContainer = newSplitContainer;
										index = 0;
									}

									// Bottom and Right insert after the reference child, Left and
									// Top before it.
									if ((side == Dock.Bottom) || (side == Dock.Right)) index++;

									parentSplitContainer.InsertChild(index, container);
									isAllowed = true;
								}
							}
						}

						// Otherwise, do what we can to fit it in based on the side
						else if (isTabbedMdiWindowBase)
						{
							// With no split container above the target, the target must be the
							// direct content of a TabbedMdiHost; that content is then wrapped in a
							// new split.
							var firstTabbedMdiWindowBase = TreeSearch.FindDescendants<IDockedContainer>(host, x => (x == windowGroupBase)).FirstOrDefault();
							if (firstTabbedMdiWindowBase != null)
							{
								var tabbedMdiHost = firstTabbedMdiWindowBase.GetParentNode() as TabbedMdiHost;
								if (tabbedMdiHost != null)
								{
									this.InvalidateDockHost(host);

									var originalContent = tabbedMdiHost.Child;
									if (originalContent != null)
									{
										// Create new dock side
										var newSplitPane = DockSite.CreateSplitContainer(host, ((side == Dock.Left) || (side == Dock.Right)) ? Orientation.Horizontal : Orientation.Vertical);
										// Layout changes are suspended while Child is swapped, and
										// the finally block resumes them even if the assignment
										// throws.
										try
										{
											tabbedMdiHost.SuspendLayoutChanges(true);
											tabbedMdiHost.Child = newSplitPane;
										}
										finally
										{
											tabbedMdiHost.SuspendLayoutChanges(false);
										}

										// Re-add original content pinned to the appropriate side
										newSplitPane.Children.Add(originalContent);

										var index = 0;
										if ((side == Dock.Bottom) || (side == Dock.Right)) index++;
										newSplitPane.InsertChild(index, container);

										newSplitPane.ApplyTemplate();
									}
									else
									{
										// An MDI host with no content simply takes the container
										// as its child.
										tabbedMdiHost.Child = container;
									}

									isAllowed = true;
								}
							}
						}
					}
				}
				else if (target != null)
				{
					// Any other target only supplies its host; placement then happens at the host
					// edge below.
					host = target.DockHost;
				}
			}

			// A specific window group target and location was provided
			if (host != null)
			{
				// Every path that found a host marks it for refresh and makes it visible,
				// including the split-in paths that return right after.
				this.InvalidateDockHost(host);
				EnsureVisible(host);

				if (isAllowed) return;

				// Wrap the hosted content in a new split container when its orientation doesn't match the side
				var newHostContent = host.Child;
				var splitPaneContainer = newHostContent as SplitContainer;
				// The host's root must be a split container oriented for the side; otherwise a new
				// one wraps it. Example: root is a horizontal split and side is Top. A vertical
				// split is created, holds the old root, and the new container goes in at index 0,
				// above it.
				if ((splitPaneContainer == null) || 
					((splitPaneContainer.Orientation == Orientation.Horizontal) && ((side == Dock.Top) || (side == Dock.Bottom))) ||
					((splitPaneContainer.Orientation == Orientation.Vertical) && ((side == Dock.Left) || (side == Dock.Right))))
				{
					// Create a new outer dock side
					var newSplitPane = DockSite.CreateSplitContainer(host, ((side == Dock.Left) || (side == Dock.Right)) ? Orientation.Horizontal : Orientation.Vertical);

					try
					{
						host.SuspendLayoutChanges(true);
						host.Child = newSplitPane;
					}
					finally
					{
						host.SuspendLayoutChanges(false);
					}

					// Move the original hosted content into a sub-pane
					if (newHostContent != null) newSplitPane.Children.Add(newHostContent);
					newSplitPane.ApplyTemplate();

					splitPaneContainer = newSplitPane;
				}

				if (splitPaneContainer != null)
				{
					// Left and Top go first, Right and Bottom go last, so the new container lands
					// at the outer edge of the host.
					var index = (((side == Dock.Left) || (side == Dock.Top)) ? 0 : splitPaneContainer.Children.Count);
					splitPaneContainer.InsertChild(index, container);
				}
			}
		}
	}

	/// <summary>
	/// Finishes an operation, and the order of these steps matters. Empty containers are pruned
	/// before windows recompute their resolved state. Change events compare against the snapshots
	/// before hosts are refreshed. The active window and primary document are settled after the
	/// layout update. Snapshots are cleared last so the next operation starts a new baseline.
	/// </summary>
	private void CompleteChanges()
	{
		this.RemoveEmptyContainers();
		this.UpdateTrackedWindows();
		this.NotifyStateChanges();
		this.UpdateInvalidatedDockHosts();
		this.dockSite.OnManagerLayoutUpdated();
		this.EnsureActiveWindowInDockSite();
		this.UpdatePrimaryDocument();
		this.NotifyDockHostChanges();
		this.originalWindowStates.Clear();
	}

	/// <summary>
	/// When the active window no longer belongs to this site, a replacement is chosen. If it was
	/// the primary document, the most recent open document becomes the new primary and the new
	/// active window. Otherwise the most recent open window becomes active, or none if no window is
	/// open. The replacement is brought into view without taking focus.
	/// </summary>
	private void EnsureActiveWindowInDockSite() 
	{
		var activeWindow = this.dockSite.ActiveWindow;
		if ((activeWindow != null) && (activeWindow.DockSite != this.dockSite))
		{
			DockingWindow newActiveTargetWindow = null;
 
			// In the event the old primary document no longer exists within the site, pick a new one and pass it through the active window logic
			if (activeWindow == this.dockSite.PrimaryDocument)
			{
				newActiveTargetWindow = this.dockSite.GetOpenDocuments()
					.OrderByDescending(x => x.LastActiveDateTime)
					.FirstOrDefault();
 
				this.dockSite.PrimaryDocument = newActiveTargetWindow;
			}
 
			newActiveTargetWindow ??= this.dockSite.GetOpenWindows()
				.OrderByDescending(x => x.LastActiveDateTime)
				.FirstOrDefault();
 
			this.dockSite.ActiveWindow = newActiveTargetWindow;
			if (newActiveTargetWindow != null) BringWindowIntoView(newActiveTargetWindow, false);
		}
	}

	/// <summary>
	/// A null host is ignored; otherwise the host is made visible, which is needed for hosts that
	/// were hidden or not yet shown after deserialisation.
	/// </summary>
	private static void EnsureVisible(DockHost dockHost)
	{
		if (dockHost != null) dockHost.SetIsVisible(true);
	}

	/// <summary>
	/// Moves windows into a floating host and returns whether it did. With no position and no size,
	/// it first tries to reuse a floating host that already holds a matching breadcrumb of the
	/// first window. Otherwise it creates a new floating host sized from the windows. Tool windows
	/// go into a ToolWindowContainer; documents go into a workspace with a clone of the primary MDI
	/// host.
	/// </summary>
	[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	private bool FloatWindows(IEnumerable<DockingWindow> windows, Point? position, Size? size, bool isToolWindows)
	{
		if (windows != null)
		{
			var windowsArray = windows.ToArray();
			var firstWindow = windowsArray.FirstOrDefault();
			// The selected window, or the first one, drives sizing and the show mode; the first
			// window alone drives breadcrumb reuse.
			var targetWindow = windowsArray.FirstOrDefault((x) => x.IsSelected) ?? firstWindow;

			if (targetWindow != null)
			{
				if ((position == null) && (size == null))
				{
					// If an eligible host exists and was previously floating, re-use
					var id = firstWindow.UniqueId;
					// Inside floating hosts, tool windows keep the Docked state and documents the
					// Document state, so a reusable breadcrumb must have that state.
					var floatingState = isToolWindows ? DockingWindowState.Docked : DockingWindowState.Document;
					foreach (var item in TreeSearch.FindDescendantsInNodes<DockingWindowLayout>(this.dockSite.FloatingDockHosts, x => x.UniqueId == id))
					{
						var breadcrumbHost = item.GetParentNode() as IBreadcrumbHost;
						if ((breadcrumbHost != null) && (breadcrumbHost.State == floatingState))
						{
							var dockHost = breadcrumbHost.DockHost;
							if (dockHost != null)
							{
								// The first window is detached, then restored into the old
								// floating position. The other windows are attached next to it
								// through MoveWindow.
								this.RemoveFromContainer(firstWindow);
								if (this.TryRestoreToBreadcrumb(firstWindow, dockHost, floatingState, null))
								{
									this.RemoveBreadcrumb(firstWindow.UniqueId, null, firstWindow.DockHost);
									// index counts every window, including the first. Example:
									// with windows A, B and C, B goes in at index 1 and C at index
									// 2 of A's container.
									var index = 0;
									foreach (var w in windowsArray)
									{
										if (w != firstWindow) 
										{
											this.MoveWindow(w, firstWindow, null, null, index);
											this.RemoveBreadcrumb(w.UniqueId, null, w.DockHost);
										}

										index++;
									}

									// The first breadcrumb that restores successfully ends the
									// method; no new floating host is created.
									return true;
								}
							}
						}
					}
				}

				var floatingSize = size;
				if (floatingSize == null)
				{
					// Uses the current container's on-screen size when it is laid out, with each
					// side at least min(100, max size). Example: bounds 80 by 300 and max size 200
					// by 50 give width max(100, 80) = 100 and height max(50, 300) = 300. An unlaid
					// container falls back to ContainerDockedSize.
					floatingSize = (targetWindow.ParentContainer is DockingWindowContainerBase parentContainer && parentContainer.Bounds.Width > 0 && parentContainer.Bounds.Height > 0 
						? new Size( Math.Max(Math.Min(100, targetWindow.ContainerMaxSizeResolved.Width), parentContainer.Bounds.Width),  Math.Max(Math.Min(100, targetWindow.ContainerMaxSizeResolved.Height), parentContainer.Bounds.Height))
						: targetWindow.ContainerDockedSize);

					if (isToolWindows)
					{
						// Compensate for chrome thickness
						var chromeThickness = 1d;
						// Adds one unit of chrome per edge. Example: 300 by 200 becomes 302 by
						// 202.
						floatingSize = new Size(floatingSize.Value.Width + (chromeThickness * 2), floatingSize.Value.Height + (chromeThickness * 2));
					}
				}

				// Create a floating host
				var floatingDockHost = this.dockSite.CreateFloatingDockHost();
				floatingDockHost.SetFloatingSize(floatingSize.Value);
				// Without a position, the floating host keeps whatever location it starts with.
				if (position != null) floatingDockHost.SetFloatingLocation(position);

				this.InvalidateDockHost(floatingDockHost);

				// Hide the window since we're going to reposition and then show it again
				var floatingDockHostWindow = this.dockSite.CreateFloatingLayoutHelper(floatingDockHost, null, default, false);
				if (isToolWindows)
				{
					var toolWindowContainer = this.dockSite.CreateToolWindowContainer(floatingDockHost);
					floatingDockHost.Child = toolWindowContainer;

					foreach (var window in windowsArray)
					{
						this.RemoveFromContainer(window);
						toolWindowContainer.Windows.Add(window);
						this.RemoveBreadcrumb(window.UniqueId, window.StateCore, floatingDockHost);
					}
				}
				else
				{
					// Documents can float only when the site has a primary MDI host whose clone is
					// a TabbedMdiHost and a workspace can be created; otherwise the method returns
					// false.
					var tabbedMdiHost = this.dockSite.PrimaryMdiHost;
					if (tabbedMdiHost != null)
					{
						var workspace = this.dockSite.CreateWorkspace();
						if (workspace != null)
						{
							var floatingMdiHost = tabbedMdiHost.CloneForFloatingDockHost() as TabbedMdiHost;
							if (floatingMdiHost != null)
							{
								workspace.Content = floatingMdiHost;
								floatingDockHost.Child = workspace;

								var documentTabContainer = this.dockSite.CreateTabbedMdiContainer(floatingDockHost);
								floatingMdiHost.Child = documentTabContainer;

								foreach (var window in windowsArray)
								{
									this.RemoveFromContainer(window);
									documentTabContainer.Windows.Add(window);
									// Breadcrumbs of each window for its state in the new floating
									// host are removed, so they do not compete with the live
									// position.
									this.RemoveBreadcrumb(window.UniqueId, window.StateCore, floatingDockHost);
								}
							}
							else
							{
								return false;
							}
						}
						else
						{
							return false;
						}
					}
					else
					{
						return false;
					}
				}

				// A plain Show is used only when the caller gave no size and the window sizes to
				// content while floating; otherwise the window is shown without activation.
				var showInsteadOfShowInactive = !size.HasValue && targetWindow.SizeToContentModes.HasFlag(SizeToContentModes.Floating);
				floatingDockHostWindow.ShowChromedWindow(true, true, showInsteadOfShowInactive);

				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Uses the side the window currently occupies, and Right when it has none.
	/// </summary>
	private static Dock GetAutoHideSide(ToolWindow window)
	{
		var dock = window.GetCurrentSide();
		return dock ?? Dock.Right;
	}

	/// <summary>
	/// Finds the outermost tool window container on a side of the host. If the root split contains
	/// the workspace but runs the wrong way, it looks one level down in a child split of the needed
	/// orientation. Returns null when the edge child is not a tool window container.
	/// </summary>
	private static ToolWindowContainer FindEdgeToolWindowContainer(DockHost dockHost, Dock side)
	{
		ToolWindowContainer result = null;
     
		if (dockHost != null)
		{
			var pane = dockHost.Child as SplitContainer;
			if (pane?.ContainsWorkspace == true)
			{
				var orientation = (side == Dock.Left) || (side == Dock.Right) ? Orientation.Horizontal : Orientation.Vertical;
				if (pane.Orientation != orientation) pane = pane.Children.OfType<SplitContainer>().FirstOrDefault(x => x.Orientation == orientation && x.ContainsWorkspace);
			}
         
			if (pane != null)
			{
				// Scans inward from the edge through consecutive tool window containers, stopping
				// at the first non-empty one or at the first other child. Example: [empty, two
				// windows, Workspace] with Left returns the second; the same list with Right hits
				// the Workspace first and returns null.
				if ((side == Dock.Left) || (side == Dock.Top))
				{
					for (var j = 0; j < pane.Children.Count; j++)
					{
						var groupContainer = pane.Children[j] as ToolWindowContainer;
						if (groupContainer == null) break;
						result = groupContainer;
						if (groupContainer.Windows.Count > 0) break;
					}
				}
				else
				{
					for (var j = pane.Children.Count - 1; j >= 0; j--)
					{
						var groupContainer = pane.Children[j] as ToolWindowContainer;
						if (groupContainer == null) break;
						result = groupContainer;
						if (groupContainer.Windows.Count > 0) break;
					}
				}
			}
		}
     
		return result;
	}
  
	/// <summary>
	/// Lazily yields the unique ids of windows and breadcrumbs in the host's containers. When the
	/// deferred content is a single window, only that window's id is yielded. Callers must
	/// materialise the result before changing the tree, as MoveDockHostContent does with ToArray.
	/// </summary>
	private static IEnumerable<Guid> GetUniqueIds(DockHost dockHost)
	{
		if (dockHost != null)
		{
			ITreeNode root = dockHost;
			if (dockHost.HasDeferredContent()) root = dockHost.GetDeferredContent() ?? root;
			if (root is DockingWindow rootWindow)
			{
				yield return rootWindow.UniqueId;
				yield break;
			}
                    			
			foreach (var item in TreeSearch.FindDescendants<DockingWindowContainerBase>(dockHost, null))
			{
				if (item != null)
				{
					ITreeNode node = item.GetNode();
					if (node != null)
					{
						var children = node.ChildNodes;
						if (children != null)
						{
							foreach (var child in children)
							{
								if (child is DockingWindow window) yield return window.UniqueId;
								else if (child is DockingWindowLayout group) yield return group.UniqueId;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Null and already-collected hosts are ignored, so the invalidated flag is set once per host
	/// per operation.
	/// </summary>
	private void InvalidateDockHost(DockHost dockHost)
	{
		if ((dockHost != null) && !this.invalidatedDockHosts.Contains(dockHost)) 
		{
			this.invalidatedDockHosts.Add(dockHost);
			dockHost.SetIsInvalidated(true);
		}
	}

	/// <summary>
	/// Only the first call per window in an operation records a snapshot; repeated calls keep the
	/// earlier baseline.
	/// </summary>
	private void TrackWindow(DockingWindow window)
	{
		if ((window != null) && !this.originalWindowStates.ContainsKey(window)) 
		{
			this.originalWindowStates[window] = new WindowSnapshot(window);
		}
	}

	private void TrackWindows(IEnumerable<DockingWindow> windows)
	{
		if (windows != null)
		{
			foreach (var window in windows) this.TrackWindow(window);
		}
	}

	/// <summary>
	/// Places a window, detaching it first if it is open. Placement first tries TryAttachToTarget
	/// with the target. It then tries a breadcrumb in the resolved dock host for the new state, and
	/// finally a default location. A null state keeps the window's current state.
	/// </summary>
	private void MoveWindow(DockingWindow window, IDockTarget target, DockingWindowState? state, Dock? side, int index)
	{
		if (window != null)
		{
			var newState = state ?? window.StateCore;
			// Only a DockHost target feeds breadcrumb and default placement; other targets such as
			// a window are used only by TryAttachToTarget.
			var newTarget = target as DockHost;
			if (window.IsCurrentlyOpen)
			{
				// A state change without a host target stays in the window's current host. The
				// exception is a move to Document from a host with no MDI host, which goes to the
				// primary dock host because a document needs an MDI host.
				if ((newTarget == null) && (window.StateCore != newState))
				{
					var originalDockHost = window.DockHost;
					if (originalDockHost != null)
					{
						// Switching between types of windows requires a specific case
						if ((newState == DockingWindowState.Document) && (originalDockHost.GetMdiHost() == null))
						{
							newTarget = this.dockSite.PrimaryDockHost;
						}
						else
						{
							newTarget = originalDockHost;
						}
					}
				}

				// Detaching happens before any placement attempt, so every strategy below sees the
				// window outside its old container.
				this.RemoveFromContainer(window);
			}

			if ((target == null || !this.TryAttachToTarget(window, target, index)) && !this.TryRestoreToBreadcrumb(window, newTarget, newState, side)) this.PlaceAtDefaultLocation(window, newTarget, newState, side);
			// Reads DockHost after placement, so the host the window landed in is the one flagged.
			this.InvalidateDockHost(window.DockHost);
		}
	}

	/// <summary>
	/// Runs CleanupDockHost on every host of the site, floating ones included.
	/// </summary>
	private void RemoveEmptyContainers()
	{
		foreach (var dockPane in this.dockSite.GetDockHosts())
		{
			if (dockPane != null) this.CleanupDockHost(dockPane);
		}
	}

	/// <summary>
	/// Removes auto-hide containers that MustBeKept rejects and collapses the host's root split.
	/// Empty roots become null, and a lone child replaces its split container. The loops run
	/// backward so RemoveAt does not skip the next element.
	/// </summary>
	private void CleanupDockHost(DockHost dockHost)
	{
		if (dockHost != null)
		{
			// Make sure there are no empty auto-hide containers
			for (var i = dockHost.AutoHideLeftContainers.Count - 1; i >= 0; i--)
			{
				if (!dockHost.AutoHideLeftContainers[i].MustBeKept()) dockHost.AutoHideLeftContainers.RemoveAt(i);
			}

			for (var i = dockHost.AutoHideTopContainers.Count - 1; i >= 0; i--)
			{
				if (!dockHost.AutoHideTopContainers[i].MustBeKept()) dockHost.AutoHideTopContainers.RemoveAt(i);
			}

			for (var i = dockHost.AutoHideRightContainers.Count - 1; i >= 0; i--)
			{
				if (!dockHost.AutoHideRightContainers[i].MustBeKept()) dockHost.AutoHideRightContainers.RemoveAt(i);
			}

			for (var i = dockHost.AutoHideBottomContainers.Count - 1; i >= 0; i--)
			{
				if (!dockHost.AutoHideBottomContainers[i].MustBeKept()) dockHost.AutoHideBottomContainers.RemoveAt(i);
			}

			// Collapse split containers that are empty or hold a single child
			if (dockHost.Child is SplitContainer splitContainer)
			{
				// Nested splits are cleaned first so the child count below reflects the pruned
				// tree.
				this.CleanupSplitContainer(splitContainer);

				var childCount = splitContainer.Children.Count;
				switch (childCount)
				{
					case 0:
						dockHost.Child = null;
						break;
					case 1:
						var child = splitContainer.Children[0];

						// Store the dock size of the child from the split container
						if (child is IDockedContainer groupContainer)
						{
							// The surviving child takes the split's measured extent along its
							// axis. Example: a horizontal split 640 wide sets the child's docked
							// width to 640 and leaves its height.
							if (splitContainer.Orientation == Orientation.Horizontal) groupContainer.DockedSize = new Size(splitContainer.Bounds.Width, groupContainer.DockedSize.Height);
							else groupContainer.DockedSize = new Size(groupContainer.DockedSize.Width, splitContainer.Bounds.Height);
						}

						try
						{
							splitContainer.SuspendLayoutChanges(true);
							// The child is removed from the split before it becomes the host's
							// child, since an Avalonia control can have only one parent.
							splitContainer.Children.RemoveAt(0);
						}
						finally
						{
							splitContainer.SuspendLayoutChanges(false);
						}

						dockHost.Child = child;
						break;
				}
			}
			else
			{
				if (dockHost.Child is ToolWindowContainer) 
				{
					// A lone root tool window container is dropped when MustBeKept rejects it.
					if (!((ToolWindowContainer)dockHost.Child).MustBeKept()) dockHost.Child = null;
				}
				else if (dockHost.Child is Workspace) 
				{
					this.CleanupWorkspace((Workspace)dockHost.Child);
				}
			}
		}
	}
  
	/// <summary>
	/// Recursively prunes a split container from the last child to the first. Empty child splits
	/// are removed, single-child splits are replaced by their child, and child splits with the
	/// parent's orientation are flattened into it. Empty tool window and tabbed MDI containers are
	/// removed unless MustBeKept holds.
	/// </summary>
	private void CleanupSplitContainer(SplitContainer splitContainer)
	{
		if (splitContainer != null)
		{
			for (var j = splitContainer.Children.Count - 1; j >= 0; j--)
			{
				var child = splitContainer.Children[j];
				if (child is SplitContainer childSplitPane)
				{
					this.CleanupSplitContainer(childSplitPane);

					var childCount = childSplitPane.Children.Count;
					switch (childCount)
					{
						case 0:
							splitContainer.Children.RemoveAt(j);
							break;
						case 1:
							// The grandchild takes the child split's slot at index j, after
							// inheriting its extent along the split's axis.
							var child2 = childSplitPane.Children[0];

							// Store the dock size of the child from the split container
							if (child2 is IDockedContainer groupContainer)
							{
								if (childSplitPane.Orientation == Orientation.Horizontal) groupContainer.DockedSize = new Size(childSplitPane.Bounds.Width, groupContainer.DockedSize.Height);
								else groupContainer.DockedSize = new Size(groupContainer.DockedSize.Width, childSplitPane.Bounds.Height);
							}
 
							try
							{
								splitContainer.SuspendLayoutChanges(true);
								splitContainer.Children.RemoveAt(j);
							}
							finally
							{
								splitContainer.SuspendLayoutChanges(false);
							}

							try
							{
								childSplitPane.SuspendLayoutChanges(true);
								childSplitPane.Children.RemoveAt(0);
							}
							finally
							{
								childSplitPane.SuspendLayoutChanges(false);
							}

							splitContainer.Children.Insert(j, child2);
							break;
						default:
							// A child split running the same way as its parent adds nothing, so
							// its children are spliced in at its position.
							if (splitContainer.Orientation == childSplitPane.Orientation)
							{
								// Compress unneeded container
								var childChildren = childSplitPane.Children.ToArray();
								try
								{
									splitContainer.SuspendLayoutChanges(true);
									splitContainer.Children.RemoveAt(j);
								}
								finally
								{
									splitContainer.SuspendLayoutChanges(false);
								}

								foreach (var childChild in childChildren)
								{
									try
									{
										childSplitPane.SuspendLayoutChanges(true);
										childSplitPane.Children.Remove(childChild);
									}
									finally
									{
										childSplitPane.SuspendLayoutChanges(false);
									}

									// j advances past each inserted child. Example: a child at 2
									// with 3 children leaves j at 5, so the backward loop then
									// revisits 4, 3 and 2, which were already cleaned, before
									// reaching 1.
									splitContainer.Children.Insert(j++, childChild);
								}
							}
							break;
					}
				} 
				else
				{
					if (child is ToolWindowContainer) 
					{
						// Removing at j is safe in a backward loop, because only already-visited
						// indexes shift.
						if (!((ToolWindowContainer)child).MustBeKept()) splitContainer.Children.RemoveAt(j);
					}
					else if (child is TabbedMdiContainer)
					{
						if (!((TabbedMdiContainer)child).MustBeKept()) splitContainer.Children.RemoveAt(j);
					}
					else if (child is Workspace) 
					{
						this.CleanupWorkspace((Workspace)child);
					}
				}
			}
		}
	}
  
	/// <summary>
	/// Applies the same collapse rules to the content of a tabbed MDI host: an empty split clears
	/// the host's child, and a single child replaces its split. A lone tabbed container rejected by
	/// MustBeKept is removed.
	/// </summary>
	private void CleanupTabbedMdiHost(TabbedMdiHost tabbedMdiHost)
	{
		if (tabbedMdiHost != null)
		{
			var splitPane = tabbedMdiHost.Child as SplitContainer;
			if (splitPane != null)
			{
				this.CleanupSplitContainer(splitPane);
              
				var childCount = splitPane.Children.Count;
				switch (childCount)
				{
					case 0:
						tabbedMdiHost.Child = null;
						break;
					case 1:
						var child = splitPane.Children[0];

						// Store the dock size of the child from the split container
						if (child is IDockedContainer groupContainer)
						{
							if (splitPane.Orientation == Orientation.Horizontal) groupContainer.DockedSize = new Size(splitPane.Bounds.Width, groupContainer.DockedSize.Height);
							else groupContainer.DockedSize = new Size(groupContainer.DockedSize.Width, splitPane.Bounds.Height);
						}

						splitPane.SuspendLayoutChanges(true);
						splitPane.Children.RemoveAt(0);
						splitPane.SuspendLayoutChanges(false);

						tabbedMdiHost.Child = child;
						break;
				}
			}
			else
			{
				var tabGroup = tabbedMdiHost.Child as TabbedMdiContainer;
				if ((tabGroup != null) && !tabGroup.MustBeKept()) tabbedMdiHost.Child = null;
			}
		}
	}

	/// <summary>
	/// Only workspaces whose content is a TabbedMdiHost need cleaning.
	/// </summary>
	private void CleanupWorkspace(Workspace workspace)
	{
		if (workspace?.Content is TabbedMdiHost tabbedHost) this.CleanupTabbedMdiHost(tabbedHost);
	}
  
	/// <summary>
	/// Each non-null window is prepared by the site, then one opening event is raised for the whole
	/// collection.
	/// </summary>
	private void PrepareOpening(IEnumerable<DockingWindow> windows)
	{
		if (windows != null)
		{
			foreach (var window in windows) if (window != null) this.dockSite.PrepareWindowToOpen(window);
		}
		this.dockSite.RaiseWindowsOpening(windows);
	}

	/// <summary>
	/// Raises a single event listing the tracked windows whose dock host differs from their
	/// snapshot; none means no event.
	/// </summary>
	private void NotifyDockHostChanges()
	{
		var windows = this.originalWindowStates.Where(x => x.Key.DockHost != x.Value.DockHost)
			.Select(x => x.Key)
			.ToArray();

		if (windows.Length > 0) this.dockSite.RaiseWindowsDockHostChanged(windows);
	}

	/// <summary>
	/// Same comparison as for dock hosts, but on StateCore against the snapshot state.
	/// </summary>
	private void NotifyStateChanges()
	{
		var windows = this.originalWindowStates.Where(x => x.Key.StateCore != x.Value.State)
			.Select(x => x.Key)
			.ToArray();

		if (windows.Length > 0) this.dockSite.RaiseWindowsStateChanged(windows);
	}

	/// <summary>
	/// Removes breadcrumbs site-wide. When documents are excluded, only breadcrumbs for tool
	/// windows are removed. A breadcrumb whose window is not loaded counts as a tool window when
	/// its id is registered for lazy loading as a tool.
	/// </summary>
	private void RemoveAllBreadcrumbs(bool includeDocumentWindows)
	{
		foreach (var entry in TreeSearch.FindDescendants<DockingWindowLayout>(this.dockSite, null))
		{
			var breadcrumb = entry.GetNode();
			if (breadcrumb != null)
			{
				var window = this.dockSite.FindWindow(breadcrumb.UniqueId);
				if (includeDocumentWindows || (window != null ? window is ToolWindow : this.dockSite.IsRegisteredForLazyLoad(breadcrumb.UniqueId, DockingWindowItemKind.Tool)))
				{
					if (entry.GetParentNode() is IBreadcrumbHost dockingWindowGroup)
					{
						var dockPane = dockingWindowGroup.DockHost;
						if (dockPane != null) this.InvalidateDockHost(dockPane);

						dockingWindowGroup.RemoveBreadcrumb(breadcrumb);
					}
				}
			}
		}
	}

	/// <summary>
	/// Removes the window's breadcrumbs, optionally limited to one state. With a primary host, only
	/// that host is searched. With any other host, all floating hosts are searched, not just the
	/// given one. With no host, the whole site is searched.
	/// </summary>
	private void RemoveBreadcrumb(Guid id, DockingWindowState? state, DockHost dockHost)
	{
		IList<NodeMatch<DockingWindowLayout>> windowItems;
		if (dockHost != null) 
		{
			windowItems = dockHost.IsPrimary()
				? TreeSearch.FindDescendants<DockingWindowLayout>(dockHost, x => (x.UniqueId == id))
				: TreeSearch.FindDescendantsInNodes<DockingWindowLayout>(this.dockSite.FloatingDockHosts, x => (x.UniqueId == id));
		}
		else
		{
			windowItems = TreeSearch.FindDescendants<DockingWindowLayout>(this.dockSite, x => (x.UniqueId == id));
		}

		foreach (var windowItem in windowItems)
		{
			if (windowItem.GetParentNode() is IBreadcrumbHost dockingWindowGroup)
			{
				// A null state matches breadcrumbs of any state.
				if (!state.HasValue || (dockingWindowGroup.State == state.Value))
				{
					var dockPane = dockingWindowGroup.DockHost;
					if (dockPane != null) this.InvalidateDockHost(dockPane);

					dockingWindowGroup.RemoveBreadcrumb(windowItem.GetNode());
				}
			}
		}
	}

	/// <summary>
	/// Detaches an open window from its container according to its state and flags its old host.
	/// The window's breadcrumb for that state in the old host is removed before the container or
	/// MDI host removal call. Docked and auto-hide states apply only to tool windows, and Document
	/// applies only to windows in an MDI wrapper.
	/// </summary>
	private void RemoveFromContainer(DockingWindow window)
	{
		if (window != null)
		{
			var dockPane = window.DockHost;
			this.InvalidateDockHost(dockPane);

			switch (window.StateCore)
			{
				case DockingWindowState.Docked:
				case DockingWindowState.AutoHide:
					if (window is ToolWindow toolWindow)
					{
						this.RemoveBreadcrumb(window.UniqueId, window.StateCore, dockPane);
						if ((window.StateCore == DockingWindowState.AutoHide) && (this.dockSite.AutoHidePopupToolWindow == window))
						{
							// An auto-hide popup showing this window is closed before the window
							// leaves its container.
							this.dockSite.CloseAutoHidePopups(true);
						}
						
						var container = toolWindow.ParentContainer;
						if (container != null)
						{
							container.RemoveWindowKeepingBreadcrumb(toolWindow);
							// UpdateLayout forces an immediate layout pass, so later steps see the
							// container without the window.
							container.UpdateLayout();
						}
					}
					break;
				case DockingWindowState.Document:
					if (window.CurrentContainer is IMdiWrapperContainer mdiContainer)
					{
						var mdiHost = mdiContainer.MdiHost;
						if (mdiHost != null)
						{
							this.RemoveBreadcrumb(window.UniqueId, window.StateCore, dockPane);
							mdiHost.Remove(window, true);
							if (mdiHost is Layoutable layoutable) layoutable.UpdateLayout();
						}
					}
					break;
			}
			
			// IsContained is cleared in every case, even when no branch above matched.
			window.SetCurrentValue(DockingWindow.IsContainedProperty, false);
		}
	}

	/// <summary>
	/// Chooses where a window goes when no breadcrumb applies. It resolves a target host, then lets
	/// the window and then the site adjust the request through events: target, side, state and
	/// floating. It then tries floating, then the event's target, then the MDI default for
	/// documents or the host's edge for tool windows. Throws when no host or, for documents, no MDI
	/// host exists.
	/// </summary>
	[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	private void PlaceAtDefaultLocation(DockingWindow window, DockHost targetDockHost, DockingWindowState state, Dock? side)
	{
		// Fall back to the default dock host when no target was supplied
		var initiazedTarget = (targetDockHost != null);
		if (targetDockHost == null)
		{
			targetDockHost = 
				(state == DockingWindowState.Document ? this.dockSite.DocumentDockHost : null) ?? 
				this.dockSite.PrimaryDockHost;
		}
		// A DockSite whose template has not been applied has no hosts yet, so applying it once
		// gives the lookup a second chance.
		if (targetDockHost == null)
		{
			// Apply existing template to ensure it has opportunity to load and initialize
			this.dockSite.ApplyTemplate();
			targetDockHost = 
				(state == DockingWindowState.Document ? this.dockSite.DocumentDockHost : null) ?? 
				this.dockSite.PrimaryDockHost;
		}
		
		if (targetDockHost == null) throw new InvalidOperationException("Cannot open windows since no target DockHost was found.  This scenario could occur if the DockSite hasn't yet been loaded, since a primary DockHost is injected in its template.  Make sure all docking operations occur after the DockSite has loaded.");
               
		var eventArgs = new DockingWindowDefaultLocationEventArgs(window, state);
		var windowGroupName = window.WindowGroupName;
		// A window group name makes the most recently active open window with the same group and
		// state the suggested target.
		if (!string.IsNullOrEmpty(windowGroupName))
		{
			// Find most recent window in group to determine default location based on
			eventArgs.Target = TreeSearch.FindDescendants<DockingWindow>(this.dockSite, x => (x != window) && x.IsCurrentlyOpen && (x.StateCore == state) && (x.WindowGroupName == windowGroupName))
				.OrderByDescending(x => x.GetNode().LastActiveDateTime)
				.Select(x => x.GetNode())
				.FirstOrDefault();
		}

		// Only float when no explicit target was supplied
		eventArgs.ShouldFloat = !initiazedTarget && window.IsFloating;

		// Hook for default handling
		window.RaiseDefaultLocationRequested(eventArgs);

		// Hook on the dock site in case the user wants to customize globally 
		eventArgs = new DockingWindowDefaultLocationEventArgs(eventArgs.Window ?? window, eventArgs.State) { ShouldFloat = eventArgs.ShouldFloat, Side = eventArgs.Side, Target = eventArgs.Target };
		// The site-level handlers get a fresh copy carrying the window handler's changes; a window
		// cleared by a handler falls back to the original.
		this.dockSite.RaiseWindowDefaultLocationRequested(eventArgs);

		// Handle floating
		if (eventArgs.ShouldFloat)
		{
			// Tool windows in Docked or AutoHide state float as tool windows; other windows float
			// as documents only when the primary MDI host is tabbed. A failed float continues with
			// normal placement.
			if (window is ToolWindow &&
				((eventArgs.State == DockingWindowState.Docked) || (eventArgs.State == DockingWindowState.AutoHide)) &&
				this.FloatWindows([window], eventArgs.FloatingLocation, null, true)) return;
			else if ((this.dockSite.PrimaryMdiHost is TabbedMdiHost) &&
				this.FloatWindows([window], eventArgs.FloatingLocation, null, false)) return;
		}

		// Try hooks again in case global hook specified a target
		var target = eventArgs.Target;
		// The event target is used only when it reports the requested state for the chosen side.
		if ((target != null) && (target.GetState(eventArgs.Side) == state))
		{
			var eventSide = eventArgs.Side;
			if (eventSide != null)
			{
				// With a side, the window is split in beside the target; without one it joins the
				// target's container at index 0, which means last unless new tabs are inserted
				// first.
				if (this.DockToSide(window, target, eventSide.Value)) return;
			}
			else if (this.TryAttachToTarget(window, target, 0))
			{
				return;
			}
		}

		if (state == DockingWindowState.Document)
		{
			var mdiHost = targetDockHost.GetMdiHost() ?? this.dockSite.PrimaryDockHost?.GetMdiHost();
			if (mdiHost != null)
			{
				// Ensure host is visible since this may not be set prior when deserializing
				EnsureVisible(mdiHost.DockHost);

				// The host is flagged only when the MDI host accepted the window.
				if (mdiHost.RestoreToDefaultLocation(window)) this.InvalidateDockHost(mdiHost.DockHost);
			}
			else
			{
				throw new InvalidOperationException("Cannot place windows in MDI since no MDI host (TabbedMdiHost, StandardMdiHost, etc.) was located as the direct child of the DockSite's Workspace.");
			}
		}
		else if (window is ToolWindow toolWindow)
		{
			// Side precedence: the caller's side, then the event's side, then the window's default
			// dock side.
			var dock = side ?? eventArgs.Side ?? toolWindow.DefaultDockSide;

			// Ensure host is visible since this may not be set prior when deserializing
			EnsureVisible(targetDockHost);

			if (state == DockingWindowState.AutoHide)
			{
				// Each auto-hidden window placed here gets its own new container on that side;
				// AutoHideWindows adds later windows to the first one's container instead.
				var autoHideWindowGroups = targetDockHost.GetAutoHideContainers(dock);
				if (autoHideWindowGroups != null)
				{
					var toolWindowGroup = this.dockSite.CreateToolWindowContainer(targetDockHost);
					toolWindowGroup.State = DockingWindowState.AutoHide;
					toolWindowGroup.Windows.Add(toolWindow);
					autoHideWindowGroups.Add(toolWindowGroup);
					this.InvalidateDockHost(targetDockHost);
				}
			}
			else
			{
				// A docked tool window joins the outermost container on its side when it can
				// attach, and otherwise gets a new container at that edge.
				if (toolWindow.CanAttachResolved)
				{
					var windowGroup = FindEdgeToolWindowContainer(targetDockHost, dock);
					if ((windowGroup != null) && this.TryAttachToTarget(window, windowGroup, 0)) return;
				}

				this.DockToSide(toolWindow, targetDockHost, dock);
			}
		}
	}

	/// <summary>
	/// Restores a window to a breadcrumb and returns whether it did. Breadcrumbs are searched
	/// site-wide and, when a host is given, limited to containers in that host. The first matching
	/// one in the requested state is used. Other matches are removed, except Docked breadcrumbs in
	/// non-floating tool window hosts, which stay.
	/// </summary>
	[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
	private bool TryRestoreToBreadcrumb(DockingWindow window, DockHost dockPane, DockingWindowState state, Dock? side)
	{
		var success = false;

		if (window != null)
		{
			var id = window.UniqueId;
			var nodes = TreeSearch.FindDescendants<DockingWindowLayout>(this.dockSite, x => (x.UniqueId == id));

			if ((dockPane != null) && nodes.Any())
			{
				for (var i = nodes.Count - 1; i >= 0; i--)
				{
					var container = nodes[i].GetParentNode() as IDockedContainer;
					// Breadcrumbs whose parent is not a docked container are kept even when a host
					// is given.
					if ((container != null) && (container.DockHost != dockPane)) nodes.RemoveAt(i);
				}
			}

			foreach (var windowItem in nodes)
			{
				var container = windowItem.GetParentNode() as ToolWindowContainer;
				if (container != null)
				{
					if (container.State == state)
					{
						var dockHost = container.DockHost;
						if (dockHost != null) this.InvalidateDockHost(dockHost);

						// For auto-hide with a requested side, a breadcrumb on another auto-hide
						// side is skipped and then removed below.
						if (!success && (window is ToolWindow toolWindow) &&
							!(side.HasValue &&
							(state == DockingWindowState.AutoHide) &&
							(container.AutoHideSide != side)))
						{
							success = container.RestoreWindowToBreadcrumb(windowItem.GetNode(), toolWindow);
							EnsureVisible(dockHost);
							// continue keeps the breadcrumb that was just used out of the removal
							// below, whether or not the restore succeeded.
							continue;
						}

						// Extra Docked breadcrumbs survive in non-floating hosts; in every other
						// case they are removed so only one restore position remains.
						if ((state != DockingWindowState.Docked) || (dockHost == null) || dockHost.IsFloatingHost())
						{
							container.RemoveBreadcrumbNode(windowItem.GetNode());
						}
					}
				}
				else
				{
					if (state == DockingWindowState.Document)
					{
						var documentTabContainer = windowItem.GetParentNode() as TabbedMdiContainer;
						if (documentTabContainer != null)
						{
							var documentTabHost = documentTabContainer.DockHost;
							// The first tabbed MDI breadcrumb with a host restores the document;
							// any later ones are removed.
							if (!success && (documentTabHost != null))
							{
								this.InvalidateDockHost(documentTabHost);
								success = documentTabContainer.RestoreWindowToBreadcrumb(windowItem.GetNode(), window);
								EnsureVisible(documentTabHost);
							}
							else
							{
								documentTabContainer.RemoveBreadcrumbNode(windowItem.GetNode());
							}
						}
					}
				}
			}
		}
    
		return success;
	}

	/// <summary>
	/// Refreshes each invalidated host in turn. It clears the flag, removes the host if it is an
	/// empty floating one, otherwise assigns the host to its containers, and tells its MDI host. It
	/// then updates the floating window unless content is deferred, raises Updated, and shows a
	/// pending floating window. The set is emptied afterwards.
	/// </summary>
	private void UpdateInvalidatedDockHosts()
	{
		foreach (var dockPane in this.invalidatedDockHosts)
		{
			dockPane.SetIsInvalidated(false);
			if (!dockPane.TryRemoveEmptyFloatingHost()) dockPane.AssignDockHostToContainers();

			// Immediately notify
			var mdiHost = dockPane.GetMdiHost();
			if (mdiHost != null) mdiHost.NotifyDockHostInvalidated();

			if (!dockPane.HasDeferredContent()) dockPane.UpdateFloatingWindow();

			dockPane.RaiseUpdated();

			if (dockPane.IsFloatingWindowPending())
			{
				dockPane.ShowFloatingWindow(true);
			}
		}
		this.invalidatedDockHosts.Clear();
	}

	/// <summary>
	/// Recomputes the resolved capability flags and open state of every window touched in this
	/// operation. A window that ended up closed loses IsActive.
	/// </summary>
	private void UpdateTrackedWindows()
	{
		foreach (var pair in this.originalWindowStates)
		{
			var window = pair.Key;
			window.UpdateCanAttachResolved();
			window.UpdateCanDockResolved();
			window.UpdateCanDragTabResolved();
			window.UpdateOpenState();

			if (!window.IsCurrentlyOpen && window.IsActive)
			{
				window.SetCurrentValue(DockingWindow.IsActiveProperty, false);
			}
		}
	}

	/// <summary>
	/// An open document that is active becomes the primary document.
	/// </summary>
	private void UpdatePrimaryDocument()
	{
		var activeWindow = this.dockSite.ActiveWindow;
		if ((activeWindow != null) && (this.dockSite.PrimaryDocument != activeWindow) && activeWindow.IsCurrentlyOpen && (activeWindow.StateCore == DockingWindowState.Document)) this.dockSite.PrimaryDocument = activeWindow;
	}

	/// <summary>
	/// Opens the window through MoveWindow if it is closed, then optionally activates it and brings
	/// it into view. An open window whose floating host is still pending is made visible first.
	/// CompleteChanges runs only when the window had to be opened.
	/// </summary>
	public void ShowWindow(DockingWindow window, bool setActive)
	{
		if (window != null)
		{
			this.TrackWindow(window);

			var wasOpen = window.IsCurrentlyOpen;
			if (wasOpen) 
			{
				if (window.DockHost?.IsFloatingWindowPending() ?? false) EnsureVisible(window.DockHost);	// Make sure visible, then active
			}
			else
			{
				this.PrepareOpening(new[] { window });
				this.MoveWindow(window, null, null, null, 0);
				this.dockSite.RaiseWindowsOpened([window]);
			}

			if (setActive) this.dockSite.ActiveWindow = window;
			BringWindowIntoView(window, setActive);

			if (!wasOpen) this.CompleteChanges();
		}
	}

	/// <summary>
	/// Auto-hides tool windows after the site's auto-hiding event, whose handlers may cancel or
	/// change the side. The first window that moves goes to the side through MoveWindow. Every
	/// later one is attached to it at the next index, so they share one auto-hide container.
	/// </summary>
	public void AutoHideWindows(IEnumerable<ToolWindow> windows, Dock? side)
	{
		if (windows != null)
		{
			var windowsArray = windows.ToArray();
			var firstWindow = windowsArray.FirstOrDefault();
			if (firstWindow != null)
			{
				var args = new DockingWindowsAutoHidingEventArgs(windowsArray) { Side = side ?? GetAutoHideSide(firstWindow) };
				this.dockSite.RaiseWindowsAutoHiding(args);

				var eventSide = args.Side;
				if (args.Cancel == false)
				{
					this.TrackWindows(windowsArray);

					// Prepare any windows that are not currently open
					var closedWindows = windowsArray.Where(x => !x.IsCurrentlyOpen).ToArray();
					if (closedWindows.Length > 0) this.PrepareOpening(closedWindows);

					DockingWindow? lastMovedWindow = null;
					var index = 0;
					foreach (var window in windowsArray)
					{
						// No updating required if the tool window is already auto-hidden on that side
						var oldContainer = window.ParentContainer;
						var oldSide = oldContainer?.AutoHideSide;
						// A window already auto-hidden on the target side is left alone and does
						// not count as the first moved window.
						if (oldSide != eventSide) 
						{
							// The whole batch is ignored as activation candidates, so activation
							// does not land on a window that is being hidden.
							if (window.IsActive) this.ActivateNextWindow(window, windowsArray);

							// If multiple windows were auto-hidden, make all target the same container (first in list)
							if (lastMovedWindow == null)
							{
								this.MoveWindow(window, null, DockingWindowState.AutoHide, eventSide, 0);
								// Example: if the first window lands at index 2, the next goes to
								// 3 and the one after to 4.
								index = window.GetIndexInContainer() + 1;
								lastMovedWindow = window;
							}
							else
							{
								this.MoveWindow(window, lastMovedWindow, DockingWindowState.AutoHide, eventSide, index++);
							}
						}
					}

					if (closedWindows.Length > 0) this.dockSite.RaiseWindowsOpened(closedWindows);
					this.CompleteChanges();
				}
			}
		}
	}

	/// <summary>
	/// Single-window form of AutoHideWindows. It returns early when the window's container is
	/// already auto-hidden on the chosen side, which skips tracking and CompleteChanges.
	/// </summary>
	public void AutoHideWindow(ToolWindow window, Dock? side)
	{
		if (window != null)
		{
			var args = new DockingWindowsAutoHidingEventArgs([window]) { Side = side ?? GetAutoHideSide(window) };
			this.dockSite.RaiseWindowsAutoHiding(args);
			var eventSide = args.Side;
			if (args.Cancel == false)
			{
				// Nothing to do if already auto-hidden on the desired side
				var restoredContainer = window.ParentContainer;
				if (restoredContainer != null)
				{
					var restoredSide = restoredContainer.AutoHideSide;
					Dock desiredSide = eventSide;
					
					if (restoredSide == desiredSide)
					{
						return;
					}
				}

				this.TrackWindow(window);

				var wasOpen = window.IsCurrentlyOpen;
				if (!wasOpen) this.PrepareOpening([window]);
				// Uses the public overload, which ignores no other windows when picking the next
				// active one.
				if (window.IsActive) this.ActivateNextWindow(window);

				this.MoveWindow(window, null, DockingWindowState.AutoHide, eventSide, 0);

				if (!wasOpen) this.dockSite.RaiseWindowsOpened([window]);
				this.CompleteChanges();
			}
		}
	}

	/// <summary>
	/// Switches a dock host to a new MDI host. The new host gets the given dock host, or the old
	/// host's. The old host's windows, ordered most recent first, move to the new host, or are
	/// closed by force when there is no new host. The old host is then disconnected and the changes
	/// completed.
	/// </summary>
	public void ChangeMdiHost(DockHost dockHost, IMdiHost oldMdiHost, IMdiHost newMdiHost)
	{
		if (newMdiHost != null)
		{
			// Ensure operable
			newMdiHost.DockHost = dockHost ?? oldMdiHost?.DockHost;
		}
		if (oldMdiHost != null)
		{
			var windows = TreeSearch.FindDescendants<DockingWindow>(oldMdiHost, null)
				.Select(x => x.GetNode())
				.OrderByDescending(x => x.LastActiveDateTime)
				.ToArray();

			if (windows != null)
			{
				this.TrackWindows(windows);

				var oldPrimaryWindow = oldMdiHost.PrimaryWindow;
				// Focus moves to the dock host before the windows leave when the old primary
				// window was active or held focus, so focus is not lost with the moved controls.
				var shouldFocusNewHost = ((oldPrimaryWindow != null) && ((this.dockSite.ActiveWindow == oldPrimaryWindow) || (oldPrimaryWindow.IsFocusWithin())));
				if (shouldFocusNewHost) oldMdiHost.DockHost?.Focus();

				if (newMdiHost != null)
				{
					foreach (var window in windows) oldMdiHost.Remove(window, false);
					newMdiHost.AddRange(windows);

					// The primary window moved to the new host, so bring it back into view
					if (oldPrimaryWindow != null) BringWindowIntoView(oldPrimaryWindow, shouldFocusNewHost);
				}
				else
				{
					// The public Close also runs CompleteChanges, so this path completes changes
					// twice.
					this.Close(windows, CloseReason.Undefined, true, true);
				}
			}

			oldMdiHost.DockHost = null;
			this.CompleteChanges();
		}
	}

	/// <summary>
	/// Force-closes every tool window, and optionally every document, taken from a copy of the
	/// site's collections. It then removes their breadcrumbs, so a later open finds no breadcrumb
	/// and MoveWindow falls back to the default location.
	/// </summary>
	public void CloseAll(bool includeDocumentWindows, bool allowDocumentDestroy)
	{
		var collection = new List<DockingWindow>(this.dockSite.ToolWindows);
		if (includeDocumentWindows) collection.AddRange(this.dockSite.DocumentWindows);

		this.TrackWindows(collection);

		// Close all windows no matter what
		this.Close(collection, CloseReason.Undefined, true, allowDocumentDestroy);

		this.RemoveAllBreadcrumbs(includeDocumentWindows);
		this.CompleteChanges();
	}

	/// <summary>
	/// Closes a batch and completes the changes even when the close was vetoed. After a successful
	/// close, focus moves to the primary dock host if the focused element is an empty floating
	/// host.
	/// </summary>
	public bool Close(IEnumerable<DockingWindow> windows, CloseReason closeReason, bool force, bool allowDocumentDestroy)
	{
		var success = true;

		if (windows != null)
		{
			this.TrackWindows(windows);

			success = this.CloseCore(windows, closeReason, force, allowDocumentDestroy);
			if (success)
			{
				// Make sure the primary dock host is focused if all open windows are removed from the final dock host
				var commandTarget = FocusHelper.GetFocusedElement(this.dockSite) as DockHost;
				if ((commandTarget != null) && commandTarget.IsFloatingHost() && commandTarget.IsEmpty)
				{
					var primaryDockHost = this.dockSite.PrimaryDockHost;
					if (primaryDockHost != null) FocusHelper.SetFocusTo(primaryDockHost);
				}
			}

			this.CompleteChanges();
		}

		return success;
	}

	/// <summary>
	/// Single-window close; a null window returns false, not the true that the batch form returns
	/// for null.
	/// </summary>
	public bool Close(DockingWindow window, CloseReason closeReason, bool force, bool allowDocumentDestroy)
	{
		var success = false;

		if (window != null)
		{
			this.TrackWindow(window);
			success = this.CloseCore([window], closeReason, force, allowDocumentDestroy);

			this.CompleteChanges();
		}

		return success;
	}

	/// <summary>
	/// Decided by state, so any window in the Document state counts, whatever its type.
	/// </summary>
	public bool IsDocumentWindow(DockingWindow window) => window?.StateCore == DockingWindowState.Document;

	public void ActivateNextWindow(DockingWindow window)
	{
		if (window != null) this.ActivateNextWindow(window, null);
	}

	/// <summary>
	/// Forces the close with the Destroy reason but without document destruction. It then detaches
	/// the window from the site directly, which applies to tool windows as well.
	/// </summary>
	public void DestroyWindow(DockingWindow window)
	{
		if (window != null)
		{
			this.TrackWindow(window);
			this.CloseCore([window], CloseReason.Destroy, true, false);
			this.DetachFromDockSite(window);

			this.CompleteChanges();
		}
	}

	/// <summary>
	/// Moves a host's content to another target. Without a side, all windows are docked into the
	/// target's state through DockWindows. With a side, the content's container moves as a whole
	/// beside the target in a different host. Returns false when nothing moved, including when both
	/// hosts are the same.
	/// </summary>
	[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
	public bool MoveDockHostContent(DockHost oldDockPane, IDockTarget newDockPane, Dock? side)
	{
		if ((oldDockPane != null) && (newDockPane != null))
		{
			// Deferred content, such as a dragged container not yet installed, takes precedence
			// over the host's live child.
			ITreeNode originalChild = oldDockPane.GetDeferredContent() ?? (oldDockPane.Child as IDockedContainer);
			if (originalChild != null)
			{
				if (side == null)
				{
					var children = TreeSearch.FindDescendants<DockingWindow>(oldDockPane, null);
					if ((children != null) && children.Any())
					{
						var oldWindows = children
							.Select(x => x.GetNode())
							.ToArray();

						this.TrackWindows(oldWindows);

						// Indicate handling of persistence
						if (oldDockPane.HasDeferredContent())
						{
							oldDockPane.SetDeferredContent(null);
							oldDockPane.DeferredContentSetup = null;
						}

						this.InvalidateDockHost(oldDockPane);
						// DockWindows runs CompleteChanges itself, so this branch returns without
						// calling it.
						this.DockWindows(oldWindows, newDockPane.GetState(side), newDockPane);
						return true;
					}
				}
				else
				{
					var targetOldPane = newDockPane.DockHost;
					if ((targetOldPane != null) && (targetOldPane != oldDockPane))
					{
						var oldWindows = TreeSearch.FindDescendants<DockingWindow>(oldDockPane, null)
							.Select(x => x.GetNode())
 							.ToArray();

						this.TrackWindows(oldWindows);

						// Prepare any windows that are not currently open
						var closedWindows = oldWindows.Where(x => !x.IsCurrentlyOpen).ToArray();
						if (closedWindows.Length > 0) this.PrepareOpening(closedWindows);

						var reactivate = false;
						var activeWindow = this.dockSite.ActiveWindow;
						// When the active window is part of the move, focus goes to the target
						// host first and the window is reactivated at the end.
						if ((activeWindow != null) && oldWindows.Any(x => x == activeWindow))
						{
							reactivate = true;
							FocusHelper.SetFocus(targetOldPane);
						}

						var desiredState = newDockPane.GetState(side);
						// Ids are collected before the tree changes, since GetUniqueIds is lazy
						// and would otherwise walk the altered tree.
						var keyPath = GetUniqueIds(oldDockPane).ToArray();
						var unhostedContainer = originalChild;

						// A live tool window container is emptied into a new container owned by
						// the target host. Windows are detached and re-added, and each breadcrumb
						// node is copied into a new DockingWindowLayout.
						if ((originalChild is ToolWindowContainer toolWindowContainer) && !oldDockPane.HasDeferredContent())
						{
							var newContainer = this.dockSite.CreateToolWindowContainer(targetOldPane);

							// Move the children to a new container
							foreach (var windowGroup in ((ITreeNode)toolWindowContainer).ChildNodes.ToArray())
							{
								if (windowGroup is DockingWindow window)
								{
									this.TrackWindow(window);
									this.RemoveFromContainer(window);
									newContainer.Windows.Add(window);
									window.UpdateOpenState();
								}
								else if (windowGroup is DockingWindowLayout group)
								{
									toolWindowContainer.RemoveBreadcrumbNode(group);
									newContainer.AddBreadcrumbNode(new DockingWindowLayout(group));
								}
							}

							unhostedContainer = newContainer;
						}
						else
						{
							// Remove the "Child" by setting it to null
							oldDockPane.SuspendLayoutChanges(true);
							oldDockPane.Child = null;
							oldDockPane.SuspendLayoutChanges(false);

							if (oldDockPane.HasDeferredContent())
							{
								oldDockPane.SetDeferredContent(null);

								// Run the deferred setup to obtain the container
								if (oldDockPane.DeferredContentSetup != null)
								{
									unhostedContainer = oldDockPane.DeferredContentSetup(this, targetOldPane, true);
									oldDockPane.DeferredContentSetup = null;
								}
							}							
						}

						// Update window states
						foreach (var item in keyPath) this.RemoveBreadcrumb(item, desiredState, targetOldPane);
						this.InvalidateDockHost(oldDockPane);

						// Handle docking to window groups
						var targetWindow = unhostedContainer as DockingWindow;
						// Setup from a single-window drag returns the window itself, which is
						// docked as a new container; anything else is inserted as a container.
						if (targetWindow != null)
						{
							this.DockToSide(targetWindow, newDockPane, side.Value);
						}
						else
						{
							this.InsertContainer(unhostedContainer, newDockPane, side.Value);
						}

						if (closedWindows.Length > 0) this.dockSite.RaiseWindowsOpened(closedWindows);

						// Reactivate the previously active window
						if (reactivate) BringWindowIntoView(activeWindow, true);

						this.CompleteChanges();
						return true;
					}
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Docks windows into a state at a target. The first window that moves is placed through
	/// MoveWindow with its preferred side. The rest are attached after it at consecutive indexes.
	/// One window is chosen to remain in view and, if it was active, is reactivated at the end.
	/// </summary>
	[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
	public void DockWindows(IEnumerable<DockingWindow> windows, DockingWindowState state, IDockTarget target)
	{
		if (windows != null)
		{
			var windowsArray = windows.ToArray();
			if (windowsArray.Length > 0)
			{
				this.TrackWindows(windowsArray);

				// Add windows in reverse order so they appear in the order of the source
				if ((target is IDockGuideTarget groupCollection1) && groupCollection1.RequiresReverseOrderInsertion) Array.Reverse(windowsArray);

				// Prepare any windows that are not currently open
				var closedWindows = windowsArray.Where(x => !x.IsCurrentlyOpen).ToArray();
				if (closedWindows.Length > 0) this.PrepareOpening(closedWindows);

				var activeWindow = this.dockSite.ActiveWindow;
				// The window kept in view is the active window if it is in the batch, else the
				// selected one, else the most recently active one.
				var activeTargetWindow = (activeWindow != null) && windowsArray.Contains(activeWindow) ? activeWindow : null;
				if (activeTargetWindow == null)
				{
					activeTargetWindow = windowsArray.FirstOrDefault(x => x.IsSelected) ?? 
						windowsArray.OrderByDescending(x => x.LastActiveDateTime)
							.FirstOrDefault();
				}

				var ignoreWindow = activeTargetWindow;
				var ignoreBecauseActive = false;
				if (ignoreWindow != null)
				{
					ignoreBecauseActive = ignoreWindow.IsActive;
					if (ignoreBecauseActive) this.ActivateNextWindow(ignoreWindow, windowsArray);
				}

				DockingWindow? lastMovedWindow = null;
				var index = 0;

				foreach (var window in windowsArray)
				{
					if (window.IsCurrentlyOpen && (window.StateCore == state))
					{
						var currentOldTarget = window.DockHost;
						// A window already open in the state stays put when its host is absent or
						// primary and the target is absent or is its own container.
						if (((currentOldTarget == null) || currentOldTarget.IsPrimary()) && ((target == null) || ((object)window.CurrentContainer == target))) continue;
						// A window already in the state but in a non-primary host is sent to the
						// primary host. The reassignment also applies to every later window in the
						// batch.
						if (target == null) target = this.dockSite.PrimaryDockHost;
					}

					if (lastMovedWindow == null)
					{
						// Example: if the first window lands at index 1, later windows go to 2, 3
						// and so on in its container.
						this.MoveWindow(window, target, state, (window as ToolWindow)?.GetPreferredDockSide(), 0);
						index = window.GetIndexInContainer() + 1;
						lastMovedWindow = window;
					}
					else
					{
						this.MoveWindow(window, lastMovedWindow, state, null, index++);
					}
				}

				if (closedWindows.Length > 0) this.dockSite.RaiseWindowsOpened(closedWindows);

				if (ignoreWindow != null) BringWindowIntoView(ignoreWindow, ignoreBecauseActive);
				this.CompleteChanges();
			}
		}
	}

	/// <summary>
	/// Docks one window on a side of a target that has a dock host, opening it if needed. Returns
	/// true whenever the target has a host, whatever DockToSide reports.
	/// </summary>
	public bool DockWindow(DockingWindow window, IDockTarget target, Dock dock)
	{
		if (window != null)
		{
			var targetHost = target?.DockHost;
			if (targetHost != null)
			{
				this.TrackWindow(window);

				var wasOpen = window.IsCurrentlyOpen;
				if (!wasOpen) this.PrepareOpening(new[] { window });

				var active = this.dockSite.ActiveWindow;
				var shouldReactivate = (active == window);
				if (active == window)
				{
					FocusHelper.SetFocus(targetHost);
				}

				// Breadcrumbs for the state the target gives this side are removed from the target
				// host before the window is detached and docked.
				this.RemoveBreadcrumb(window.UniqueId, target.GetState(dock), targetHost);
				if (window.IsCurrentlyOpen)
				{
					if (window.DockHost is { } dockHost) this.InvalidateDockHost(dockHost);
					this.RemoveFromContainer(window);
				}

				this.DockToSide(window, target, dock);

				if (!wasOpen) this.dockSite.RaiseWindowsOpened([window]);
				if (shouldReactivate) BringWindowIntoView(active, true);

				this.CompleteChanges();
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Moves a tool window into a state, opening it if closed. A window already open in that state
	/// with no target is left as is when its host is absent or primary. In a floating or inner host
	/// it is sent to the primary host, and in any other host kind nothing happens.
	/// </summary>
	public void SetToolWindowState(ToolWindow toolWindow, DockingWindowState state, IDockTarget target)
	{
		if (toolWindow != null)
		{
			// Already open in the requested state
			var wasOpen = toolWindow.IsCurrentlyOpen;
			if (wasOpen && toolWindow.StateCore == state && target == null)
			{
				var targetPane = toolWindow.DockHost;
				if (targetPane == null || targetPane.IsPrimary()) return;

				switch (targetPane.LayoutKind)
				{
					case DockHostLayoutKind.Floating:
					case DockHostLayoutKind.Inner:
						target = this.dockSite.PrimaryDockHost;
						break;
					default:
						return;
				}
			}

			this.TrackWindow(toolWindow);

			if (!wasOpen) this.PrepareOpening(new[] { toolWindow });

			// Selection and activity are read before ActivateNextWindow and MoveWindow change
			// them, and they decide how the window is brought back into view.
			var toolWindowSelected = toolWindow.IsSelected;
			var toolWindowActive = toolWindow.IsActive;

			if (toolWindowActive) this.ActivateNextWindow(toolWindow);
			this.MoveWindow(toolWindow, target, state, toolWindow.GetPreferredDockSide(), 0);

			if (!wasOpen) this.dockSite.RaiseWindowsOpened([toolWindow]);
			if (toolWindowSelected) BringWindowIntoView(toolWindow, toolWindowActive);

			this.CompleteChanges();
		}
	}

	/// <summary>
	/// Prunes empty containers and normalises every container in the site. It neither tracks
	/// windows nor calls CompleteChanges.
	/// </summary>
	public void CleanUpLayout()
	{
		this.RemoveEmptyContainers();

		var windowGroupContainerBaseProviders = TreeSearch.FindDescendants<DockingWindowContainerBase>(this.dockSite, null);
		if (windowGroupContainerBaseProviders != null)
		{
			foreach (var windowGroupContainerBaseProvider in windowGroupContainerBaseProviders)
			{
				windowGroupContainerBaseProvider.GetNode().Normalize();
			}
		}
	}

	/// <summary>
	/// Floats one document, and does nothing unless the primary MDI host is tabbed. The result of
	/// FloatWindows is not checked; the window is brought into view regardless.
	/// </summary>
	public void MakeFloatingDocument(DocumentWindow window, Point? position, Size? size) 
	{
		var activeMdiHost = this.dockSite.PrimaryMdiHost;
		if ((window != null) && (activeMdiHost is TabbedMdiHost))
		{
			this.TrackWindow(window);
			var wasOpen = window.IsCurrentlyOpen;
			if (!wasOpen) this.PrepareOpening([window]);

			this.FloatWindows([window], position, size, false);

			if (!wasOpen) this.dockSite.RaiseWindowsOpened([window]);
			BringWindowIntoView(window, true);

			this.CompleteChanges();
		}
	}

	/// <summary>
	/// Floats windows as a group, as tool windows only when every window is a tool window and as
	/// documents otherwise.
	/// </summary>
	[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
	public void MakeFloating(IEnumerable<DockingWindow> windows, Point? position, Size? size)
	{
		if (windows != null)
		{
			var targetWindow = windows.FirstOrDefault(x => x.IsSelected) ?? windows.FirstOrDefault();
			if (targetWindow != null)
			{
				if (position == null && size == null)
				{
					// A single closed docked window with a Docked breadcrumb in a floating host is
					// simply reopened. OpenWindow's placement then restores it to that breadcrumb.
					if (!targetWindow.IsCurrentlyOpen && (targetWindow.StateCore == DockingWindowState.Docked) && (windows.Count() == 1))
					{
						var id = targetWindow.UniqueId;
						foreach (var item in TreeSearch.FindDescendants<DockingWindowLayout>(this.dockSite, x => x.UniqueId == id))
						{
							if (item.GetParentNode() is IBreadcrumbHost dockingWindowGroup)
							{
								if (dockingWindowGroup.State == DockingWindowState.Docked)
								{
									if (dockingWindowGroup.DockHost?.IsFloatingHost() ?? false)
									{
										this.OpenWindow(targetWindow);
										return;
									}
								}
							}
						}
					}
				}

				var areToolWindows = windows.All(x => x is ToolWindow);

				// A mixed or document batch floats only when its target window sits in a tabbed
				// MDI container; otherwise the call does nothing.
				if ((!areToolWindows) && (!(targetWindow.ParentContainer is TabbedMdiContainer))) return;

				this.TrackWindows(windows);

				// Prepare any windows that are not currently open
				var closedWindows = windows.Where(x => !x.IsCurrentlyOpen).ToArray();
				if (closedWindows.Length > 0) this.PrepareOpening(closedWindows);

				this.FloatWindows(windows, position, size, areToolWindows);

				if (closedWindows.Length > 0) this.dockSite.RaiseWindowsOpened(closedWindows);
				BringWindowIntoView(targetWindow, true);
				this.CompleteChanges();
			}
		}
	}

	/// <summary>
	/// Starts dragging a whole tool window container in a new floating host that remembers its
	/// origin host and state. With tabbed dragging, or when any window cannot float, the container
	/// becomes deferred content and the move waits for the drop. Otherwise the windows move into
	/// the floating host right away.
	/// </summary>
	public void BeginDrag(ToolWindowContainer toolWindowContainer, Vector startPoint, PointerPressedEventArgs e, PixelPoint? dragOffset)
	{
		if ((toolWindowContainer != null) && (toolWindowContainer.Windows.Count > 0))
		{
			// Defer hosting when tabbed dragging applies or any window cannot float
			var allowTabbed = this.dockSite.IsTabbedDraggingEnabled || toolWindowContainer.Windows.Any(x => !x.CanFloatResolved);
			
			var selectedWindow = toolWindowContainer.SelectedWindow;
			var dockHost = toolWindowContainer.DockHost;
			var newDockPane = this.dockSite.CreateFloatingDockHost();
			newDockPane.SetOriginDockHost(dockHost);
			newDockPane.SetOriginState(toolWindowContainer.State);
			this.InvalidateDockHost(newDockPane);
			this.dockSite.CreateFloatingLayoutHelper(newDockPane, toolWindowContainer, startPoint, allowTabbed);
			// Activation leaves the dragged windows right away only when they move immediately.
			if ((selectedWindow != null) && !allowTabbed) this.ActivateNextWindow(selectedWindow, toolWindowContainer.Windows);

			// With onlyRemove false, the setup installs a new container in the target host and
			// removes breadcrumbs there. With onlyRemove true, it only builds and returns the
			// container for the caller to place, as MoveDockHostContent and FloatDockHostContent
			// do.
			Func<DockManager, DockHost, bool, ITreeNode> defaultSetupProc = (processor, targetDockHost, onlyRemove) =>
			{
				var unhostedContainer = this.dockSite.CreateToolWindowContainer(targetDockHost);

				if (!onlyRemove) targetDockHost.Child = unhostedContainer;

				foreach (var windowGroup in ((ITreeNode)toolWindowContainer).ChildNodes.ToArray())
				{
					if (windowGroup is DockingWindow window)
					{
						this.TrackWindow(window);
						processor.RemoveFromContainer(window);

						// During a deferred removal, each window keeps the floating window's size
						// as its docked size.
						if (onlyRemove & allowTabbed) window.ContainerDockedSize = newDockPane.GetFloatingWindowSize();
						unhostedContainer.Windows.Add(window);

						if (!onlyRemove) this.RemoveBreadcrumb(window.UniqueId, window.StateCore, targetDockHost);
						window.UpdateOpenState();
					}
					else if (windowGroup is DockingWindowLayout group)
					{
						toolWindowContainer.RemoveBreadcrumbNode(group);
						unhostedContainer.AddBreadcrumbNode(new DockingWindowLayout(group));
					}
				}

				if (selectedWindow != null) BringWindowIntoView(selectedWindow, !allowTabbed);
				return unhostedContainer;
			};

			if (allowTabbed)
			{
				// Eventually, the unhooked container may be added to a host window, at which point it'll be declared
				newDockPane.SetDeferredContent(toolWindowContainer);
				newDockPane.DeferredContentSetup = defaultSetupProc;
			}
			else
			{
				defaultSetupProc(this, newDockPane, false);
			}

			this.CompleteChanges();
			// The drag begins after CompleteChanges so the floating host has been refreshed first.
			newDockPane.BeginFloatingWindowDrag(Vector.Zero, e, dragOffset);
		}
	}

	/// <summary>
	/// Starts dragging a single window in a new floating host. Closed windows, tabbed dragging and
	/// windows that cannot float defer the move to the drop. A tool window is then set up in a new
	/// ToolWindowContainer, and a document in a cloned MDI host inside a new workspace.
	/// </summary>
	public void BeginWindowDrag(DockingWindow dockingWindow, Vector startPoint, PointerPressedEventArgs e, PixelPoint? dragOffset)
	{
		if (dockingWindow != null)
		{
			var wasOpen = dockingWindow.IsCurrentlyOpen;
			var allowTabbed = !wasOpen || this.dockSite.IsTabbedDraggingEnabled || !dockingWindow.CanFloatResolved;

			DockHost originalDockPane = null;
			Control originalControl = null;
			if (dockingWindow.CurrentContainer is ToolWindowContainer container)
			{
				originalDockPane = container.DockHost;
				originalControl = container;
			}
			else if (dockingWindow.CurrentContainer is TabbedMdiContainer container2)
			{
				originalDockPane = container2.DockHost;
				originalControl = container2;
			}

			if (originalControl == null)
			{
				// Use the pointer position relative to the dock site
				startPoint = (Vector)e.GetPosition(this.dockSite);
			}

			if (!allowTabbed) this.ActivateNextWindow(dockingWindow);

			// Create the new floating dock host that remembers the original one
			var newDockPane = this.dockSite.CreateFloatingDockHost();
			newDockPane.SetOriginDockHost(originalDockPane);
			newDockPane.SetOriginState(dockingWindow.StateCore);
			this.InvalidateDockHost(newDockPane);
			this.dockSite.CreateFloatingLayoutHelper(newDockPane, originalControl, startPoint, allowTabbed);

			var toolWindow = dockingWindow as ToolWindow;
			Func<DockManager, DockHost, bool, ITreeNode> defaultSetupProc;
			if (toolWindow != null)
			{
				// The setup returns the window itself, not a container, which MoveDockHostContent
				// then docks with DockToSide.
				defaultSetupProc = (processor, targetDockHost, onlyRemove) =>
				{
					this.TrackWindow(dockingWindow);
					processor.RemoveFromContainer(dockingWindow);

					if (!onlyRemove)
					{
						if (!wasOpen)
						{
							// Opening events for a closed window are raised only when it is
							// actually placed in the new host.
							this.PrepareOpening([dockingWindow]);
						}

						// Add to the new structure after removing from the original structure
						var targetContainer = this.dockSite.CreateToolWindowContainer(targetDockHost);
						targetDockHost.Child = targetContainer;
						targetContainer.Windows.Add(toolWindow);
						this.RemoveBreadcrumb(toolWindow.UniqueId, toolWindow.StateCore, targetDockHost);
						dockingWindow.UpdateOpenState();

						if (!wasOpen) this.dockSite.RaiseWindowsOpened([dockingWindow]);
					}
					else if (allowTabbed) 
					{
						// Keep the size of the new host
						dockingWindow.ContainerDockedSize = newDockPane.GetFloatingWindowSize();
					}

					return dockingWindow;
				};
			}
			else
			{
				// When the primary MDI host, a workspace or a tabbed clone is missing, the
				// document is only detached and nothing is placed.
				defaultSetupProc = (processor, targetDockHost, onlyRemove) =>
				{
					this.TrackWindow(dockingWindow);
					processor.RemoveFromContainer(dockingWindow);

					var tabbedMdiHost = this.dockSite.PrimaryMdiHost;
					if (!onlyRemove && (tabbedMdiHost != null))
					{
						var workspace = this.dockSite.CreateWorkspace();
						if (workspace != null)
						{
							var floatingTabbedMdiHost = tabbedMdiHost.CloneForFloatingDockHost() as TabbedMdiHost;
							if (floatingTabbedMdiHost != null)
							{
								if (!wasOpen)
								{
									this.PrepareOpening([dockingWindow]);
								}

								workspace.Content = floatingTabbedMdiHost;
								targetDockHost.Child = workspace;

								var documentTabContainer = this.dockSite.CreateTabbedMdiContainer(targetDockHost);
								floatingTabbedMdiHost.Child = documentTabContainer;
								documentTabContainer.Windows.Add(dockingWindow);

								this.RemoveBreadcrumb(dockingWindow.UniqueId, dockingWindow.StateCore, targetDockHost);
								dockingWindow.UpdateOpenState();
								if (!wasOpen) this.dockSite.RaiseWindowsOpened([dockingWindow]);
							}
						}
					}
					else if (allowTabbed) 
					{
						// Keep the size of the new host
						dockingWindow.ContainerDockedSize = newDockPane.GetFloatingWindowSize();
					}

					return dockingWindow;
				};
			}

			if (allowTabbed)
			{
				// Eventually, the unhooked container may be added to a host window, at which point it'll be declared
				newDockPane.SetDeferredContent(dockingWindow);
				newDockPane.DeferredContentSetup = defaultSetupProc;
			}
			else
			{
				defaultSetupProc(this, newDockPane, false);
				// Focus moves to the window only after it has been placed in the floating host.
				FocusHelper.SetFocusTo(dockingWindow);
			}

			this.CompleteChanges();
			newDockPane.BeginFloatingWindowDrag(Vector.Zero, e, dragOffset);
		}
	}

	/// <summary>
	/// Turns a host's deferred drag content into a real floating window at the host's own floating
	/// location and size. It requires at least one window, and every window must belong to the site
	/// and be able to float. Returns false otherwise.
	/// </summary>
	public bool FloatDockHostContent(DockHost pane)
	{
		if (pane != null)
		{
			var children = TreeSearch.FindDescendants<DockingWindow>(pane, null)
				.Select(x => x.GetNode());
			if (children.Any() && children.All(CanFloat))
			{
				// Prime the state transfer from the old pane to the new one
				this.InvalidateDockHost(pane);

				var floatingDockHost = this.dockSite.CreateFloatingDockHost();
				floatingDockHost.SetFloatingLocation(pane.GetFloatingWindowLocation());
				floatingDockHost.SetFloatingSize(pane.GetFloatingWindowSize());

				this.InvalidateDockHost(floatingDockHost);

				// Hide the window since we're going to reposition and then show it again
				var floatingDockHostWindow = this.dockSite.CreateFloatingLayoutHelper(floatingDockHost, null, default, false);

				// Indicate persisting data was just used
				pane.SetDeferredContent(null);
				if (pane.DeferredContentSetup != null)
				{
					// The deferred setup runs with onlyRemove false, so it installs the content
					// into the new floating host.
					pane.DeferredContentSetup(this, floatingDockHost, false);
					pane.DeferredContentSetup = null;
				}

				floatingDockHostWindow.ShowChromedWindow(false, true, false);

				FocusHelper.SetFocusTo(floatingDockHost);
				this.CompleteChanges();

				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Makes a window a document, optionally at a target, and returns whether anything was done.
	/// </summary>
	public bool MakeDocument(DockingWindow window, IDockTarget target)
	{
		if (window != null)
		{
			var desiredDockHost = target as DockHost ?? target?.DockHost;
			var wasOpen = window.IsCurrentlyOpen;

			// Nothing to do if already open as a document in the requested host
			if (wasOpen && window.StateCore == DockingWindowState.Document)
			{
				// Nothing happens for an open document with no target, or when the target is a
				// host that already contains the window.
				if ((target == null) || ((target == desiredDockHost) && (window.DockHost == desiredDockHost))) return false;
			}

			this.TrackWindow(window);
			if (!wasOpen) this.PrepareOpening(new[] { window });

			var previouslySelected = window.IsSelected;
			var previouslyActive = window.IsActive;

			// Activation is handed on first; the window is reactivated afterwards only if it was
			// active and selected.
			if (previouslyActive) this.ActivateNextWindow(window);
			this.MoveWindow(window, target, DockingWindowState.Document, null, 0);

			if (!wasOpen) this.dockSite.RaiseWindowsOpened([window]);
			if (previouslySelected) BringWindowIntoView(window, previouslyActive);

			this.CompleteChanges();
			return true;
		}

		return false;
	}

	/// <summary>
	/// Opens a closed window at its breadcrumb or default location. CompleteChanges runs even when
	/// the window was already open.
	/// </summary>
	public void OpenWindow(DockingWindow window)
	{
		if (window != null)
		{
			if (!window.IsCurrentlyOpen)
			{
				this.TrackWindow(window);

				this.PrepareOpening(new[] { window });
				this.MoveWindow(window, null, null, null, 0);
				this.dockSite.RaiseWindowsOpened([window]);
			}

			this.CompleteChanges();
		}
	}

	/// <summary>
	/// Restores windows, placing the first at the preferred host in the given state and attaching
	/// the rest after it in their own current state. Unlike DockWindows, the window kept in view is
	/// only the active or selected one, with no recency fallback.
	/// </summary>
	public void Restore(IEnumerable<DockingWindow> windows, DockHost preferredDockHost, DockingWindowState? state)
	{
		if (windows != null)
		{
			var windowsArray = windows.ToArray();
			if (windowsArray.Length > 0)
			{
				this.TrackWindows(windowsArray);

				// Prepare any windows that are not currently open
				var closedWindows = windowsArray.Where(x => !x.IsCurrentlyOpen).ToArray();
				if (closedWindows.Length > 0) this.PrepareOpening(closedWindows);

				var activeWindow = this.dockSite.ActiveWindow;
				var activeTargetWindow = (activeWindow != null) && windowsArray.Contains(activeWindow) ? activeWindow : null;
				if (activeTargetWindow == null) activeTargetWindow = windowsArray.FirstOrDefault(x => x.IsSelected);

				var ignoreWindow = activeTargetWindow;
				var ignoreBecauseActive = false;
				if (ignoreWindow != null)
				{
					ignoreBecauseActive = ignoreWindow.IsActive;
					if (ignoreBecauseActive) this.ActivateNextWindow(ignoreWindow, windowsArray);
				}

				DockingWindow? lastMovedWindow = null;
				var index = 0;
				foreach (var window in windowsArray)
				{
					if (lastMovedWindow == null)
					{
						this.MoveWindow(window, preferredDockHost, state, null, 0);
						index = window.GetIndexInContainer() + 1;
						lastMovedWindow = window;
					}
					else
					{
						this.MoveWindow(window, lastMovedWindow, null, null, index++);
					}
				}

				if (closedWindows.Length > 0) this.dockSite.RaiseWindowsOpened(closedWindows);
				if (ignoreWindow != null) BringWindowIntoView(ignoreWindow, ignoreBecauseActive);
				this.CompleteChanges();
			}
		}
	}

	/// <summary>
	/// Only open windows with a dock host qualify. The host's site must be this site or unset.
	/// </summary>
	private bool IsClosable(DockingWindow window)
	{
		if ((window != null) && window.IsCurrentlyOpen)
		{
			var dockPane = window.DockHost;
			if (dockPane != null)
			{
				var dockSite = dockPane.DockSite;
				return (dockSite == null) || (dockSite == this.dockSite);
			}
		}

		return false;
	}

	/// <summary>
	/// Both conditions must hold: the window belongs to this site and its resolved floating
	/// permission allows it.
	/// </summary>
	private bool CanFloat(DockingWindow window)
	{
		return 
			(window.DockSite == this.dockSite) &&
			window.CanFloatResolved;
	}

	// Private | Nested Types
	private class WindowSnapshot
	{
		// Constructors
		public WindowSnapshot(DockingWindow window)
		{
			// A null window is rejected, so every snapshot refers to a real window.
			if (window == null) throw new ArgumentNullException(nameof(window));

			// Captures the host and state at tracking time; both stay fixed for comparison when
			// CompleteChanges runs.
			this.DockHost = window.DockHost;
			this.State = window.StateCore;
		}

		// Public Properties
		public DockHost DockHost { get; }

		public DockingWindowState State { get; }
	}
}
