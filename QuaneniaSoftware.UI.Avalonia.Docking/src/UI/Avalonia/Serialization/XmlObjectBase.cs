namespace QuaneniaSoftware.UI.Avalonia.Serialization
{
	/// <summary>
	/// Represents the base class of the objects of an XML layout.
	/// </summary>
	public abstract class XmlObjectBase
	{
	}
}
