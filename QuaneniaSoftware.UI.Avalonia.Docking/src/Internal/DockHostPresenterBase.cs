/*
 * Serves as a base class for presenters that show a dock host. It wires the host's state, layout,
 * change, attach, detach and update notifications to hooks that subclasses implement. Setting
 * DockHost moves all six subscriptions from the old host to the new one. The static
 * ConstrainToBounds helper shifts a rectangle so that part of it stays inside the given bounds.
 */
using System;
using QuaneniaSoftware.Logging;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;
using Avalonia;
using Avalonia.Controls;

namespace QuaneniaSoftware.Internal;

internal abstract class DockHostPresenterBase : ExternalDockHostPresenter
{
	private DockHost currentDockHost;

	protected internal readonly Logger logger;

	public DockHost DockHost
	{
		get
		{
			return currentDockHost;
		}
		protected set
		{
			// Returning early when the host is unchanged stops the same handlers from being
			// subscribed twice to one host.
			if (currentDockHost == value)
			{
				return;
			}
			if (currentDockHost != null)
			{
				// Handlers are removed from the old host before the field changes, so a replaced
				// host no longer calls into this presenter.
				currentDockHost.RemoveStateChangedHandler(HandleDockHostStateChanged);
				currentDockHost.RemoveLayoutChangedHandler(HandleDockHostLayoutChanged);
				currentDockHost.DockHostChanged -= HandleDockHostChanged;
				currentDockHost.RemoveAttachedHandler(HandleDockHostAttached);
				currentDockHost.RemoveDetachedHandler(HandleDockHostDetached);
				currentDockHost.RemoveUpdatedHandler(HandleDockHostUpdated);
			}
			currentDockHost = value;
			if (currentDockHost != null)
			{
				currentDockHost.AddStateChangedHandler(HandleDockHostStateChanged);
				currentDockHost.AddLayoutChangedHandler(HandleDockHostLayoutChanged);
				currentDockHost.DockHostChanged += HandleDockHostChanged;
				currentDockHost.AddAttachedHandler(HandleDockHostAttached);
				currentDockHost.AddDetachedHandler(HandleDockHostDetached);
				currentDockHost.AddUpdatedHandler(HandleDockHostUpdated);
			}
		}
	}

	public DockSite DockSite => DockHost?.DockSite;

	public virtual Window HostWindow
	{
		get
		{
			return null;
		}
	}

	public virtual FloatingWindowControl FloatingWindow
	{
		get
		{
			return null;
		}
	}

	protected DockHostPresenterBase(DockHost dockHost)
	{
		// The logger is named after the concrete subclass type. A null host throws before any
		// handler is attached.
		logger = LoggerFactory.DefaultInstance.CreateLogger(GetType());
		DockHost = dockHost ?? throw new ArgumentNullException("dockHost");
	}

	public static Rect ConstrainToBounds(Rect rect, Rect bounds, double minVisibleSize)
	{
		// Bounds with zero or negative width or height leave the rectangle unchanged. Otherwise at
		// least minVisibleSize units, raised to 20 if smaller, stay inside each edge. A rectangle
		// lying wholly outside an edge is moved so that its far edge lines up with that bound.
		if (bounds.Width > 0.0 && bounds.Height > 0.0)
		{
			minVisibleSize = Math.Max(20.0, minVisibleSize);
			if (rect.Right > bounds.Right)
			{
				if (rect.Left < bounds.Right)
				{
					if (rect.Left + minVisibleSize > bounds.Right)
					{
						// Example: bounds 0–1000, rectangle X 990, width 200, minimum 20. Right is
						// 1190, which overflows, and 990 + 20 exceeds 1000, so X shifts by 1000 −
						// 990 − 20 = −10 to 980, leaving 20 units visible.
						rect = rect.WithX(rect.X + (bounds.Right - rect.Left - minVisibleSize));
					}
				}
				else
				{
					rect = rect.WithX(rect.X + (bounds.Right - rect.Right));
				}
			}
			// The left check sees the rectangle as already moved by the right check. The vertical
			// checks below follow the same pattern for bottom, then top.
			if (rect.Left < bounds.Left)
			{
				if (rect.Right > bounds.Left)
				{
					if (rect.Right - minVisibleSize < bounds.Left)
					{
						rect = rect.WithX(rect.X + (bounds.Left - rect.Right + minVisibleSize));
					}
				}
				else
				{
					rect = rect.WithX(rect.X + (bounds.Left - rect.Left));
				}
			}
			if (rect.Bottom > bounds.Bottom)
			{
				if (rect.Top < bounds.Bottom)
				{
					if (rect.Top + minVisibleSize > bounds.Bottom)
					{
						rect = rect.WithY(rect.Y + (bounds.Bottom - rect.Top - minVisibleSize));
					}
				}
				else
				{
					rect = rect.WithY(rect.Y + (bounds.Bottom - rect.Bottom));
				}
			}
			if (rect.Top < bounds.Top)
			{
				if (rect.Bottom > bounds.Top)
				{
					if (rect.Bottom - minVisibleSize < bounds.Top)
					{
						rect = rect.WithY(rect.Y + (bounds.Top - rect.Bottom + minVisibleSize));
					}
				}
				else
				{
					rect = rect.WithY(rect.Y + (bounds.Top - rect.Top));
				}
			}
		}
		return rect;
	}

	protected abstract void Initialize();

	public abstract void Refresh();

	protected abstract void OnDockHostLayoutChanged();

	protected abstract void OnDockHostChanged(DockHostChangedEventArgs e);

	protected abstract void OnDockHostDetached();

	protected abstract void OnDockHostAttached();

	protected abstract void OnDockHostUpdated();

	public abstract void Close(bool immediate, bool restoreFocus, bool raiseEvents);

	protected abstract void UpdatePlacement();

	/// <summary>
	/// This hook is optional with an empty default, while the other notification hooks are abstract
	/// and must be overridden.
	/// </summary>
	protected virtual void OnDockHostStateChanged()
	{
	}

	/// <summary>
	/// Each private handler drops its sender and arguments and calls its hook, except the
	/// host-changed handler, which passes its event arguments on.
	/// </summary>
	private void HandleDockHostStateChanged(object? sender, EventArgs e)
	{
		OnDockHostStateChanged();
	}

	private void HandleDockHostLayoutChanged(object? sender, EventArgs e)
	{
		OnDockHostLayoutChanged();
	}

	private void HandleDockHostChanged(object? sender, DockHostChangedEventArgs e)
	{
		OnDockHostChanged(e);
	}

	private void HandleDockHostAttached(object? sender, EventArgs e)
	{
		OnDockHostAttached();
	}

	private void HandleDockHostDetached(object? sender, EventArgs e)
	{
		OnDockHostDetached();
	}

	private void HandleDockHostUpdated(object? sender, EventArgs e)
	{
		OnDockHostUpdated();
	}
}
