using Avalonia;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Serialization
{
	/// <summary>Represents the serialized <see cref="ToolWindowReference" /> object.</summary>
	[System.Xml.Serialization.XmlTypeAttribute("ToolWindowReference")]
	public class XmlToolWindowReference : XmlDockingWindowReference
	{
	}
}
