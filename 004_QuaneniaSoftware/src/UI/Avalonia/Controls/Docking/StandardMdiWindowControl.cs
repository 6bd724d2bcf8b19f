using global::Avalonia;
using global::Avalonia.Controls.Templates;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking
{
	/// <summary>
	/// Represents the inner window of a document in a <see cref="StandardMdiHost"/>.
	/// </summary>
	public class StandardMdiWindowControl : WindowControl
	{
		/// <summary>Identifies the <see cref="ContextContent"/> property.</summary>
		public static readonly StyledProperty<object> ContextContentProperty = AvaloniaProperty.Register<StandardMdiWindowControl, object>(nameof(ContextContent));

		/// <summary>Identifies the <see cref="ContextContentTemplate"/> property.</summary>
		public static readonly StyledProperty<IDataTemplate> ContextContentTemplateProperty = AvaloniaProperty.Register<StandardMdiWindowControl, IDataTemplate>(nameof(ContextContentTemplate));

		/// <summary>Identifies the <see cref="IsReadOnly"/> property.</summary>
		public static readonly StyledProperty<bool> IsReadOnlyProperty = AvaloniaProperty.Register<StandardMdiWindowControl, bool>(nameof(IsReadOnly));

		/// <summary>Identifies the <see cref="Left"/> property.</summary>
		public static readonly StyledProperty<double> LeftProperty = AvaloniaProperty.Register<StandardMdiWindowControl, double>(nameof(Left));

		/// <summary>Identifies the <see cref="Top"/> property.</summary>
		public static readonly StyledProperty<double> TopProperty = AvaloniaProperty.Register<StandardMdiWindowControl, double>(nameof(Top));

		/// <summary>Gets or sets the context content of the title bar.</summary>
		public object ContextContent { get => GetValue(ContextContentProperty); set => SetValue(ContextContentProperty, value); }

		/// <summary>Gets or sets the template of the context content.</summary>
		public IDataTemplate ContextContentTemplate { get => GetValue(ContextContentTemplateProperty); set => SetValue(ContextContentTemplateProperty, value); }

		/// <summary>Gets or sets the host of the window.</summary>
		public StandardMdiHost ControlHost { get; set; }

		/// <summary>Gets or sets whether the document is read-only.</summary>
		public bool IsReadOnly { get => GetValue(IsReadOnlyProperty); set => SetValue(IsReadOnlyProperty, value); }

		/// <summary>Gets or sets the left position within the host.</summary>
		public double Left { get => GetValue(LeftProperty); set => SetValue(LeftProperty, value); }

		/// <summary>Gets or sets the top position within the host.</summary>
		public double Top { get => GetValue(TopProperty); set => SetValue(TopProperty, value); }
	}
}
