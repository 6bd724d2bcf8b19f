using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

/// <summary>
/// Represents a visual that serves as guide indicating where drag operations will cause docking to occur.
/// </summary>
public abstract class DockGuideBase : ContentControl
{
	/// <summary>
	/// Identifies the <see cref="IsSelected"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<bool> IsSelectedProperty = AvaloniaProperty.Register<DockGuideBase, bool>(
		nameof(IsSelected),
		defaultValue: false);

	private IDockTarget target;

	/// <summary>
	/// Gets a value indicating whether the guide represents an inner guide.
	/// </summary>
	/// <value>
	/// <c>true</c> if the guide represents an inner guide; otherwise, <c>false</c>.
	/// </value>
	public abstract bool IsInner { get; }

	/// <summary>
	/// Gets a value indicating whether the guide represents an outer guide of a specific side.
	/// </summary>
	/// <returns>
	/// <c>true</c> if the guide represents an outer guide of a specific side; otherwise, <c>false</c>.
	/// </returns>
	public abstract Dock? Side { get; }

	/// <summary>
	/// Returns an <see cref="DockGuideTarget"/> instance if the point relative to this guide lies within the guide; otherwise, <c>null</c>.
	/// </summary>
	/// <param name="pt">The point.</param>
	/// <returns>
	/// An <see cref="DockGuideTarget"/> instance if the point relative to this guide lies within the guide;
	/// otherwise, <c>null</c>.
	/// </returns>
	internal DockGuideTarget? HitTest(Point pt)
	{
		// A target that is not an IDockGuideTarget, including a null target, makes every point a
		// miss, even one inside the guide's bounds.
		if (Target is not IDockGuideTarget dockTarget)
			return default;

		// The point must be in this guide's own coordinates. The rectangle starts at the origin
		// and takes only the size, so the guide's offset within its parent plays no part.
		if (new Rect(default, this.Bounds.Size).Contains(pt))
			return new DockGuideTarget(this, dockTarget, Side);

		return default;
	}

	/// <summary>
	/// Gets or sets a value indicating whether the guide is selected.
	/// </summary>
	/// <returns>
	/// <c>true</c> if the guide is selected; otherwise, <c>false</c>.
	/// </returns>
	public bool IsSelected
	{
		get => this.GetValue(IsSelectedProperty);
		set => this.SetValue(IsSelectedProperty, value);
	}

	/// <inheritdoc/>
	protected override AutomationPeer OnCreateAutomationPeer() => new DockGuideBaseAutomationPeer(this);

	/// <summary>
	/// Gets the target with which this guide is associated.
	/// </summary>
	/// <value>The target with which this guide is associated.</value>
	public IDockTarget Target
	{
		get => target;
		// Only this assembly can assign the target; until it does, the target is null and HitTest
		// always returns null.
		internal set => target = value;
	}
}
