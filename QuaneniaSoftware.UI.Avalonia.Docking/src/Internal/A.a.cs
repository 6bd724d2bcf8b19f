using System;
using System.Collections;
using System.Collections.Generic;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Threading;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;
using System.Linq;
using Avalonia;
using Avalonia.VisualTree;
using System.Diagnostics;

namespace QuaneniaSoftware.Internal
{
	#region IDockTarget Interfaces

	/// <summary>
	/// Defines an interface that provides drop target capabilities.
	/// </summary>
	internal interface IDockDragHandler
	{
		/// <summary>
		/// Occurs when an item is dragged into the client's bounds.
		/// </summary>
		/// <param name="p">The pointer position in client coordinates.</param>
		void OnDragEntered(Point p);

		/// <summary>
		/// Occurs when an item is dragged over the client's bounds.
		/// </summary>
		/// <param name="p">The pointer position in client coordinates.</param>
		void OnDragMoved(Point p);

		/// <summary>
		/// Occurs after an item is dragged out of the client's bounds.
		/// </summary>
		/// <param name="p">The pointer position in client coordinates.</param>
		void OnDragLeft(Point p);

		/// <summary>
		/// Returns the control that serves as this drop target.
		/// </summary>
		/// <returns>The control that serves as this drop target.</returns>
		Control GetDragTargetControl();
	}

	/// <summary>
	/// A floating dock host that can be moved on screen and can hand out its window. The offset
	/// moves the window relative to where it is, in screen pixels, rather than giving an absolute
	/// position.
	/// </summary>
	internal interface IFloatingDockHost : IDockHostOwner
	{
		/// <summary>
		/// Moves the window by the specified screen coordinate offset.
		/// </summary>
		/// <param name="offset">The screen coordinate offset.</param>
		void UpdateScreenPosition(PixelPoint offset);

		/// <summary>
		/// Returns the window associated with this drop target instance.
		/// </summary>
		/// <returns>The window associated with this drop target instance, if one is available.</returns>
		Window GetOwnerWindow();
	}

	/// <summary>
	/// A guide element lying between ElementBefore and ElementAfter. TranslationOffset shifts it
	/// visually from its original place, and CanVisuallyTranslate sets whether that shift may
	/// happen without updating the DockHost.
	/// </summary>
	internal interface IDockGuideElement : QuaneniaSoftware.UI.Avalonia.Controls.IOrientedElement
	{
		#region Properties

		/// <summary>
		/// Sets whether the element can be translated visually without updating the DockHost.
		/// </summary>
		bool CanVisuallyTranslate { set; }

		/// <summary>
		/// Gets the element that comes directly after the separator.
		/// </summary>
		Control ElementAfter { get; }

		/// <summary>
		/// Gets the element that comes directly before the separator.
		/// </summary>
		Control ElementBefore { get; }

		/// <summary>
		/// Sets whether the separator is in highlighted state.
		/// </summary>
		bool IsHighlighted { set; }

		/// <summary>
		/// Gets or sets the translation offset from its original position.
		/// </summary>
		double TranslationOffset { get; set; }

		#endregion
		#region Methods

		/// <summary>
		/// Gets the bounds of the separator.
		/// </summary>
		Rect GetBounds();

		#endregion
	}

	/// <summary>
	/// A dock target with a tab strip. It combines dock guide support with orientation, and adds
	/// hit tests that tell the tab strip apart from the title bar.
	/// </summary>
	internal interface IDockTabStripTarget : IDockGuideTarget, QuaneniaSoftware.UI.Avalonia.Controls.Docking.IDockTarget, 
		       QuaneniaSoftware.UI.Avalonia.Controls.IOrientedElement
	{
		bool IsOverTabStrip(Point p);

		bool IsOverTitleBar(Point p);

		/// <summary>
		/// Gets the size of the tab panel.
		/// </summary>
		Size TabPanelSize { get; }

		/// <summary>
		/// Gets the placement of the tab strip.
		/// </summary>
		Dock TabStripPlacement { get; }
	}

	/// <summary>
	/// A container of docking windows with a single selection. IsActive is write-only, so
	/// activation cannot be read back through this contract. RemoveWindow reports in its result
	/// whether a removal took place.
	/// </summary>
	internal interface IDockingWindowContainer
	{
		/// <summary>
		/// Gets the DockHost instance.
		/// </summary>
		/// <value>The DockHost instance.</value>
		QuaneniaSoftware.UI.Avalonia.Controls.Docking.DockHost DockHost { get; }

