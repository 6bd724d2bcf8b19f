using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using QuaneniaSoftware.UI.Avalonia.Serialization;
using global::Avalonia;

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

		/// <summary>Gets or sets the size of the container when docked.</summary>
		[XmlIgnore]
		public Size DockedSize { get; set; } = new Size(200, 200);

		/// <summary>Gets or sets the unique identifier of the selected window.</summary>
		[XmlAttribute]
		public Guid SelectedWindowUniqueId { get; set; }

		/// <summary>Deserializes to the specified object.</summary>
		/// <param name="obj">The object to deserialize to.</param>
		internal override void Deserialize(AvaloniaObject obj)
		{
			if (obj is null)
				throw new ArgumentNullException(nameof(obj));
			if (!(obj is DockingWindowContainerBase objTyped))
				throw new ArgumentException("Object must be of type DockingWindowContainerBase");

			// Deserialize base
			base.Deserialize(obj);

			// Deserialize the docked size and the selection, once the windows are in the container
			objTyped.DockedSize = this.DockedSize;
			if (objTyped.WindowsCore.FirstOrDefault(x => x.UniqueId == this.SelectedWindowUniqueId) is { } selectedWindow)
				objTyped.SelectedWindow = selectedWindow;
		}

		/// <summary>Serializes from the specified object.</summary>
		/// <param name="obj">The object to serialize from.</param>
		internal override void Serialize(AvaloniaObject obj)
		{
			if (obj is null)
				throw new ArgumentNullException(nameof(obj));
			if (!(obj is DockingWindowContainerBase objTyped))
				throw new ArgumentException("Object must be of type DockingWindowContainerBase");

			// Serialize base
			base.Serialize(obj);

			// Serialize the docked size and the selection
			this.DockedSize = objTyped.DockedSize;
			this.SelectedWindowUniqueId = objTyped.SelectedWindow?.UniqueId ?? Guid.Empty;
		}
	}
}
