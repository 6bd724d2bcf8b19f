namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Specifies how a key tip is aligned vertically to its target.
/// </summary>
public enum KeyTipVerticalAlignment {
	/// <summary>The top edge of the key tip is placed at the top of the target.</summary>
	KeyTipTopAtTargetTop,

	/// <summary>The top edge of the key tip is placed at the center of the target.</summary>
	KeyTipTopAtTargetCenter,

	/// <summary>The top edge of the key tip is placed at the bottom of the target.</summary>
	KeyTipTopAtTargetBottom,

	/// <summary>The center of the key tip is placed at the top of the target.</summary>
	KeyTipCenterAtTargetTop,

	/// <summary>The center of the key tip is placed at the center of the target.</summary>
	KeyTipCenterAtTargetCenter,

	/// <summary>The center of the key tip is placed at the bottom of the target.</summary>
	KeyTipCenterAtTargetBottom,

	/// <summary>The bottom edge of the key tip is placed at the top of the target.</summary>
	KeyTipBottomAtTargetTop,

	/// <summary>The bottom edge of the key tip is placed at the center of the target.</summary>
	KeyTipBottomAtTargetCenter,

	/// <summary>The bottom edge of the key tip is placed at the bottom of the target.</summary>
	KeyTipBottomAtTargetBottom
}