		/// <summary>
		/// Adds or removes active status to the tool window container.
		/// </summary>
		/// <value>
		/// <c>true</c> to add active status; <c>false</c> to remove active status.
		/// </value>
		bool IsActive { set; }

		/// <summary>
		/// Returns a value indicating whether the specified window was removed.
		/// </summary>
		/// <param name="window">The window to query.</param>
		bool RemoveWindow(QuaneniaSoftware.UI.Avalonia.Controls.Docking.DockingWindow window);

		/// <summary>
		/// Gets or sets the selected <see cref="DockingWindow"/>.
		/// </summary>
		QuaneniaSoftware.UI.Avalonia.Controls.Docking.DockingWindow SelectedWindow {
			get;
			set;
		}

		/// <summary>
		/// Returns an enumeration of the <see cref="DockingWindow"/> objects in the list.
		/// </summary>
		/// <returns>An enumeration of the <see cref="DockingWindow"/> objects in the list.</returns>
		IEnumerable<QuaneniaSoftware.UI.Avalonia.Controls.Docking.DockingWindow> Windows { get; }
	}

	#endregion

	#region INodeList Interfaces

	/// <summary>
	/// Child links of the docked layout tree. IDockedContainer builds on it, so docked containers
	/// can be walked recursively.
	/// </summary>
	internal interface ITreeNode
	{
		/// <summary>
		/// Gets the child nodes.
		/// </summary>
		IEnumerable<ITreeNode> ChildNodes { get; }
	}

	#endregion

	/// <summary>
	/// A single rectangle source. The interface does not fix which coordinate space the rectangle
	/// is in.
	/// </summary>
	internal interface IBoundsProvider
	{
		/// <summary>
		/// Gets the bounds of the window guide.
		/// </summary>
		Rect Bounds { get; }
	}

	/// <summary>
	/// Shared base of IFloatingDockHost and IFloatingWindowPointerHandler. SetDockFlags takes the
	/// center, inner and outer switches together, so each call sets all three at once.
	/// </summary>
	internal interface IDockHostOwner
	{
		/// <summary>
		/// Executes a drag complete action.
		/// </summary>
		void Detach();

		/// <summary>
		/// Gets the <see cref="DockHost"/> for which the window guide collection manages window guides.
		/// </summary>
		QuaneniaSoftware.UI.Avalonia.Controls.Docking.DockHost DockHost { get; }

		/// <summary>
		/// Makes the window guide collection visible.
		/// </summary>
		/// <param name="allowCenter">
		/// <see langword="true"/> to allow the center window guide; otherwise, <see langword="false"/>.
		/// </param>
		/// <param name="allowInner">
		/// <see langword="true"/> to allow the inner window guides; otherwise, <see langword="false"/>.
		/// </param>
		/// <param name="allowOuter">
		/// <see langword="true"/> to allow the outer window guides; otherwise, <see langword="false"/>.
		/// </param>
		void SetDockFlags(bool allowCenter, bool allowInner, bool allowOuter);
	}

	/// <summary>
	/// Defines an interface that is implemented by elements that host a collection of DockingWindow objects.
	/// </summary>
	internal interface IDockedContainer : ITreeNode
	{
		/// <summary>
		/// Gets a value indicating whether the host contains any <see cref="DockingWindow"/> objects.
		/// </summary>
		bool ContainsDockingWindows { get; }

		/// <summary>
		/// Gets a value indicating whether the host contains any workspace objects.
		/// </summary>
		bool ContainsWorkspace { get; }

		/// <summary>
		/// Gets or sets the docked size.
		/// </summary>
		Size DockedSize { get; set; }

		/// <summary>
		/// Gets or sets the DockHost to which the object belongs.
		/// </summary>
		QuaneniaSoftware.UI.Avalonia.Controls.Docking.DockHost DockHost { get; set; }

		/// <summary>
		/// Gets the count of visible (not fully hidden) tool window containers.
		/// </summary>
		/// <returns>The count of visible (not fully hidden) tool window containers.</returns>
		int GetVisibleToolWindowContainerCount();

		/// <summary>
		/// Gets the maximum size of the element.
		/// </summary>
		/// <value>The maximum size of the element.</value>
		Size MaxSize { get; }

