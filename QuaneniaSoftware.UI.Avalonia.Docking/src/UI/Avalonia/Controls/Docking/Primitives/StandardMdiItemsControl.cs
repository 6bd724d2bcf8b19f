/*
 * Creates a StandardMdiWindowControl container for each item and, when the item is a
 * DockingWindow, binds the container's frame properties (title, icon, buttons, bounds, state) to
 * that window's properties. The owning StandardMdiHost supplies the maximized-frame visibility
 * binding, the initial z-order, and the container's ControlHost. Clearing a container clears the
 * same properties and the DataContext, so a reused container carries nothing over from its
 * previous item.
 */
namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

using global::Avalonia;
using global::Avalonia.Controls;
using global::Avalonia.Data;
using global::Avalonia.Data.Converters;
using global::Avalonia.VisualTree;

/// <summary>
/// Represents the items control used by <see cref="StandardMdiHost"/>.
/// </summary>
public class StandardMdiItemsControl : ItemsControl {
	
	/// <summary>
	/// Prefers the templated parent and only walks the visual ancestors when that is not a
	/// StandardMdiHost; returns null when neither is one.
	/// </summary>
	private StandardMdiHost? GetControlHost() {
		return this.TemplatedParent as StandardMdiHost ?? this.FindAncestorOfType<StandardMdiHost>();
	}

	/// <inheritdoc/>
	protected override void ClearContainerForItemOverride(Control container) {
		// Unhook from control-specific properties
		if (container is StandardMdiWindowControl sdCH) {
			// The properties cleared below are the ones bound in PrepareContainerForItemOverride,
			// so a property bound there needs clearing here as well.
			sdCH.ControlHost = null;
			
			sdCH.ClearValue(WindowControl.IconProperty);
			sdCH.ClearValue(WindowControl.IconTemplateProperty);
			sdCH.ClearValue(WindowControl.IsCloseButtonAllowedProperty);
			sdCH.ClearValue(WindowControl.IsMaximizeButtonAllowedProperty);
			sdCH.ClearValue(WindowControl.IsMaximizedFrameVisibleProperty);
			sdCH.ClearValue(WindowControl.IsMinimizeButtonAllowedProperty);
			sdCH.ClearValue(WindowControl.IsRestoreButtonAllowedProperty);
			sdCH.ClearValue(WindowControl.RestoredBoundsProperty);
			sdCH.ClearValue(WindowControl.TitleProperty);
			sdCH.ClearValue(WindowControl.WindowStateProperty);
			
			sdCH.ClearValue(StandardMdiWindowControl.ContextContentProperty);
			sdCH.ClearValue(StandardMdiWindowControl.ContextContentTemplateProperty);
			sdCH.ClearValue(StandardMdiWindowControl.IsReadOnlyProperty);
		}
		// DataContext is assigned to every container during preparation, whatever its type, so it
		// is cleared for every container too.
		container.DataContext = null;
		
		base.ClearContainerForItemOverride(container);
	}
	
	/// <inheritdoc/>
	protected override Control CreateContainerForItemOverride(object? item, int index, object? recycleKey) {
		return new StandardMdiWindowControl();
	}
	
	/// <inheritdoc/>
	protected override bool NeedsContainerOverride(object? item, int index, out object? recycleKey) {
		// NeedsContainer<T> reports that no container is needed when the item is already a
		// StandardMdiWindowControl, so such an item is used as its own container.
		return NeedsContainer<StandardMdiWindowControl>(item, out recycleKey);
	}
	
