using Avalonia;
using QuaneniaSoftware.UI.Avalonia.Serialization;
using System.Xml.Serialization;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Serialization
{
	/// <summary>Represents the serialized <see cref="Workspace" /> object.</summary>
	[System.Xml.Serialization.XmlTypeAttribute("Workspace")]
	public class XmlWorkspace : XmlDockingObject
	{
		private XmlObjectBase content;
		
		/// <summary>Gets or sets the content.</summary>
		[XmlElement("Content")]
		public XmlObjectBase Content
		{
			get => this.content;
			set => this.content = value;
		}
	}
}