		/// <summary>
		/// Gets the minimum size of the element.
		/// </summary>
		/// <value>The minimum size of the element.</value>
		Size MinSize { get; }
	}

	/// <summary>
	/// A docking window container that may serve only as a wrapper. IsWrapper tells callers whether
	/// it is one.
	/// </summary>
	internal interface IMdiWrapperContainer : IDockingWindowContainer
	{
		bool IsWrapper { get; }

		IMdiHost MdiHost { get; }
	}

	/// <summary>
	/// A dock target that can show dock guides. The Supports methods answer per guest host, so one
	/// target can accept one host and refuse another.
	/// </summary>
	internal interface IDockGuideTarget : QuaneniaSoftware.UI.Avalonia.Controls.Docking.IDockTarget
	{
		bool HasDockGuides { get; }

		/// <summary>
		/// When true, insertion on this target runs in reverse order.
		/// </summary>
		bool RequiresReverseOrderInsertion { get; }

		/// <summary>
		/// Returns a value indicating if the supplied host supports an attached docked state.
		/// </summary>
		/// <param name="guestHost">The guest host to query.</param>
		bool SupportsAttach(QuaneniaSoftware.UI.Avalonia.Controls.Docking.DockHost guestHost);

		/// <summary>
		/// Returns a value indicating if the supplied host supports an inner side docked state.
		/// </summary>
		/// <param name="guestHost">The guest host to query.</param>
		bool SupportsInnerSideDock(QuaneniaSoftware.UI.Avalonia.Controls.Docking.DockHost guestHost);

		/// <summary>
		/// Returns a value indicating if the supplied host supports an outer side docked state.
		/// </summary>
		/// <param name="guestHost">The guest host to query.</param>
		bool SupportsOuterSideDock(QuaneniaSoftware.UI.Avalonia.Controls.Docking.DockHost guestHost);
	}

	/// <summary>
	/// Host of a breadcrumb trail of layouts within a DockHost. RemoveBreadcrumb drops the
	/// given layout.
	/// </summary>
	internal interface IBreadcrumbHost
	{
		/// <summary>
		/// Gets the DockHost in which the tab strip resides.
		/// </summary>
		QuaneniaSoftware.UI.Avalonia.Controls.Docking.DockHost DockHost { get; }

		/// <summary>
		/// Removes the specified breadcrumb.
		/// </summary>
		/// <param name="documentBreadcrumb">
		/// The <see cref="DockingWindowLayout"/> to remove.
		/// </param>
		void RemoveBreadcrumb(DockingWindowLayout documentBreadcrumb);

		QuaneniaSoftware.UI.Avalonia.Controls.Docking.DockingWindowState State { get; }

	}

	/// <summary>
	/// A single drag operation. It is IDisposable, so whoever starts the session owns it and must
	/// dispose it.
	/// </summary>
	internal interface IDragSession : IDisposable
	{
		bool Canceled { get; }

		/// <summary>
		/// Null when no pointer position is available, so callers must check it before use.
		/// </summary>
		PixelPoint? CurrentPointerScreenPosition { get; }

		/// <summary>
		/// Unlike the pointer position, this is settable, so handlers can reposition the dragged
		/// window. Null means no window position is held.
		/// </summary>
		PixelPoint? CurrentWindowScreenPosition { get; set; }

		/// <summary>
		/// Modifier state as the session reports it.
		/// </summary>
		bool IsCtrlKeyDown { get; }

		bool IsShiftKeyDown { get; }

		/// <summary>
		/// Registers a callback and returns a session, which lets it be chained with OnDragMove.
		/// </summary>
		IDragSession OnDragComplete(Action<IDragSession> callback);

		IDragSession OnDragMove(Action<IDragSession> callback);
	}

	/// <summary>
	/// Pointer-driven counterpart of IFloatingDockHost. Offsets here are logical Point values,
	/// while IFloatingDockHost moves by PixelPoint screen offsets, so the two must not be mixed
	/// without conversion.
	/// </summary>
	internal interface IFloatingWindowPointerHandler : IDockHostOwner
	{
		/// <summary>
		/// Moves by the specified offset.
		/// </summary>
		/// <param name="offset">The offset amount.</param>
		void UpdatePointerPosition(Point offset);

		/// <summary>
		/// Returns the <see cref="FloatingWindowControl"/> instance associated with this drop target instance.
		/// </summary>
		/// <returns>
		/// The <see cref="FloatingWindowControl"/> instance associated with this drop target instance, if one is
		/// available.
		/// </returns>
		FloatingWindowControl GetFloatingWindowControl();
	}
}

