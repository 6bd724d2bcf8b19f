using Avalonia;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Serialization
{
	/// <summary>Represents the serialized <see cref="ToolWindow" /> object.</summary>
	[System.Xml.Serialization.XmlTypeAttribute("ToolWindow")]
	public class XmlToolWindow : XmlDockingWindow
	{
		/// <summary>Gets or sets the size of the container automatically opened when auto hidden.</summary>
		[System.Xml.Serialization.XmlIgnore]
		public global::Avalonia.Size ContainerAutoHideSize { get; set; } = new global::Avalonia.Size(200, 200);

		/// <summary>Deserializes to the specified object.</summary>
		/// <param name="obj">The object to deserialize to.</param>
		internal override void Deserialize(AvaloniaObject obj)
		{
			if (obj is null)
				throw new System.ArgumentNullException(nameof(obj));
			if (!(obj is ToolWindow objTyped))
				throw new System.ArgumentException("Object must be of type ToolWindow");

			// Deserialize base
			base.Deserialize(obj);

			// Deserialize ContainerAutoHideSize
			objTyped.ContainerAutoHideSize = this.ContainerAutoHideSize;
		}

		/// <summary>Serializes from the specified object.</summary>
		/// <param name="obj">The object to serialize from.</param>
		internal override void Serialize(AvaloniaObject obj)
		{
			if (obj is null)
				throw new System.ArgumentNullException(nameof(obj));
			if (!(obj is ToolWindow objTyped))
				throw new System.ArgumentException("Object must be of type ToolWindow");

			// Serialize base
			base.Serialize(obj);

			// Serialize ContainerAutoHideSize
			this.ContainerAutoHideSize = objTyped.GetContainerAutoHideSize();
		}
	}
}
