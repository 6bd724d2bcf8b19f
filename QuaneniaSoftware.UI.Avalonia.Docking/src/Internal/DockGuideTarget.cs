/*
 * Treats a dock guide, a drop target and an optional side as one value, so that equal combinations
 * compare and hash alike.
 */
using System;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;
using Avalonia.Controls;

namespace QuaneniaSoftware.Internal;

internal class DockGuideTarget
{
	private readonly DockGuideBase dockGuide;

	private readonly Dock? side;

	private readonly IDockGuideTarget target;

	public DockGuideBase DockGuide => dockGuide;

	public Dock? Side => side;

	public IDockGuideTarget Target => target;

	public DockGuideTarget(DockGuideBase dockGuide, IDockGuideTarget target, Dock? side)
	{
		this.dockGuide = dockGuide;
		this.target = target ?? throw new ArgumentNullException("target");
		this.side = side;
	}

	public override bool Equals(object? obj)
	{
		if (!(obj is DockGuideTarget other))
		{
			return false;
		}
		if (DockGuide == other.DockGuide && Target == other.Target)
		{
			Dock? dock = Side;
			Dock? otherDock = other.Side;
			// Comparing default values alone would treat a missing side as equal to the enum's
			// default member, so the HasValue check keeps null equal only to null.
			if (dock.GetValueOrDefault() == otherDock.GetValueOrDefault())
			{
				return dock.HasValue == otherDock.HasValue;
			}
			return false;
		}
		return false;
	}

	public override int GetHashCode()
	{
		// The dock guide is left out of the hash. Equal objects still hash alike, because the hash
		// uses only target and side and Equals compares both of them.
		int hashCode = Target.GetHashCode();
		if (Side.HasValue)
		{
			hashCode = HashCode.Combine(hashCode, Side.GetHashCode());
		}
		return hashCode;
	}
}
