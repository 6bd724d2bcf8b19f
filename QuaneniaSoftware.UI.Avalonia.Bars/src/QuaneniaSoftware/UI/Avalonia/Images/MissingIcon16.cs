using Avalonia;
using Avalonia.Media;

namespace QuaneniaSoftware.UI.Avalonia.Images;

/// <summary>
/// Represents the small (16x16) image shown in place of an icon that a bar item lacks: a dashed square.
/// </summary>
public class MissingIcon16 : DrawingImage {
	/// <summary>
	/// Initializes a new instance of the <see cref="MissingIcon16"/> class.
	/// </summary>
	public MissingIcon16() : this(16) {
	}

	/// <summary>
	/// Initializes a new instance of the class with the image drawn at the specified size.
	/// </summary>
	/// <param name="size">The width and height of the image.</param>
	protected MissingIcon16(double size) {
		var pen = new Pen(Brushes.Gray, 1, new DashStyle(new double[] { 2, 2 }, 0));
		this.Drawing = new GeometryDrawing {
			Pen = pen,
			Geometry = new RectangleGeometry(new Rect(0.5, 0.5, size - 1, size - 1)),
		};
	}
}
