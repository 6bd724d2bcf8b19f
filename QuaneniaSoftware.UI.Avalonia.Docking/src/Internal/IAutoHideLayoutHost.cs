namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Defines a host that lays out again after an auto-hide container inside it was resized.
	/// </summary>
	internal interface IAutoHideLayoutHost
	{
		/// <summary>Lays out the host again.</summary>
		void UpdateLayoutAfterAutoHideResize();
	}
}
