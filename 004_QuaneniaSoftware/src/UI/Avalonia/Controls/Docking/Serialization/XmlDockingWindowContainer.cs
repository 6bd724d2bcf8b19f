using System.Collections.Generic;
using System.Xml.Serialization;
using QuaneniaSoftware.UI.Avalonia.Serialization;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Serialization
{
	/// <summary>
	/// Represents the base class of a serialized docking window container.
	/// </summary>
	public abstract class XmlDockingWindowContainer : XmlDockingObject
	{
		/// <summary>Gets the references to the windows and the breadcrumbs, in order.</summary>
		[XmlElement("Object")]
		public List<XmlObjectBase> Children { get; } = new List<XmlObjectBase>();
	}
}
