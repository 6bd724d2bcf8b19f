namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Serialization
{
	/// <summary>Represents the serialized <see cref="ToolWindowContainer" /> object.</summary>
	[System.Xml.Serialization.XmlTypeAttribute("ToolWindowContainer")]
	public class XmlToolWindowContainer : XmlDockingWindowContainer
	{
	}
}
