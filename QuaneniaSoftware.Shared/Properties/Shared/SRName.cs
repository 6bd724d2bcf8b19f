namespace QuaneniaSoftware.Properties.Shared;

/// <summary>
/// Specifies the names of the localized strings that the products share.
/// </summary>
public enum SRName {

	/// <summary>The text of an Abort button: "_Abort".</summary>
	ButtonAbort,

	/// <summary>The text of a Cancel button: "Cancel".</summary>
	ButtonCancel,

	/// <summary>The text of a Close button: "_Close".</summary>
	ButtonClose,

	/// <summary>The text of a Help button: "_Help".</summary>
	ButtonHelp,

	/// <summary>The text of an Ignore button: "_Ignore".</summary>
	ButtonIgnore,

	/// <summary>The text of a No button: "_No".</summary>
	ButtonNo,

	/// <summary>The text of an OK button: "OK".</summary>
	ButtonOK,

	/// <summary>The text of a Retry button: "_Retry".</summary>
	ButtonRetry,

	/// <summary>The text of a Yes button: "_Yes".</summary>
	ButtonYes,

	/// <summary>The title of a message box that shows an error: "Error".</summary>
	RMessageBoxTitleError,

	/// <summary>The title of a message box that shows information: "Information".</summary>
	RMessageBoxTitleInformation,

	/// <summary>The title of a message box that asks a question: "Question".</summary>
	RMessageBoxTitleQuestion,

	/// <summary>The title of a message box that shows a warning: "Warning".</summary>
	RMessageBoxTitleWarning,

	/// <summary>The title of a message box that shows no image: empty, so that the caller falls back to the application title.</summary>
	RMessageBoxTitleNone,

}