namespace QuaneniaSoftware.Properties.Docking
{
	/// <summary>
	/// Defines the names of resource strings in the module.
	/// </summary>
	public enum SRName
	{
		/// <summary>
		/// "Scroll backward"
		/// </summary>
		UIAdvancedTabControlScrollBackwardButtonText,

		/// <summary>
		/// "Scroll forward"
		/// </summary>
		UIAdvancedTabControlScrollForwardButtonText,

		/// <summary>
		/// "Close\tCtrl+F4"
		/// </summary>
		UIAdvancedTabItemCloseButtonText,

		/// <summary>
		/// "Keep Open"
		/// </summary>
		UIAdvancedTabItemKeepOpenButtonText,

		/// <summary>
		/// "Switch to a horizontal layout"
		/// </summary>
		UIAdvancedTabItemToggleLayoutKindButtonText,

		/// <summary>
		/// "Ne&xt Document"
		/// </summary>
		UICommandActivateNextDocumentText,

		/// <summary>
		/// "&Previous Document"
		/// </summary>
		UICommandActivatePreviousDocumentText,

		/// <summary>
		/// "Main/&First Document"
		/// </summary>
		UICommandActivatePrimaryDocumentText,

		/// <summary>
		/// "Close &All\tCtrl+Shift+F4"
		/// </summary>
		UICommandCloseAllDocumentsText,

		/// <summary>
		/// "Close &All"
		/// </summary>
		UICommandCloseAllInContainerText,

		/// <summary>
		/// "Close Ot&hers"
		/// </summary>
		UICommandCloseOthersText,

		/// <summary>
		/// "Close &First Document"
		/// </summary>
		UICommandClosePrimaryDocumentText,

		/// <summary>
		/// "&Close"
		/// </summary>
		UICommandCloseWindowText,

		/// <summary>
		/// "Float &All"
		/// </summary>
		UICommandFloatAllInContainerText,

		/// <summary>
		/// "&Keep Open"
		/// </summary>
		UICommandKeepTabOpenText,

		/// <summary>
		/// "&Dock"
		/// </summary>
		UICommandMakeDockedWindowText,

		/// <summary>
		/// "Document Wi&ndow"
		/// </summary>
		UICommandMakeDocumentWindowText,

		/// <summary>
		/// "Fl&oat"
		/// </summary>
		UICommandMakeFloatingWindowText,

		/// <summary>
		/// "Move to new &horizontal container"
		/// </summary>
		UICommandMoveToNewHorizontalContainerText,

		/// <summary>
		/// "Move to new &vertical container"
		/// </summary>
		UICommandMoveToNewVerticalContainerText,

		/// <summary>
		/// "Move to &next container"
		/// </summary>
		UICommandMoveToNextContainerText,

		/// <summary>
		/// "Move to &previous container"
		/// </summary>
		UICommandMoveToPreviousContainerText,

		/// <summary>
		/// "Move to &main MDI host"
		/// </summary>
		UICommandMoveToPrimaryMdiHostText,

		/// <summary>
		/// "Pi&n Tab"
		/// </summary>
		UICommandPinTabText,

		/// <summary>
		/// "Auto &Hide"
		/// </summary>
		UICommandToggleWindowAutoHideStateText,

		/// <summary>
		/// "Documents"
		/// </summary>
		UIStandardSwitcherDocumentsText,

		/// <summary>
		/// "Tool Windows"
		/// </summary>
		UIStandardSwitcherToolWindowsText,

		/// <summary>
		/// "Close"
		/// </summary>
		UIToolWindowContainerCloseButtonText,

		/// <summary>
		/// "Maximize"
		/// </summary>
		UIToolWindowContainerMaximizeButtonText,

		/// <summary>
		/// "Minimize"
		/// </summary>
		UIToolWindowContainerMinimizeButtonText,

		/// <summary>
		/// "Tab Group Options"
		/// </summary>
		UIToolWindowContainerOptionsButtonText,

		/// <summary>
		/// "Restore"
		/// </summary>
		UIToolWindowContainerRestoreButtonText,

		/// <summary>
		/// "Toggle Auto Hide"
		/// </summary>
		UIToolWindowContainerToggleAutoHideButtonText,
	}
}
