using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers;
using global::Avalonia;
using global::Avalonia.Automation.Peers;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking
{
	/// <summary>
	/// Represents a document window that is shown in the MDI host of a <see cref="Workspace"/>.
	/// </summary>
	public class DocumentWindow : DockingWindow
	{
		/// <summary>Identifies the <see cref="FileName"/> property.</summary>
		public static readonly StyledProperty<string> FileNameProperty = AvaloniaProperty.Register<DocumentWindow, string>(nameof(FileName));

		/// <summary>Identifies the <see cref="IsReadOnly"/> property.</summary>
		public static readonly StyledProperty<bool> IsReadOnlyProperty = AvaloniaProperty.Register<DocumentWindow, bool>(nameof(IsReadOnly));

		/// <summary>Initializes a new instance of the <see cref="DocumentWindow"/> class.</summary>
		public DocumentWindow()
		{
			StateCore = DockingWindowState.Document;
		}

		/// <summary>Gets or sets the name of the file that the document shows.</summary>
		public string FileName { get => GetValue(FileNameProperty); set => SetValue(FileNameProperty, value); }

		/// <summary>Gets or sets whether the document is read-only.</summary>
		public bool IsReadOnly { get => GetValue(IsReadOnlyProperty); set => SetValue(IsReadOnlyProperty, value); }

		/// <inheritdoc/>
		protected override AutomationPeer OnCreateAutomationPeer() => new DocumentWindowAutomationPeer(this);
	}
}
