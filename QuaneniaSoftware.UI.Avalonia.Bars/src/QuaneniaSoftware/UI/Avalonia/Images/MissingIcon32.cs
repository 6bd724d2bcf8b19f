namespace QuaneniaSoftware.UI.Avalonia.Images;

/// <summary>
/// Represents the large (32x32) image shown in place of an icon that a bar item lacks: a dashed square.
/// </summary>
public class MissingIcon32 : MissingIcon16 {
	/// <summary>
	/// Initializes a new instance of the <see cref="MissingIcon32"/> class.
	/// </summary>
	public MissingIcon32() : base(32) {
	}
}
