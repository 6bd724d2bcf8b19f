using QuaneniaSoftware.Internal;
using QuaneniaSoftware.UI.Avalonia.Serialization;
using Avalonia;
using Avalonia.Controls;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Serialization {
	/// <summary>
	/// Provides a container for XmlAutoHideTabStrip objects.
	/// </summary>
	public class XmlAutoHideContainers : XmlObjectBase {
		/// <summary>
		/// Gets the children of the object.
		/// </summary>
		/// <value>
		/// The children of the object.
		/// </value>
		[XmlElement("AutoHideTabStrip")]
		public List<XmlAutoHideTabStrip> Children {
			// Never null, because the list is created with the object and the property has no
			// setter. XmlSerializer therefore adds each AutoHideTabStrip element to this same
			// instance. With XmlElement the items sit directly under the parent, with no wrapper
			// element.
			get {
				return this.children;
			}
		}

		/// <summary>
		/// Backing store for Children
		/// </summary>
		private readonly List<XmlAutoHideTabStrip> children = new List<XmlAutoHideTabStrip>();

	}

	/// <summary>
	/// Provides a container for XmlToolWindowContainer objects.
	/// </summary>
	[XmlType("AutoHideTabStrip")]
	public class XmlAutoHideTabStrip : XmlObjectBase {

		/// <summary>
		/// Gets the children.
		/// </summary>
		/// <value>The children.</value>
		[XmlElement("ToolWindowContainer")]
		public List<XmlToolWindowContainer> Children {
			// Get-only list that XmlSerializer fills in place. ToolWindowContainer elements appear
			// inline, and their order in the XML is the list order.
			get {
				return this.children;
			}
		}

		/// <summary>
		/// Backing store for Children
		/// </summary>
		private readonly List<XmlToolWindowContainer> children = new List<XmlToolWindowContainer>();

		/// <summary>
		/// Gets or sets the placement of the associated tab strip.
		/// </summary>
		/// <value>The placement.</value>
		[XmlAttribute]
		public global::Avalonia.Controls.Dock Placement {
			// Defaults to Dock.Right. XmlSerializer leaves the field alone when the attribute is
			// absent, so a strip without Placement comes back on the right.
			get { return this.placement; }
			set { this.placement = value; }
		}

		/// <summary>
		/// Backing store for Placement
		/// </summary>
		private global::Avalonia.Controls.Dock placement = global::Avalonia.Controls.Dock.Right;

	}

	/// <summary>
	/// Represents a <see cref="DockHost"/> in serialized XML.
	/// </summary>
	/// <remarks>
	/// This class doesn't serialize to XML directly, rather its properties are
	/// explicitly gathered and set from actual <see cref="DockHost"/> instances.
	/// </remarks>
	[XmlType("DockHost")]
	public class XmlDockHost : XmlDockingObject {

		/// <summary>
		/// Backing store for UniqueId
		/// </summary>
		private Guid uniqueId;

		/// <summary>
		/// Backing store for AutoHideContainers..
		/// </summary>
		private XmlAutoHideContainers autoHideContainers;

		/// <summary>
		/// Backing store for Content..
		/// </summary>
		private XmlObjectBase content;

		/// <summary>
		/// Backing store for FloatingWindowLocation.
		/// </summary>
		private Point? floatingWindowLocation;

		/// <summary>
		/// Backing store for FloatingWindowSize.
		/// </summary>
		private Size floatingWindowSize;

		/// <summary>
		/// Backing store for FloatingWindowState.
		/// </summary>
		private WindowState floatingWindowState;

		/// <summary>
		/// Deserializes the object state to an <see cref="AvaloniaObject"/> instance.
		/// </summary>
		/// <param name="obj">The <see cref="AvaloniaObject"/> to be set with the object state.</param>
		/// <exception cref="ArgumentException">The instance is not of a valid type.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="obj"/> is <see langword="null"/>.</exception>
		internal override void Deserialize(AvaloniaObject obj) {
			// Both type checks run before base.Deserialize and before any setter, so a wrong
			// argument throws without changing the host. A UniqueId of Guid.Empty, which is also
			// what an absent attribute reads as, leaves the host's current identifier in place.
			if (obj == null)
				throw new ArgumentNullException("obj");

			var dockHost = obj as DockHost;
			if (dockHost == null)
				throw new ArgumentException("Object must be of type DockHost");

			// Set immutable state
			base.Deserialize(obj);

			// Set the host placement
			dockHost.SetFloatingWindowLocation(this.FloatingWindowLocation);
			// FloatingWindowSize and FloatingWindowLocation are XmlIgnore. When this object was
			// filled only by reading XML, the size here is 0 by 0 and the location is null; a real
			// value reaches the host only if code or Serialize set it.
			dockHost.SetFloatingWindowSize(this.FloatingWindowSize);
			dockHost.SetFloatingWindowState(this.FloatingWindowState);

			// Set unique identifier if one was serialized
			if (this.UniqueId != Guid.Empty)
				dockHost.UniqueId = this.UniqueId;
		}

		/// <summary>
		/// Serializes the object state to an <see cref="AvaloniaObject"/> instance.
		/// </summary>
		/// <param name="obj">The <see cref="AvaloniaObject"/> containing the state.</param>
		/// <exception cref="ArgumentException">The instance is not of a valid type.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="obj"/> is <see langword="null"/>.</exception>
		internal override void Serialize(AvaloniaObject obj) {
			if (obj == null)
				throw new ArgumentNullException("obj");

			// Rejecting a non-DockHost here comes before base.Serialize, so no state is copied for
			// the wrong type.
			var dockHost = obj as DockHost;
			if (dockHost == null)
				throw new ArgumentException("Object must be of type DockHost");

			// Set immutable state
			base.Serialize(obj);

			// Set the host placement
			this.floatingWindowState = dockHost.GetFloatingWindowState();
			// A null location is copied through as null and is not replaced by a default point.
			this.floatingWindowLocation = dockHost.GetFloatingWindowLocation();
			this.floatingWindowSize = dockHost.GetFloatingWindowSize();

			// Set unique identifier
			this.UniqueId = dockHost.UniqueId;
		}

		/// <summary>
		/// Gets or sets the unique identifier.
		/// </summary>
		/// <value>The unique identifier.</value>
		[XmlAttribute]
		public Guid UniqueId {
			// Guid.Empty when the attribute is missing. Deserialize treats that value as keeping
			// the host's existing identifier.
			get { return this.uniqueId; }
			set { this.uniqueId = value; }
		}

		/// <summary>
		/// Gets or sets the set of <see cref="XmlAutoHideContainers"/>..
		/// </summary>
		/// <value>The <see cref="XmlAutoHideContainers"/> object.</value>
		[XmlElement("AutoHideContainers")]
		public XmlAutoHideContainers AutoHideContainers {
			// Null when the XML has no AutoHideContainers element, and a null value omits the
			// element on write.
			get { return this.autoHideContainers; }
			set { this.autoHideContainers = value; }
		}

		/// <summary>
		/// Gets or sets the object containing the core content of the <see cref="DockHost"/>.
		/// </summary>
		/// <value>The <see cref="XmlObjectBase"/>.</value>
		[XmlElement("Content")]
		public XmlObjectBase Content {
			// Declared as the base type, so a derived instance is identified by xsi:type on the
			// Content element. A null value omits the element entirely.
			get { return this.content; }
			set { this.content = value; }
		}

		/// <summary>
		/// Gets or sets the location of the floating window.
		/// </summary>
		/// <value>The floating window location.</value>
		[XmlIgnore]
		public Point? FloatingWindowLocation {
			get { return this.floatingWindowLocation; }
			set { this.floatingWindowLocation = value; }
		}

		/// <summary>
		/// Gets or sets the size of the floating window.
		/// </summary>
		/// <value>The floating window size.</value>
		[XmlIgnore]
		public Size FloatingWindowSize {
			get { return this.floatingWindowSize; }
			set { this.floatingWindowSize = value; }
		}

		/// <summary>
		/// Gets or sets a value representing the state of the floating window.
		/// </summary>
		/// <value>The floating window state.</value>
		[XmlAttribute]
		public WindowState FloatingWindowState {
			// Written as the enum member name. A name that is not a WindowState member makes
			// XmlSerializer fail while reading.
			get { return this.floatingWindowState; }
			set { this.floatingWindowState = value; }
		}

	}

	/// <summary>
	/// Provides the base class for XML serializations of <see cref="DockingObject"/> instances.
	/// </summary>
	public abstract class XmlDockingObject : XmlObjectBase {

		/// <summary>
		/// Deserializes the object state to an <see cref="AvaloniaObject"/> instance.
		/// </summary>
		/// <param name="obj">The <see cref="AvaloniaObject"/> to be set with the object state.</param>
		/// <exception cref="ArgumentException">The instance is not of a valid type.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="obj"/> is <see langword="null"/>.</exception>
		internal virtual void Deserialize(AvaloniaObject obj) {
			// Only rejects null and writes no state. Overrides check the concrete type first and
			// then call this.
			if (obj == null)
				throw new ArgumentNullException("obj");

		}

		/// <summary>
		/// Serializes the object state to an <see cref="AvaloniaObject"/> instance.
		/// </summary>
		/// <param name="obj">The <see cref="AvaloniaObject"/> containing the state.</param>
		/// <exception cref="ArgumentException">The instance is not of a valid type.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="obj"/> is <see langword="null"/>.</exception>
		internal virtual void Serialize(AvaloniaObject obj) {
			// Only rejects null. Overrides validate the concrete type before calling it, and it
			// records nothing.
			if (obj == null)
				throw new ArgumentNullException("obj");

		}

	}

	/// <summary>
	/// Represents a <see cref="DockingWindow"/> in serialized XML.
	/// </summary>
	/// <remarks>
	/// This class doesn't serialize to XML directly, rather its properties are
	/// explicitly gathered and set from actual <see cref="DockingWindow"/> instances.
	/// </remarks>
	[XmlType("DockingWindowBreadcrumb")]
	public class XmlDockingWindowBreadcrumb : XmlDockingObject {

		/// <summary>
		/// Backing store for ContainerDockedSize.
		/// </summary>
		private Size containerDockedSize = new Size(200, 200);

		/// <summary>
		/// Backing store for CreationDateTime
		/// </summary>
		private DateTime creationDateTime;

		/// <summary>
		/// Backing store for UniqueId
		/// </summary>
		private Guid uniqueId;

		/// <summary>
		/// Deserializes the object state to an <see cref="AvaloniaObject"/> instance.
		/// </summary>
		/// <param name="obj">The <see cref="AvaloniaObject"/> to be set with the object state.</param>
		/// <exception cref="ArgumentException">The instance is not of a valid type.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="obj"/> is <see langword="null"/>.</exception>
		internal override void Deserialize(AvaloniaObject obj) {
			// Unlike XmlDockHost, this assigns UniqueId unconditionally, so a missing attribute
			// sets Guid.Empty on the target. Only DockingWindowLayout instances are accepted, and
			// any other object throws before anything is written.
			if (obj == null)
				throw new ArgumentNullException("obj");

			var dockingBreadcrumb = obj as DockingWindowLayout;
			if (dockingBreadcrumb == null)
				throw new ArgumentException("Object must be of type DockingWindowBreadcrumb");

			// Set immutable state
			base.Deserialize(obj);

			// Set the state of the breadcrumb
			dockingBreadcrumb.ContainerDockedSize = this.ContainerDockedSize;
			// An absent CreationDateTime attribute leaves DateTime.MinValue, and that value is
			// copied to CreatedAt.
			dockingBreadcrumb.CreatedAt = this.CreationDateTime;

			// Set the unique identifier
			dockingBreadcrumb.UniqueId = this.UniqueId;
		}

		/// <summary>
		/// Serializes the object state to an <see cref="AvaloniaObject"/> instance.
		/// </summary>
		/// <param name="obj">The <see cref="AvaloniaObject"/> containing the state.</param>
		/// <exception cref="ArgumentException">The instance is not of a valid type.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="obj"/> is <see langword="null"/>.</exception>
		internal override void Serialize(AvaloniaObject obj) {
			if (obj == null)
				throw new ArgumentNullException("obj");

			var dockingBreadcrumb = obj as DockingWindowLayout;
			if (dockingBreadcrumb == null)
				throw new ArgumentException("Object must be of type DockingWindowBreadcrumb");

			// Set immutable state
			base.Serialize(obj);

			// Set the state of the breadcrumb
			this.ContainerDockedSize = dockingBreadcrumb.ContainerDockedSize;
			// XmlSerializer writes DateTime as xs:dateTime, adding a Z or an offset according to
			// the value's Kind.
			this.CreationDateTime = dockingBreadcrumb.CreatedAt;

			// Set the unique identifier
			this.UniqueId = dockingBreadcrumb.UniqueId;
		}

		/// <summary>
		/// Gets or sets the desired size of the parent container when the associated <see cref="DockingWindow"/> is auto-hidden.
		/// </summary>
		/// <value>A <see cref="Size"/> representing the desired size of the parent container when the associated <see cref="DockingWindow"/> is auto-hidden.</value>
		[XmlIgnore]
		public Size ContainerDockedSize {
			// XmlIgnore, so XmlSerializer never reads or writes this value. After reading XML it
			// keeps its 200 by 200 default until Serialize copies a live value, and Deserialize
			// then applies that default.
			get { return this.containerDockedSize; }
			set { this.containerDockedSize = value; }
		}

		/// <summary>
		/// Gets or sets the creation date and time of the <see cref="DockingWindow"/> breadcrumb.
		/// </summary>
		/// <value>A <see cref="DateTime"/> value identifying the creation time of the <see cref="DockingWindow"/> breadcrumb.</value>
		[XmlAttribute]
		public DateTime CreationDateTime {
			get { return this.creationDateTime; }
			set { this.creationDateTime = value; }
		}

		/// <summary>
		/// Gets or sets the unique identifier of the associated <see cref="DockingWindow"/> object.
		/// </summary>
		/// <value>A <see cref="Guid"/> value uniquely identifying the <see cref="DockingWindow"/> object.</value>
		[XmlAttribute]
		public Guid UniqueId {
			// Guid.Empty when the attribute is missing. Deserialize still writes it onto the
			// layout.
			get { return this.uniqueId; }
			set { this.uniqueId = value; }
		}

	}

	/// <summary>
	/// Represents an XML reference to a <see cref="DockingWindow"/> object.
	/// </summary>
	public abstract class XmlDockingWindowReference : XmlDockingObject {

		/// <summary>
		/// Backing store for UniqueId
		/// </summary>
		private Guid uniqueId;

		/// <summary>
		/// Deserializes the object state to an <see cref="AvaloniaObject"/> instance.
		/// </summary>
		/// <param name="obj">The <see cref="AvaloniaObject"/> to be set with the object state.</param>
		/// <exception cref="ArgumentException">The instance is not of a valid type.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="obj"/> is <see langword="null"/>.</exception>
		/// <exception cref="InvalidOperationException">This method should never be called on this class.</exception>
		internal override void Deserialize(AvaloniaObject obj) {
			// Always throws, before any null or type check, so even a null argument gives
			// InvalidOperationException rather than ArgumentNullException. A reference only
			// records the UniqueId of a window described elsewhere in the layout. Serialize writes
			// it, but nothing here ever applies it back onto an object.
			throw new InvalidOperationException("XmlDockingWindowReference cannot be explicitly deserialized to any object.");
		}

		/// <summary>
		/// Serializes the object state to an <see cref="AvaloniaObject"/> instance.
		/// </summary>
		/// <param name="obj">The <see cref="AvaloniaObject"/> containing the state.</param>
		/// <exception cref="ArgumentException">The instance is not of a valid type.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="obj"/> is <see langword="null"/>.</exception>
		internal override void Serialize(AvaloniaObject obj) {
			// Only the UniqueId is captured. The type check comes before base.Serialize, so a
			// wrong type throws before anything is recorded.
			if (obj == null)
				throw new ArgumentNullException("obj");

			var dockingWindow = obj as DockingWindow;
			if (dockingWindow == null)
				throw new ArgumentException("Object must be of type DockingWindow");

			// Set immutable state
			base.Serialize(obj);

			// Set unique identifier
			this.UniqueId = dockingWindow.UniqueId;
		}


		/// <summary>
		/// Gets or sets the unique identifier of the referenced <see cref="DockingWindow"/>.
		/// </summary>
		/// <value>A <see cref="Guid"/> value uniquely identifying the referenced <see cref="DockingWindow"/>.</value>
		[XmlAttribute]
		public Guid UniqueId {
			get { return this.uniqueId; }
			set { this.uniqueId = value; }
		}

	}

	/// <summary>
	/// Represents a <see cref="DockSite"/> in serialized XML.
	/// </summary>
	/// <remarks>
	/// This class doesn't serialize to XML directly, rather its properties are
	/// explicitly gathered and set from actual <see cref="DockSite"/> instances.
	/// </remarks>
	[XmlType("DockSiteLayout")]
	public class XmlDockSiteLayout : XmlObjectBase {

		/// <summary>
		/// Backing store for AutoHideContainers.
		/// </summary>
		private XmlAutoHideContainers autoHideContainers;

		/// <summary>
		/// Backing store for Content.
		/// </summary>
		private XmlObjectBase content;

		/// <summary>
		/// Backing store for DockHosts.
		/// </summary>
		private readonly List<XmlDockHost> dockHosts = new List<XmlDockHost>();

		/// <summary>
		/// Backing store for DocumentWindows.
		/// </summary>
		private readonly List<XmlDocumentWindow> documentWindows = new List<XmlDocumentWindow>();

		/// <summary>
		/// Backing store for SerializationFormat
		/// </summary>
		private DockSiteSerializationBehavior serializationFormat;

		/// <summary>
		/// Backing store for ToolWindows..
		/// </summary>
		private readonly List<XmlToolWindow> toolWindows = new List<XmlToolWindow>();

		/// <summary>
		/// Backing store for VersionNumber
		/// </summary>
		private int versionNumber = 1;

		/// <summary>
		/// Gets or sets the set of <see cref="XmlAutoHideContainers"/>.
		/// </summary>
		/// <value>The <see cref="XmlAutoHideContainers"/> object.</value>
		[XmlElement("AutoHideContainers")]
		public XmlAutoHideContainers AutoHideContainers {
			// Null when the element is absent. Writing null omits it.
			get { return this.autoHideContainers; }
			set { this.autoHideContainers = value; }
		}

		/// <summary>
		/// Gets or sets the object containing the core content of the <see cref="DockHost"/>.
		/// </summary>
		/// <value>The <see cref="XmlObjectBase"/>.</value>
		[XmlElement("Content")]
		public XmlObjectBase Content {
			// Same polymorphic rule as the host's Content: concrete type via xsi:type, and null
			// omits the element.
			get { return this.content; }
			set { this.content = value; }
		}

		/// <summary>
		/// Gets the set of <see cref="XmlDockHost"/>.
		/// </summary>
		/// <value>The set of <see cref="XmlDockHost"/>.</value>
		public List<XmlDockHost> DockHosts {
			// No XmlElement here, so the hosts are wrapped in a DockHosts element. Each item takes
			// its element name, DockHost, from the XmlType of the item class.
			get {
				return this.dockHosts;
			}
		}

		/// <summary>
		/// Gets the set of <see cref="XmlDocumentWindow"/>.
		/// </summary>
		/// <value>The set of <see cref="XmlDocumentWindow"/>.</value>
		public List<XmlDocumentWindow> DocumentWindows {
			// Wrapped in a DocumentWindows element, with each item named DocumentWindow by its
			// XmlType.
			get {
				return this.documentWindows;
			}
		}

		/// <summary>
		/// Gets or sets a <see cref="DockSite"/> layout serialization format.
		/// </summary>
		/// <value>The serialization format.</value>
		[XmlAttribute]
		public DockSiteSerializationBehavior SerializationFormat {
			// Written as the enum member name. The zero value of the enum applies when the
			// attribute is absent.
			get { return this.serializationFormat; }
			set { this.serializationFormat = value; }
		}

		/// <summary>
		/// Gets or sets the version number of the layout format.
		/// </summary>
		/// <value>The version number.</value>
		[XmlAttribute]
		public int VersionNumber {
			get { return this.versionNumber; }
			set { this.versionNumber = value; }
		}

		/// <summary>
		/// Gets the set of <see cref="XmlToolWindow"/>.
		/// </summary>
		/// <value>The set of <see cref="XmlToolWindow"/>.</value>
		public List<XmlToolWindow> ToolWindows {
			// Wrapped in a ToolWindows element. Like the other lists it is get-only and filled in
			// place.
			get {
				return this.toolWindows;
			}
		}

	}

	/// <summary>
	/// Represents a <see cref="DocumentWindow"/> in serialized XML.
	/// </summary>
	/// <remarks>
	/// This class doesn't serialize to XML directly, rather its properties are
	/// explicitly gathered and set from actual <see cref="DocumentWindow"/> instances.
	/// </remarks>
	[XmlType("DocumentWindow")]
	public class XmlDocumentWindow : XmlDockingWindow {

		/// <summary>
		/// Backing store for FileName
		/// </summary>
		private string fileName;

		/// <summary>
		/// Deserializes the object state to an <see cref="AvaloniaObject"/> instance.
		/// </summary>
		/// <param name="obj">The <see cref="AvaloniaObject"/> to be set with the object state.</param>
		/// <exception cref="ArgumentException">The instance is not of a valid type.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="obj"/> is <see langword="null"/>.</exception>
		internal override void Deserialize(AvaloniaObject obj) {
			if (obj == null)
				throw new ArgumentNullException("obj");

			// The type check comes before base.Deserialize, which keeps the window untouched when
			// the argument is wrong.
			var docWindow = obj as DocumentWindow;
			if (docWindow == null)
				throw new ArgumentException("Object must be of type DocumentWindow");

			// Set immutable state
			base.Deserialize(obj);

			// Set the file name
			docWindow.FileName = this.FileName;
		}

		/// <summary>
		/// Serializes the object state to an <see cref="AvaloniaObject"/> instance.
		/// </summary>
		/// <param name="obj">The <see cref="AvaloniaObject"/> containing the state.</param>
		/// <exception cref="ArgumentException">The instance is not of a valid type.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="obj"/> is <see langword="null"/>.</exception>
		internal override void Serialize(AvaloniaObject obj) {
			if (obj == null)
				throw new ArgumentNullException("obj");

			// The type check comes before base.Serialize, so FileName is read only from a
			// DocumentWindow.
			var docWindow = obj as DocumentWindow;
			if (docWindow == null)
				throw new ArgumentException("Object must be of type DocumentWindow");

			// Set immutable state
			base.Serialize(obj);

			// Set the file name
			this.FileName = docWindow.FileName;
		}

		/// <summary>
		/// Gets or sets the file name associated with the window.
		/// </summary>
		/// <value>The file name associated with the window.</value>
		[XmlAttribute]
		public string FileName {
			// XmlSerializer omits a null string attribute, and an absent attribute reads back as
			// null. Deserialize copies that null onto the window.
			get { return this.fileName; }
			set { this.fileName = value; }
		}

	}

	/// <summary>
	/// Represents a reference to a <see cref="DocumentWindow"/>.
	/// </summary>
	[XmlType("DocumentWindowReference")]
	public class XmlDocumentWindowReference : XmlDockingWindowReference {
	}

	/// <summary>
	/// Represents a <see cref="SplitContainer"/> in serialized XML.
	/// </summary>
	/// <remarks>
	/// This class doesn't serialize to XML directly, rather its properties are
	/// explicitly gathered and set from actual <see cref="SplitContainer"/> instances.
	/// </remarks>
	[XmlType("SplitContainer")]
	public class XmlSplitContainer : XmlDockingObject {

		/// <summary>
		/// Backing store for DockedSize.
		/// </summary>
		private Size dockedSize = new Size(200, 200);

		/// <summary>
		/// Backing store for Orientation.
		/// </summary>
		private global::Avalonia.Layout.Orientation orientation;

		/// <summary>
		/// Deserializes the object state to an <see cref="AvaloniaObject"/> instance.
		/// </summary>
		/// <param name="obj">The <see cref="AvaloniaObject"/> to be set with the object state.</param>
		/// <exception cref="ArgumentException">The instance is not of a valid type.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="obj"/> is <see langword="null"/>.</exception>
		internal override void Deserialize(AvaloniaObject obj) {
			if (obj == null)
				throw new ArgumentNullException("obj");

			// The type check precedes base.Deserialize, so a wrong type throws before any setter
			// on the container runs.
			var container = obj as SplitContainer;
			if (container == null)
				throw new ArgumentException("Object must be of type SplitContainer");

			// Set immutable state
			base.Deserialize(obj);

			// Set the core state of the container
			container.SetDockedSize(this.DockedSize);
			container.Orientation = this.Orientation;
		}

		/// <summary>
		/// Serializes the object state to an <see cref="AvaloniaObject"/> instance.
		/// </summary>
		/// <param name="obj">The <see cref="AvaloniaObject"/> containing the state.</param>
		/// <exception cref="ArgumentException">The instance is not of a valid type.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="obj"/> is <see langword="null"/>.</exception>
		internal override void Serialize(AvaloniaObject obj) {
			if (obj == null)
				throw new ArgumentNullException("obj");

			// The type check precedes base.Serialize, so nothing is captured from an object of the
			// wrong type.
			var container = obj as SplitContainer;
			if (container == null)
				throw new ArgumentException("Object must be of type SplitContainer");

			// Set immutable state
			base.Serialize(obj);

			// Set the core state of the container
			this.DockedSize = container.GetDockedSize();
			this.Orientation = container.Orientation;
		}

		/// <summary>
		/// Gets or sets the split orientation.
		/// </summary>
		/// <value>A value indicating whether to split vertically or horizontally.</value>
		[XmlAttribute]
		public global::Avalonia.Layout.Orientation Orientation {
			// When the attribute is absent this keeps the enum's zero value.
			get { return this.orientation; }
			set { this.orientation = value; }
		}

		/// <summary>
		/// Gets the set of <see cref="XmlDockingObject"/>.
		/// </summary>
		/// <value>The set of <see cref="XmlDockingObject"/>.</value>
		[XmlElement("Object")]
		public List<XmlObjectBase> Children {
			// Every child is written as an Object element whatever its concrete class, and
			// xsi:type carries that class. Children are read back in document order.
			get {
				return this.children;
			}
		}

		/// <summary>
		/// Gets or sets the desired size of the first or second container when the <see cref="Orientation"/> is <see cref="global::Avalonia.Layout.Orientation.Horizontal"/>.  Set the property to the desired width in horizontal hosts or the desired height in vertical hosts.
		/// </summary>
		/// <value>A <see cref="Size"/> representing the desired size of the first or second container when the <see cref="Orientation"/> is <see cref="global::Avalonia.Layout.Orientation.Horizontal"/>.  Set the property to the desired width in horizontal hosts or the desired height in vertical hosts.</value>
		[XmlIgnore]
		public Size DockedSize {
			// XmlIgnore, so after reading XML alone this is still 200 by 200. Deserialize passes
			// that default to SetDockedSize.
			get { return this.dockedSize; }
			set { this.dockedSize = value; }
		}

		/// <summary>
		/// Backing store for Children.
		/// </summary>
		private readonly List<XmlObjectBase> children = new List<XmlObjectBase>();

	}

	/// <summary>
	/// Represents a <see cref="StandardMdiHost"/> in serialized XML.
	/// </summary>
	/// <remarks>
	/// This class doesn't serialize to XML directly, rather its properties are
	/// explicitly gathered and set from actual <see cref="StandardMdiHost"/> instances.
	/// </remarks>
	[XmlType("StandardMdiHost")]
	public class XmlStandardMdiHost : XmlObjectBase {

		/// <summary>
		/// Backing store for AreWindowsMaximized.
		/// </summary>
		private bool areWindowsMaximized;

		/// <summary>
		/// Gets or sets a value indicating whether the hosted windows are maximized.
		/// </summary>
		/// <value><see langword="true"/> if the hosted windows are maximized; otherwise, <see langword="false"/>.</value>
		[XmlAttribute]
		public bool AreWindowsMaximized {
			// False when the attribute is absent.
			get { return this.areWindowsMaximized; }
			set { this.areWindowsMaximized = value; }
		}

		/// <summary>
		/// Gets the set of <see cref="XmlDockingObject"/>.
		/// </summary>
		/// <value>The set of <see cref="XmlDockingObject"/>.</value>
		[XmlElement("Object")]
		public List<XmlObjectBase> Children {
			// Same layout as the split container's children: inline Object elements whose concrete
			// type comes from xsi:type, in list order.
			get {
				return this.children;
			}
		}

		/// <summary>
		/// Backing store for Children.
		/// </summary>
		private readonly List<XmlObjectBase> children = new List<XmlObjectBase>();

	}

	/// <summary>
	/// Represents a <see cref="TabbedMdiContainer"/> in serialized XML.
	/// </summary>
	/// <remarks>
	/// This class doesn't serialize to XML directly, rather its properties are
	/// explicitly gathered and set from actual <see cref="TabbedMdiContainer"/> instances.
	/// </remarks>
	[XmlType("TabbedMdiContainer")]
	public class XmlTabbedMdiContainer : XmlDockingWindowContainer {
	}

	/// <summary>
	/// Represents a <see cref="TabbedMdiHost"/> in serialized XML.
	/// </summary>
	/// <remarks>
	/// This class doesn't serialize to XML directly, rather its properties are
	/// explicitly gathered and set from actual <see cref="TabbedMdiHost"/> instances.
	/// </remarks>
	[XmlType("TabbedMdiHost")]
	public class XmlTabbedMdiHost : XmlObjectBase {

		/// <summary>
		/// Backing store for Content.
		/// </summary>
		private XmlObjectBase content;

		/// <summary>
		/// Gets or sets the object containing the core content of the <see cref="TabbedMdiHost"/>.
		/// </summary>
		/// <value>The <see cref="XmlObjectBase"/>.</value>
		[XmlElement("Content")]
		public XmlObjectBase Content {
			// Concrete content type travels as xsi:type, and null omits the Content element.
			get { return this.content; }
			set { this.content = value; }
		}

	}

}
