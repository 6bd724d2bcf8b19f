/*
 * Converts the layout of a DockSite into a tree of XML objects and rebuilds the site from such a
 * tree. Serialize writes the primary host's element tree and auto-hide strips, then each floating
 * host, then the window objects. It leaves out document parts unless SerializationBehavior is All.
 * Deserialize runs in a fixed order. It closes windows the layout does not reference, resolves the
 * saved windows, detaches every window and removes the floating hosts. It then rebuilds the trees
 * through BuildElement and BuildContainer with a shared BuildContext, shows the floating hosts,
 * and raises open and activation updates. The primary host's Workspace passes through that context
 * so it is reused exactly once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.UI.Avalonia.Serialization;
using global::Avalonia.Controls;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Serialization
{
	/// <summary>
	/// Saves the layout of a <see cref="DockSite"/> (its dock hosts, containers, windows and breadcrumbs) to XML, and restores it.
	/// </summary>
	public class DockSiteLayoutSerializer
	{
		/// <summary>
		/// This one order of sides is used both to write strip placements and to clear auto-hide
		/// containers.
		/// </summary>
		private static readonly Dock[] Sides = { Dock.Left, Dock.Top, Dock.Right, Dock.Bottom };

		/// <summary>
		/// XmlSerializer writes polymorphic XmlObjectBase children only for the types listed here,
		/// so any new element type must be added to this list.
		/// </summary>
		private static readonly XmlSerializer XmlSerializer = new XmlSerializer(typeof(XmlDockSiteLayout), new[]
		{
			typeof(XmlDockHost), typeof(XmlSplitContainer), typeof(XmlToolWindowContainer), typeof(XmlTabbedMdiContainer), typeof(XmlWorkspace), typeof(XmlTabbedMdiHost),
			typeof(XmlStandardMdiHost), typeof(XmlToolWindowReference), typeof(XmlDocumentWindowReference), typeof(XmlDockingWindowBreadcrumb),
		});

		#region Properties

		/// <summary>Gets or sets what happens to saved documents that the site does not hold when a layout is restored.</summary>
		public DockingWindowDeserializationBehavior DocumentWindowDeserializationBehavior { get; set; }

		/// <summary>Gets or sets which windows a saved layout holds.</summary>
		public DockSiteSerializationBehavior SerializationBehavior { get; set; } = DockSiteSerializationBehavior.All;

		/// <summary>Gets or sets what happens to saved tool windows that the site does not hold when a layout is restored.</summary>
		public DockingWindowDeserializationBehavior ToolWindowDeserializationBehavior { get; set; }

		#endregion

		#region Methods

		/// <summary>Saves the layout of the site as XML text.</summary>
		/// <param name="dockSite">The dock site.</param>
		/// <returns>The XML text.</returns>
		public string SaveToString(DockSite dockSite)
		{
			using var writer = new StringWriter();
			XmlSerializer.Serialize(writer, Serialize(dockSite));
			return writer.ToString();
		}

		/// <summary>Restores the layout of the site from XML text that <see cref="SaveToString"/> wrote.</summary>
		/// <param name="dockSite">The dock site.</param>
		/// <param name="layout">The XML text.</param>
		public void LoadFromString(DockSite dockSite, string layout)
		{
			// A null layout, or XML that fails to parse, throws before Deserialize is reached, so
			// the site is left unchanged.
			using var reader = new StringReader(layout ?? throw new ArgumentNullException(nameof(layout)));
			Deserialize(dockSite, (XmlDockSiteLayout)XmlSerializer.Deserialize(reader));
		}

		/// <summary>Gathers the layout of the site.</summary>
		/// <param name="dockSite">The dock site.</param>
		/// <returns>The layout.</returns>
		public XmlDockSiteLayout Serialize(DockSite dockSite)
		{
			if (dockSite == null)
				throw new ArgumentNullException(nameof(dockSite));
			// Any behaviour other than All drops document windows, tabbed MDI containers,
			// workspace MDI content and document floating hosts. The behaviour is stored in the
			// layout so that a restore knows whether documents were included.
			var includeDocuments = SerializationBehavior == DockSiteSerializationBehavior.All;
			var layout = new XmlDockSiteLayout { SerializationFormat = SerializationBehavior };
			// When the site has no primary host, Content and AutoHideContainers stay unset, but
			// floating hosts and windows are still written.
			if (dockSite.PrimaryDockHost is { } primaryDockHost)
			{
				layout.Content = SerializeElement(primaryDockHost.Child, includeDocuments);
				layout.AutoHideContainers = SerializeAutoHideContainers(primaryDockHost);
			}
			foreach (var dockHost in dockSite.FloatingDockHosts.Where(x => includeDocuments || x.LayoutKind != DockHostLayoutKind.DocumentHostWindow))
			{
				var xmlDockHost = new XmlDockHost { Content = SerializeElement(dockHost.Child, includeDocuments), AutoHideContainers = SerializeAutoHideContainers(dockHost) };
				xmlDockHost.Serialize(dockHost);
				layout.DockHosts.Add(xmlDockHost);
			}
			// Every tool window is written whether it is open or not, so closed windows keep their
			// saved settings.
			foreach (var toolWindow in dockSite.ToolWindows)
				layout.ToolWindows.Add(SerializeObject(new XmlToolWindow(), toolWindow));
			if (includeDocuments)
			{
				foreach (var documentWindow in dockSite.DocumentWindows)
					layout.DocumentWindows.Add(SerializeObject(new XmlDocumentWindow(), documentWindow));
			}
			return layout;
		}

		/// <summary>Restores a layout: windows go back to their saved containers, states and order; windows that it leaves closed are closed.</summary>
		/// <param name="dockSite">The dock site, which must have its template.</param>
		/// <param name="layout">The layout.</param>
		public void Deserialize(DockSite dockSite, XmlDockSiteLayout layout)
		{
			if (dockSite == null)
				throw new ArgumentNullException(nameof(dockSite));
			if (layout == null)
				throw new ArgumentNullException(nameof(layout));
			// The template is applied first so that PrimaryDockHost exists. If it is still
			// missing, the method throws before anything has changed.
			dockSite.ApplyTemplate();
			var primaryDockHost = dockSite.PrimaryDockHost ?? throw new InvalidOperationException("A layout can only be restored once the DockSite has its template.");
			// This uses the format stored in the layout, not this serializer's setting, so
			// restoring a tool-window-only layout leaves documents alone.
			var includeDocuments = layout.SerializationFormat == DockSiteSerializationBehavior.All;
			// Each call returns a fresh array, so every step sees the windows as they are at that
			// point and can move them without enumerating a live collection.
			IEnumerable<DockingWindow> GetWindows() => dockSite.ToolWindows.Concat<DockingWindow>(includeDocuments ? dockSite.DocumentWindows : Enumerable.Empty<DockingWindow>()).ToArray();
			dockSite.CloseAutoHidePopups(true);

			// Windows that the layout leaves closed close as the engine closes them
			var roots = new[] { layout.Content }.Concat(GetAutoHideContainers(layout.AutoHideContainers))
				.Concat(layout.DockHosts.SelectMany(x => new[] { x.Content }.Concat(GetAutoHideContainers(x.AutoHideContainers))));
			// A window counts as open if any reference to it appears anywhere in the saved trees:
			// primary content, auto-hide strips, floating hosts, or nested workspaces and MDI
			// hosts reached through GetDescendants.
			var openIds = new HashSet<Guid>(roots.SelectMany(GetDescendants).OfType<XmlDockingWindowReference>().Select(x => x.UniqueId));
			var closingWindows = GetWindows().Where(x => x.IsCurrentlyOpen && !openIds.Contains(x.UniqueId)).ToArray();
			// Only windows that are open now and absent from the layout are closed. This happens
			// through the DockingManager and before anything is rebuilt.
			if (closingWindows.Length > 0)
				dockSite.DockingManager.Close(closingWindows, CloseReason.Undefined, true, true);
			// This snapshot is taken after the closing step and is used at the end to find the
			// windows that this restore opened.
			var openWindows = new HashSet<DockingWindow>(GetWindows().Where(x => x.IsCurrentlyOpen));

			// Find, create or defer the saved windows
			foreach (var id in dockSite.LazyLoadWindows.Where(x => includeDocuments || x.Value is XmlToolWindow).Select(x => x.Key).ToArray())
				dockSite.LazyLoadWindows.Remove(id);
			var windows = new Dictionary<Guid, DockingWindow>();
			foreach (var xmlWindow in layout.ToolWindows.Concat<XmlDockingWindow>(includeDocuments ? layout.DocumentWindows : Enumerable.Empty<XmlDockingWindow>()))
			{
				var window = dockSite.FindWindow(xmlWindow.UniqueId);
				var behavior = xmlWindow is XmlToolWindow ? ToolWindowDeserializationBehavior : DocumentWindowDeserializationBehavior;
				// Existing windows are simply updated. A missing window is recorded for lazy
				// loading under LazyLoad, created under AutoCreate, and skipped under any other
				// behaviour. For example, an unknown tool window id with LazyLoad goes into
				// LazyLoadWindows and is then skipped because window stays null.
				if (window == null && behavior == DockingWindowDeserializationBehavior.LazyLoad)
					dockSite.LazyLoadWindows[xmlWindow.UniqueId] = xmlWindow;
				else if (window == null && behavior == DockingWindowDeserializationBehavior.AutoCreate)
				{
					// The new window takes its type and title from the saved entry and is attached
					// to the site before Deserialize runs.
					window = xmlWindow is XmlToolWindow ? new ToolWindow() : new DocumentWindow();
					window.Title = xmlWindow.Title;
					window.DockSite = dockSite;
				}
				if (window == null)
					continue;
				xmlWindow.Deserialize(window);
				// Deserialize can replace UniqueId with the saved non-empty id, so the key is read
				// afterwards.
				windows[window.UniqueId] = window;
			}

			// Take the windows out of the current layout, keeping the workspace of the primary host
			foreach (var window in GetWindows())
			{
				// Only windows held by a docking container or a standard MDI host are detached
				// here.
				if (window.CurrentContainer is DockingWindowContainerBase container)
					container.RemoveWindow(window);
				else if (window.CurrentContainer is StandardMdiHost standardMdiHost)
					standardMdiHost.RemoveWindow(window);
			}
			// This uses the same document filter as saving, so document host windows survive a
			// restore without documents.
			foreach (var dockHost in dockSite.FloatingDockHosts.Where(x => includeDocuments || x.LayoutKind != DockHostLayoutKind.DocumentHostWindow))
				dockSite.RemoveFloatingDockHost(dockHost);
			// The workspace is unlinked from its parent SplitContainer before Child is cleared, so
			// it can be inserted into the new tree. If there is no workspace, the whole chain
			// evaluates to nothing.
			var workspaceMatch = TreeSearch.FindDescendants<Workspace>(primaryDockHost).FirstOrDefault();
			(workspaceMatch?.GetParentNode() as SplitContainer)?.Children.Remove(workspaceMatch.GetNode());
			primaryDockHost.Child = null;
			foreach (var side in Sides)
				primaryDockHost.GetAutoHideContainers(side).Clear();

			// Build the saved layout
			var context = new BuildContext(dockSite, windows, workspaceMatch?.GetNode());
			primaryDockHost.Child = BuildElement(context, primaryDockHost, layout.Content);
			BuildAutoHideContainers(context, primaryDockHost, layout.AutoHideContainers);
			// Once the primary host is built, the old workspace cannot end up in a floating host,
			// even if the primary layout never used it.
			context.Workspace = null;
			var floatingDockHosts = new List<DockHost>();
			foreach (var xmlDockHost in layout.DockHosts)
			{
				var dockHost = dockSite.CreateFloatingDockHost();
				xmlDockHost.Deserialize(dockHost);
				dockHost.Child = BuildElement(context, dockHost, xmlDockHost.Content);
				BuildAutoHideContainers(context, dockHost, xmlDockHost.AutoHideContainers);
				// A host that holds only the places of windows not created yet stays hidden until one of them opens there
				var lazyPlace = dockHost.IsEmpty ? TreeSearch.FindDescendants<DockingWindowLayout>(dockHost, x => dockSite.LazyLoadWindows.ContainsKey(x.UniqueId)).FirstOrDefault()?.GetNode() : null;
				if (lazyPlace != null)
				{
					if (dockHost.GetFloatingWindowSize() == default)
						dockHost.SetFloatingSize(lazyPlace.ContainerDockedSize);
					dockSite.CreateFloatingLayoutHelper(dockHost, null, default, false);
				}
				else if (!dockHost.TryRemoveEmptyFloatingHost())
					floatingDockHosts.Add(dockHost);
			}
			// Cleanup runs after every host is built and before any floating window is shown.
			dockSite.DockingManager.CleanUpLayout();
			foreach (var dockHost in floatingDockHosts)
			{
				// A host whose size the layout does not hold takes the default floating size of its window, centred over the site
				if (dockHost.GetFloatingWindowSize() == default && dockHost.GetWindows().FirstOrDefault() is { } window)
					dockHost.SetFloatingSize(window.ContainerDockedSize);
				var layoutHelper = dockSite.CreateFloatingLayoutHelper(dockHost, null, default, false);
				dockHost.UpdateFloatingWindow();
				layoutHelper.ShowChromedWindow(true, false, false);
				dockHost.UpdateFloatingWindow();
			}
			// The MDI host and listeners are notified only after the primary tree and all floating
			// hosts exist.
			primaryDockHost.GetMdiHost()?.NotifyDockHostInvalidated();
			primaryDockHost.RaiseUpdated();

			// Report the windows that opened and refresh the others
			foreach (var window in GetWindows())
				window.UpdateOpenState();
			var openedWindows = GetWindows().Where(x => x.IsCurrentlyOpen && !openWindows.Contains(x)).ToArray();
			if (openedWindows.Length > 0)
				dockSite.RaiseWindowsOpened(openedWindows);
			// The current active window is kept if it is still open; otherwise the open window
			// with the latest LastActiveDateTime is used. Setting null first makes the assignment
			// a change even when the same window stays active.
			var activeWindow = dockSite.ActiveWindow is { IsCurrentlyOpen: true } active ? active : dockSite.GetOpenWindows().OrderByDescending(x => x.LastActiveDateTime).FirstOrDefault();
			dockSite.ActiveWindow = null;
			dockSite.ActiveWindow = activeWindow;
		}

		/// <summary>
		/// This returns the same object it was given, so callers can create, fill and add an entry
		/// in one expression.
		/// </summary>
		private static TXml SerializeObject<TXml>(TXml xmlObject, global::Avalonia.AvaloniaObject obj) where TXml : XmlDockingObject
		{
			xmlObject.Serialize(obj);
			return xmlObject;
		}

		/// <summary>
		/// Returns null for unknown controls, and for tabbed MDI containers when documents are
		/// excluded. Callers drop these nulls. A workspace is always written, but its MDI content
		/// only when documents are included.
		/// </summary>
		private static XmlObjectBase SerializeElement(Control element, bool includeDocuments)
		{
			switch (element)
			{
				case SplitContainer splitContainer:
					var xmlSplitContainer = SerializeObject(new XmlSplitContainer(), splitContainer);
					xmlSplitContainer.Children.AddRange(splitContainer.Children.Select(x => SerializeElement(x, includeDocuments)).Where(x => x != null));
					return xmlSplitContainer;
				case ToolWindowContainer toolWindowContainer:
					return SerializeContainer(new XmlToolWindowContainer(), toolWindowContainer);
				case TabbedMdiContainer tabbedMdiContainer:
					return includeDocuments ? SerializeContainer(new XmlTabbedMdiContainer(), tabbedMdiContainer) : null;
				case Workspace workspace:
					var xmlWorkspace = SerializeObject(new XmlWorkspace(), workspace);
					if (includeDocuments && workspace.Content is TabbedMdiHost tabbedMdiHost)
						xmlWorkspace.Content = new XmlTabbedMdiHost { Content = SerializeElement(tabbedMdiHost.Child, true) };
					else if (includeDocuments && workspace.Content is StandardMdiHost standardMdiHost)
					{
						// The most recently active window comes last, so that it is in front again when restored
						var xmlStandardMdiHost = new XmlStandardMdiHost { AreWindowsMaximized = standardMdiHost.Windows.Any(x => x.StandardMdiWindowState == WindowState.Maximized) };
						xmlStandardMdiHost.Children.AddRange(standardMdiHost.Windows.OrderBy(x => x.LastActiveDateTime).Select(SerializeReference));
						// AreWindowsMaximized is true when any one window is maximized.
						xmlWorkspace.Content = xmlStandardMdiHost;
					}
					return xmlWorkspace;
				default:
					return null;
			}
		}

		private static TXml SerializeContainer<TXml>(TXml xmlContainer, DockingWindowContainerBase container) where TXml : XmlDockingWindowContainer
		{
			SerializeObject(xmlContainer, container);
			// Child node order is kept, mixing window references and breadcrumbs. Any other node
			// kind is skipped.
			foreach (var node in ((ITreeNode)container).ChildNodes)
			{
				if (node is DockingWindow window)
					xmlContainer.Children.Add(SerializeReference(window));
				else if (node is DockingWindowLayout breadcrumb)
					xmlContainer.Children.Add(SerializeObject(new XmlDockingWindowBreadcrumb(), breadcrumb));
			}
			return xmlContainer;
		}

		private static XmlObjectBase SerializeReference(DockingWindow window)
			=> SerializeObject<XmlDockingWindowReference>(window is ToolWindow ? new XmlToolWindowReference() : new XmlDocumentWindowReference(), window);

		/// <summary>
		/// Only sides that have containers get a strip. The method returns null rather than an
		/// empty object when there are none.
		/// </summary>
		private static XmlAutoHideContainers SerializeAutoHideContainers(DockHost dockHost)
		{
			var xmlContainers = new XmlAutoHideContainers();
			foreach (var side in Sides.Where(x => dockHost.GetAutoHideContainers(x).Count > 0))
			{
				var xmlTabStrip = new XmlAutoHideTabStrip { Placement = side };
				xmlTabStrip.Children.AddRange(dockHost.GetAutoHideContainers(side).Select(x => SerializeContainer(new XmlToolWindowContainer(), x)));
				xmlContainers.Children.Add(xmlTabStrip);
			}
			return xmlContainers.Children.Count > 0 ? xmlContainers : null;
		}

		/// <summary>
		/// Flattens the strips into one sequence of containers; a null input gives an empty
		/// sequence.
		/// </summary>
		private static IEnumerable<XmlObjectBase> GetAutoHideContainers(XmlAutoHideContainers xmlContainers)
			=> xmlContainers?.Children.SelectMany(x => x.Children) ?? Enumerable.Empty<XmlObjectBase>();

		/// <summary>
		/// Walks the tree depth-first with parents first, and handles null safely. For example, a
		/// split container holding one tool container with two references yields the split
		/// container, the tool container, then the two references.
		/// </summary>
		private static IEnumerable<XmlObjectBase> GetDescendants(XmlObjectBase xmlObject)
		{
			var children = xmlObject switch
			{
				XmlSplitContainer x => x.Children,
				XmlDockingWindowContainer x => x.Children,
				XmlStandardMdiHost x => x.Children,
				XmlWorkspace x => new[] { x.Content },
				XmlTabbedMdiHost x => new[] { x.Content },
				_ => Enumerable.Empty<XmlObjectBase>(),
			};
			return xmlObject == null ? Enumerable.Empty<XmlObjectBase>() : new[] { xmlObject }.Concat(children.SelectMany(GetDescendants));
		}

		private static Control BuildElement(BuildContext context, DockHost dockHost, XmlObjectBase xmlObject)
		{
			switch (xmlObject)
			{
				case XmlSplitContainer xmlSplitContainer:
					// Children are built recursively, and nulls from unknown entries are dropped.
					var splitContainer = DockSite.CreateSplitContainer(dockHost, xmlSplitContainer.Orientation);
					xmlSplitContainer.Deserialize(splitContainer);
					foreach (var child in xmlSplitContainer.Children.Select(x => BuildElement(context, dockHost, x)).Where(x => x != null))
						splitContainer.Children.Add(child);
					return splitContainer;
				case XmlToolWindowContainer xmlToolWindowContainer:
					return BuildContainer(context, context.DockSite.CreateToolWindowContainer(dockHost), xmlToolWindowContainer, DockingWindowState.Docked);
				case XmlTabbedMdiContainer xmlTabbedMdiContainer:
					return BuildContainer(context, context.DockSite.CreateTabbedMdiContainer(dockHost), xmlTabbedMdiContainer, DockingWindowState.Document);
				case XmlWorkspace xmlWorkspace:
					// The primary host keeps its workspace; its MDI host is kept when it is of the saved kind
					var workspace = context.Workspace ?? context.DockSite.CreateWorkspace();
					context.Workspace = null;
					xmlWorkspace.Deserialize(workspace);
					if (xmlWorkspace.Content is XmlTabbedMdiHost xmlTabbedMdiHost)
					{
						// An existing MDI host of the saved kind is reused; a host of the other
						// kind is replaced.
						var tabbedMdiHost = workspace.Content as TabbedMdiHost ?? new TabbedMdiHost();
						workspace.Content = tabbedMdiHost;
						tabbedMdiHost.Child = BuildElement(context, dockHost, xmlTabbedMdiHost.Content);
					}
					else if (xmlWorkspace.Content is XmlStandardMdiHost xmlStandardMdiHost)
					{
						var standardMdiHost = workspace.Content as StandardMdiHost ?? new StandardMdiHost();
						workspace.Content = standardMdiHost;
						foreach (var reference in xmlStandardMdiHost.Children.OfType<XmlDockingWindowReference>())
						{
							// References to windows that were not resolved, such as lazy ones, are
							// skipped.
							if (!context.Windows.TryGetValue(reference.UniqueId, out var window))
								continue;
							standardMdiHost.RestoreToDefaultLocation(window);
							// If the saved host was maximized, each window becomes maximized.
							// Otherwise a window that is maximized now returns to Normal, and
							// other windows keep their state.
							if (xmlStandardMdiHost.AreWindowsMaximized || window.StandardMdiWindowState == WindowState.Maximized)
								window.StandardMdiWindowState = xmlStandardMdiHost.AreWindowsMaximized ? WindowState.Maximized : WindowState.Normal;
						}
					}
					return workspace;
				default:
					return null;
			}
		}

		private static DockingWindowContainerBase BuildContainer(BuildContext context, DockingWindowContainerBase container, XmlDockingWindowContainer xmlContainer, DockingWindowState state)
		{
			// Windows that are not created yet keep their place as breadcrumbs until they open
			container.State = state;
			foreach (var child in xmlContainer.Children)
			{
				// A resolved window goes straight into WindowsCore. A reference to a lazy window
				// becomes a breadcrumb sized by the container. A saved breadcrumb is kept only if
				// its window exists or is lazy, and anything else is dropped.
				if (child is XmlDockingWindowReference reference && context.Windows.TryGetValue(reference.UniqueId, out var window))
					container.WindowsCore.Add(window);
				else if (child is XmlDockingWindowReference lazyReference && context.DockSite.LazyLoadWindows.ContainsKey(lazyReference.UniqueId))
					container.AddBreadcrumbNode(new DockingWindowLayout { UniqueId = lazyReference.UniqueId, ContainerDockedSize = xmlContainer.DockedSize });
				else if (child is XmlDockingWindowBreadcrumb xmlBreadcrumb && (context.DockSite.FindWindow(xmlBreadcrumb.UniqueId) != null || context.DockSite.LazyLoadWindows.ContainsKey(xmlBreadcrumb.UniqueId)))
				{
					var breadcrumb = new DockingWindowLayout();
					xmlBreadcrumb.Deserialize(breadcrumb);
					container.AddBreadcrumbNode(breadcrumb);
				}
			}
			// This runs after the windows are added, because finding the selected window looks it
			// up in WindowsCore.
			xmlContainer.Deserialize(container);
			return container;
		}

		private static void BuildAutoHideContainers(BuildContext context, DockHost dockHost, XmlAutoHideContainers xmlContainers)
		{
			// Containers are appended to each strip's side in saved order with the AutoHide state;
			// a null input adds nothing.
			foreach (var xmlTabStrip in xmlContainers?.Children ?? Enumerable.Empty<XmlAutoHideTabStrip>())
			{
				foreach (var xmlContainer in xmlTabStrip.Children)
					dockHost.GetAutoHideContainers(xmlTabStrip.Placement).Add((ToolWindowContainer)BuildContainer(context, context.DockSite.CreateToolWindowContainer(dockHost), xmlContainer, DockingWindowState.AutoHide));
			}
		}

		#endregion

		/// <summary>
		/// Carries the site, the resolved windows by id, and the reusable workspace through the
		/// recursive build.
		/// </summary>
		private sealed class BuildContext
		{
			public BuildContext(DockSite dockSite, IDictionary<Guid, DockingWindow> windows, Workspace workspace)
			{
				DockSite = dockSite;
				Windows = windows;
				Workspace = workspace;
			}

			public DockSite DockSite { get; }

			public IDictionary<Guid, DockingWindow> Windows { get; }

			/// <summary>Gets or sets the workspace of the primary host, until the layout takes it.</summary>
			public Workspace Workspace { get; set; }
		}
	}
}