	/// <inheritdoc/>
	protected override void PrepareContainerForItemOverride(Control container, object? item, int index) {
		base.PrepareContainerForItemOverride(container, item, index);
		
		// Set before the type checks, so items that are not DockingWindow instances still become
		// the container's DataContext.
		container.DataContext = item;

		if (container is StandardMdiWindowControl sdCH) {
			if (item is DockingWindow dw) {
				// Specify the parent control host
				sdCH.ControlHost = this.GetControlHost();

				// Bind to item properties
				sdCH
					.BindToProperty(
						StandardMdiWindowControl.ContextContentProperty,
						dw,
						StyledElement.DataContextProperty,
						converter: new NonVisualConverter()
					);
				sdCH
					.BindToProperty(
						StandardMdiWindowControl.ContextContentTemplateProperty,
						dw,
						DockingWindow.StandardMdiTitleBarContextContentTemplateProperty
					);
				sdCH.BindToProperty(
					WindowControl.IconProperty,
					dw,
					DockingWindow.IconProperty
				);
				sdCH.BindToProperty(
					WindowControl.IconTemplateProperty,
					dw,
					DockingWindow.IconTemplateProperty
				);
				sdCH.BindToProperty(
					WindowControl.IsCloseButtonAllowedProperty,
					dw,
					DockingWindow.CanCloseResolvedProperty
				);
				sdCH.BindToProperty(
					WindowControl.IsMaximizeButtonAllowedProperty,
					dw,
					DockingWindow.CanStandardMdiMaximizeResolvedProperty
				);
				sdCH.BindToProperty(
					WindowControl.IsMinimizeButtonAllowedProperty,
					dw,
					DockingWindow.CanStandardMdiMinimizeResolvedProperty
				);
				// Restore is allowed when either maximize or minimize is allowed; for example,
				// maximize false and minimize true gives true.
				sdCH.Bind(
					WindowControl.IsRestoreButtonAllowedProperty,
					new MultiBinding {
						Mode = BindingMode.OneWay,
						Converter = BoolConverters.Or,
						Bindings = {
							new Binding { Source = dw, Path = DockingWindow.CanStandardMdiMaximizeResolvedProperty.Name },
							new Binding { Source = dw, Path = DockingWindow.CanStandardMdiMinimizeResolvedProperty.Name },
						},
					}
				);
				// Two-way, so bounds changed on the container are written back to the
				// DockingWindow's StandardMdiBounds.
				sdCH.BindToProperty(
					WindowControl.RestoredBoundsProperty,
					dw,
					DockingWindow.StandardMdiBoundsProperty,
					BindingMode.TwoWay
				);
				sdCH.BindToProperty(
					WindowControl.TitleProperty,
					dw,
					DockingWindow.TitleProperty
				);
				// Two-way, so maximizing or minimizing through the container updates the
				// DockingWindow's StandardMdiWindowState.
				sdCH.BindToProperty(
					WindowControl.WindowStateProperty,
					dw,
					DockingWindow.StandardMdiWindowStateProperty,
					BindingMode.TwoWay
				);

				// Optional bindings
				if (dw is DocumentWindow) {
					sdCH.BindToProperty(
						StandardMdiWindowControl.IsReadOnlyProperty,
						dw,
						DocumentWindow.IsReadOnlyProperty
					);
				}

				// The maximized-frame binding, the size from stored bounds and the z-order all
				// depend on a host, so none of them is set when no host is found.
				if (sdCH.ControlHost is { } controlHost) {

					sdCH.BindToProperty(
						WindowControl.IsMaximizedFrameVisibleProperty,
						controlHost,
						StandardMdiHost.AreMaximizedWindowFramesVisibleProperty
					);

					// Stored bounds set an explicit Width and Height only when the window is not
					// maximized, the bounds are not the default Rect, and SizeToContentModes lacks
					// the StandardMdi flag; otherwise the container keeps its measured size.
					if (sdCH.WindowState != WindowState.Maximized) {
						var storedBounds = dw.StandardMdiBounds;
						if (storedBounds != default) {
							if ((dw.SizeToContentModes & SizeToContentModes.StandardMdi) != SizeToContentModes.StandardMdi) {
								sdCH.Width = storedBounds.Width;
								sdCH.Height = storedBounds.Height;
							}
						}
					}
					
					// The host hands out the z-order for this window, and the panel draws the
					// container at that level.
					sdCH.ZIndex = controlHost.GetNextZIndex(dw);
				}
			}

		}
	}
}
