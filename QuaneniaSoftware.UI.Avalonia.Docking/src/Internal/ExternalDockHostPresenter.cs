namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Represents the base class of the objects that present a dock host outside the dock site.
	/// </summary>
	internal abstract class ExternalDockHostPresenter
	{
	}
}
