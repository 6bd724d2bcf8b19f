using System;
using System.Xml.Serialization;
using global::Avalonia;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Serialization
{
	/// <summary>
	/// Represents the base class of a serialized docking window.
	/// </summary>
	public abstract class XmlDockingWindow : XmlDockingObject
	{
		/// <summary>Gets or sets the unique identifier.</summary>
		[XmlAttribute]
		public Guid UniqueId { get; set; }

		/// <summary>Gets or sets the state.</summary>
		[XmlAttribute]
		public DockingWindowState State { get; set; }

		/// <summary>Gets or sets the title.</summary>
		[XmlAttribute]
		public string Title { get; set; }

		internal override void Deserialize(AvaloniaObject obj)
		{
			if (obj is not DockingWindow window)
				throw new ArgumentException("Object must be of type DockingWindow");
			base.Deserialize(obj);
			window.StateCore = State;
			if (UniqueId != Guid.Empty)
				window.UniqueId = UniqueId;
		}

		internal override void Serialize(AvaloniaObject obj)
		{
			if (obj is not DockingWindow window)
				throw new ArgumentException("Object must be of type DockingWindow");
			base.Serialize(obj);
			State = window.StateCore;
			Title = window.Title;
			UniqueId = window.UniqueId;
		}
	}
}
