namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Specifies how a key tip is aligned horizontally to its target.
/// </summary>
public enum KeyTipHorizontalAlignment {
	/// <summary>The left edge of the key tip is placed at the left of the target.</summary>
	KeyTipLeftAtTargetLeft,

	/// <summary>The left edge of the key tip is placed at the center of the target.</summary>
	KeyTipLeftAtTargetCenter,

	/// <summary>The left edge of the key tip is placed at the right of the target.</summary>
	KeyTipLeftAtTargetRight,

	/// <summary>The center of the key tip is placed at the left of the target.</summary>
	KeyTipCenterAtTargetLeft,

	/// <summary>The center of the key tip is placed at the center of the target.</summary>
	KeyTipCenterAtTargetCenter,

	/// <summary>The center of the key tip is placed at the right of the target.</summary>
	KeyTipCenterAtTargetRight,

	/// <summary>The right edge of the key tip is placed at the left of the target.</summary>
	KeyTipRightAtTargetLeft,

	/// <summary>The right edge of the key tip is placed at the center of the target.</summary>
	KeyTipRightAtTargetCenter,

	/// <summary>The right edge of the key tip is placed at the right of the target.</summary>
	KeyTipRightAtTargetRight
}
