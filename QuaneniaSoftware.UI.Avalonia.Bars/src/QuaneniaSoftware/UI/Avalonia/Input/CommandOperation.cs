namespace QuaneniaSoftware.UI.Avalonia.Input;

/// <summary>
/// Specifies the operation with which a command is invoked.
/// </summary>
public enum CommandOperation {
	/// <summary>The command is executed.</summary>
	Execute,

	/// <summary>The effect of the command is previewed.</summary>
	Preview,

	/// <summary>The preview of the command is cancelled.</summary>
	CancelPreview,
}
