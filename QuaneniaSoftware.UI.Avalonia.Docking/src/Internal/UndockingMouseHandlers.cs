using System;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Media;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Follows the pointer while a floating window is dragged: shows the dock guides of the dock host and the container under it,
	/// previews where a selected guide docks the window, and docks there on release. Where no guide is selected, a host that holds
	/// its windows back until the drop previews where they float, if they can.
	/// </summary>
	internal class UndockingMouseHandlers
	{
		private const double GuideSize = 32;
		private const double GuideMargin = 8;

		private readonly DockSite dockSite;
		private readonly DockHostLayoutHelper layoutHelper;
		private readonly DockGuideBase[] outerGuides = { new DockGuideOuterLeft(), new DockGuideOuterTop(), new DockGuideOuterRight(), new DockGuideOuterBottom() };
		private readonly DockGuideBase[] innerGuides = { new DockGuideInnerLeft(), new DockGuideInnerTop(), new DockGuideInnerRight(), new DockGuideInnerBottom(), new DockGuideCenter() };
		private readonly DockPreview preview = new DockPreview { IsVisible = false };
		private readonly Canvas guidePanel = new Canvas();
		private readonly FloatPreview floatPreview = new FloatPreview();
		private DockingOverlayPopup floatPopup;
		private KeyModifiers keyModifiers;
		private PixelPoint? pointerScreenPosition;
		private DockingOverlayPopup popup;
		private DockHost targetHost;

		public UndockingMouseHandlers(DockSite dockSite, DockHostLayoutHelper layoutHelper)
		{
			this.dockSite = dockSite ?? throw new ArgumentNullException(nameof(dockSite));
			this.layoutHelper = layoutHelper ?? throw new ArgumentNullException(nameof(layoutHelper));
			guidePanel.Children.Add(preview);
			foreach (var guide in outerGuides.Concat(innerGuides))
			{
				guide.Width = GuideSize;
				guide.Height = GuideSize;
				guidePanel.Children.Add(guide);
			}
		}

		/// <summary>Gets the guide target that a release would dock to, if any.</summary>
		public DockGuideTarget SelectedTarget { get; private set; }

		/// <summary>Updates the pointer position, relative to the dragged window.</summary>
		public void UpdatePointerPosition(Point position)
		{
			pointerScreenPosition = layoutHelper.GetChromedWindow().PointToScreen(position);
			Update();
		}

		/// <summary>Updates the key modifiers; Ctrl hides the guides, so that the window stays floating.</summary>
		public void UpdateKeyModifiers(KeyModifiers modifiers)
		{
			if (modifiers == keyModifiers)
				return;
			keyModifiers = modifiers;
			Update();
		}

		/// <summary>Ends the drag: docks to the target, or to the selected guide's when none is given; elsewhere the window stays floating.</summary>
		public void Complete(DockGuideTarget target)
		{
			target ??= SelectedTarget;
			dockSite.CompleteFloatingWindowDrag(layoutHelper, false, target);
		}

		/// <summary>Closes the guides and the float preview.</summary>
		public void Close()
		{
			ShowGuides(null);
			ShowFloatPreview(false);
		}

		private void Update()
		{
			var screenPoint = pointerScreenPosition;
			var host = keyModifiers.HasFlag(KeyModifiers.Control) || screenPoint == null ? null : FindHost(screenPoint.Value);
			ShowGuides(host);
			SelectedTarget = null;
			preview.IsVisible = false;
			if (host != null)
				UpdateGuides(host, screenPoint.Value);
			var dragged = layoutHelper.DockHost;
			ShowFloatPreview(SelectedTarget == null && screenPoint != null && dragged.HasDeferredContent() && dragged.GetWindows().All(x => x.CanFloatResolved));
		}

		private void UpdateGuides(DockHost host, PixelPoint screenPoint)
		{
			var point = host.PointToClient(screenPoint);
			var dragged = layoutHelper.DockHost;
			var container = TreeSearch.HitTestDockGuides(host, point);
			var hostBounds = new Rect(host.Bounds.Size);
			var containerBounds = container is Control control && control.TranslatePoint(default, host) is { } origin ? new Rect(origin, control.Bounds.Size) : default;

			PlaceGuides(outerGuides, host, ((IDockGuideTarget)host).SupportsOuterSideDock(dragged), hostBounds, false);
			PlaceGuides(innerGuides, container, container != null, containerBounds, true);
			foreach (var guide in innerGuides)
				guide.IsVisible = guide.IsVisible && (guide.Side == null ? container.SupportsAttach(dragged) : container.SupportsInnerSideDock(dragged));

			foreach (var guide in outerGuides.Concat(innerGuides))
			{
				var hit = guide.IsVisible ? guide.HitTest(point - new Point(Canvas.GetLeft(guide), Canvas.GetTop(guide))) : null;
				guide.IsSelected = hit != null;
				if (hit != null && SelectedTarget == null)
				{
					SelectedTarget = hit;
					preview.Geometry = new RectangleGeometry(GetPreviewBounds(guide.IsInner ? containerBounds : hostBounds, hit.Side, dragged.GetFloatingWindowSize()));
					preview.IsVisible = true;
				}
			}
		}

		/// <summary>Gets the floating host under the pointer, or else the site's primary host if it is under the pointer.</summary>
		private DockHost FindHost(PixelPoint screenPoint)
		{
			bool Contains(DockHost host) => host.IsEffectivelyVisible && new Rect(host.Bounds.Size).Contains(host.PointToClient(screenPoint));
			var dragged = layoutHelper.DockHost;
			return dockSite.GetFloatingDockHostsEnumerable().Reverse().FirstOrDefault(x => x != dragged && x.IsFloatingWindowShown && Contains(x))
				?? (dockSite.PrimaryDockHost is { } primary && Contains(primary) ? primary : null);
		}

		/// <summary>Shows the guides over the host, or closes them.</summary>
		private void ShowGuides(DockHost host)
		{
			if (host == targetHost)
				return;
			popup?.Close();
			popup = null;
			targetHost = host;
			if (host != null)
			{
				popup = new DockingOverlayPopup(host, guidePanel, false, true, true);
				popup.ShowDrag();
			}
		}

		/// <summary>Shows, at the location and size that the held back windows take when they float, where they float; or hides that.</summary>
		private void ShowFloatPreview(bool isVisible)
		{
			if (!isVisible)
			{
				floatPopup?.Close();
				floatPopup = null;
				return;
			}
			// An overlay of the site whose padding (negative inside the site) gives it the place and size of the floating window
			var dragged = layoutHelper.DockHost;
			var bounds = new Rect(dragged.GetFloatingWindowLocation() ?? default, dragged.GetFloatingWindowSize());
			var padding = new Thickness(-bounds.X, -bounds.Y, bounds.Right - dockSite.Bounds.Width, bounds.Bottom - dockSite.Bounds.Height);
			if (floatPopup == null)
			{
				floatPopup = new DockingOverlayPopup(dockSite, floatPreview, false, true, true) { PopupPadding = padding };
				floatPopup.ShowDrag();
			}
			floatPopup.PopupPadding = padding;
			floatPopup.UpdateDragPosition();
		}

		/// <summary>Places the outer guides at the sides of the bounds, or the inner guides as a cross at their center.</summary>
		private static void PlaceGuides(DockGuideBase[] guides, IDockTarget target, bool isVisible, Rect bounds, bool isCross)
		{
			foreach (var guide in guides)
			{
				guide.Target = target;
				guide.IsVisible = isVisible;
				var center = bounds.Center - new Point(GuideSize / 2, GuideSize / 2);
				var offset = isCross ? GuideSize + GuideMargin / 2 : 0;
				var position = guide.Side switch
				{
					Dock.Left => new Point(isCross ? center.X - offset : bounds.X + GuideMargin, center.Y),
					Dock.Top => new Point(center.X, isCross ? center.Y - offset : bounds.Y + GuideMargin),
					Dock.Right => new Point(isCross ? center.X + offset : bounds.Right - GuideMargin - GuideSize, center.Y),
					Dock.Bottom => new Point(center.X, isCross ? center.Y + offset : bounds.Bottom - GuideMargin - GuideSize),
					_ => center,
				};
				Canvas.SetLeft(guide, position.X);
				Canvas.SetTop(guide, position.Y);
			}
		}

		/// <summary>Gets the area that a window of the size takes when docked at the side of the bounds, at most half of them; all of them for no side.</summary>
		private static Rect GetPreviewBounds(Rect bounds, Dock? side, Size size)
		{
			var width = Math.Min(size.Width, bounds.Width / 2);
			var height = Math.Min(size.Height, bounds.Height / 2);
			return side switch
			{
				Dock.Left => bounds.WithWidth(width),
				Dock.Top => bounds.WithHeight(height),
				Dock.Right => new Rect(bounds.Right - width, bounds.Y, width, bounds.Height),
				Dock.Bottom => new Rect(bounds.X, bounds.Bottom - height, bounds.Width, height),
				_ => bounds,
			};
		}
	}
}
