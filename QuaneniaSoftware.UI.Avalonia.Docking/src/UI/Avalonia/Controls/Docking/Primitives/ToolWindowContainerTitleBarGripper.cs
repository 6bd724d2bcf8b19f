namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

using QuaneniaSoftware.UI.Avalonia;
using global::Avalonia;
using global::Avalonia.Controls;
using global::Avalonia.Controls.Documents;
using global::Avalonia.Media;

/// <summary>
/// A decorator that displays a gripper for a <see cref="ToolWindowContainerTitleBar"/>.
/// </summary>
public class ToolWindowContainerTitleBarGripper : Decorator {

	/// <summary>
	/// Identifies the <c>ForegroundProperty</c> styled property.
	/// </summary>
	public static readonly AttachedProperty<IBrush> ForegroundProperty;

	/// <summary>
	/// Initializes static members of the <see cref="ToolWindowContainerTitleBarGripper"/> class.
	/// </summary>
	static ToolWindowContainerTitleBarGripper() {
		// Sharing TextElement.ForegroundProperty lets a foreground set through text styling reach
		// the gripper.
		ForegroundProperty = TextElement.ForegroundProperty.AddOwner<ToolWindowContainerTitleBarGripper>();
		// A new foreground redraws the dots.
		AffectsRender<ToolWindowContainerTitleBarGripper>(TextElement.ForegroundProperty);
		// With a null default, nothing is drawn until a brush is supplied, because Render skips a
		// null foreground.
		TextElement.ForegroundProperty.OverrideDefaultValue(typeof(ToolWindowContainerTitleBarGripper), null);
	}

	private GeometryGroup gripperGeometryGroup;

	/// <summary>
	/// Gets a brush that describes the foreground color.
	/// </summary>
	/// <value>A brush that describes the foreground color.</value>
	public IBrush Foreground
		=> this.GetValue(ForegroundProperty);

	/// <summary>
	/// Gets the geometry group for rendering a gripper.
	/// </summary>
	/// <value>The geometry group.</value>
	private GeometryGroup GripperGeometryGroup {
		// The geometry is built on first use and reused for every render of this instance.
		get {
			if (this.gripperGeometryGroup is null) {
				var geometryGroup = new GeometryGroup();
				// Three 1x1 dots at (0,0), (2,2) and (0,4) form one 4x5 tile.
				geometryGroup.Children.Add(new RectangleGeometry(new Rect(0, 0, 1, 1)) { });
				geometryGroup.Children.Add(new RectangleGeometry(new Rect(2, 2, 1, 1)) { });
				geometryGroup.Children.Add(new RectangleGeometry(new Rect(0, 4, 1, 1)) { });
				this.gripperGeometryGroup = geometryGroup;
			}

			return this.gripperGeometryGroup;
		}
	}

	/// <summary>
	/// Renders the decorator content.
	/// </summary>
	/// <param name="context">The drawing context.</param>
	public override void Render(DrawingContext context) {
		var foreground = this.Foreground;
		if (foreground is not null) {
			var geometry = this.GripperGeometryGroup;
			var drawingBrush = new DrawingBrush(new GeometryDrawing {
				Brush = foreground,
				Geometry = geometry,
			}) {
				// The 4x5 tile repeats across the whole area. Bounds of 20x10 hold 5x2 tiles, or
				// 30 dots.
				TileMode = TileMode.Tile,
				SourceRect = new RelativeRect(new Rect(0, 0, 4, 5), RelativeUnit.Absolute),
				DestinationRect = new RelativeRect(new Rect(0, 0, 4, 5), RelativeUnit.Absolute),
			};
			// The tiled brush fills the full size of the control.
			context.DrawRectangle(drawingBrush, null, new Rect(this.Bounds.Size));
		}
	}
}
