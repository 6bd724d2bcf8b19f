namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Specifies why a docking window is closed.
	/// </summary>
	internal enum CloseReason
	{
		/// <summary>A regular close.</summary>
		Undefined,

		/// <summary>The window is closed because it is destroyed.</summary>
		Destroy,
	}
}
