using global::Avalonia;
using global::Avalonia.Controls;
using global::Avalonia.Controls.Primitives;
using global::Avalonia.Controls.Templates;
using global::Avalonia.Interactivity;
using global::Avalonia.Media;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking
{
	/// <summary>
	/// Represents a tab of an <see cref="AdvancedTabControl"/>, with an icon and a close button.
	/// </summary>
	[global::Avalonia.Controls.Metadata.TemplatePart("PART_CloseButton", typeof(Button))]
	public class AdvancedTabItem : TabItem
	{
		private Button closeButton;

		/// <summary>Identifies the <see cref="CanClose"/> property.</summary>
		public static readonly StyledProperty<bool> CanCloseProperty = AvaloniaProperty.Register<AdvancedTabItem, bool>(nameof(CanClose));

		/// <summary>Identifies the <see cref="ContextContentTemplate"/> property.</summary>
		public static readonly StyledProperty<IDataTemplate> ContextContentTemplateProperty = AvaloniaProperty.Register<AdvancedTabItem, IDataTemplate>(nameof(ContextContentTemplate));

		/// <summary>Identifies the <see cref="FlashColor"/> property.</summary>
		public static readonly StyledProperty<Color> FlashColorProperty = AvaloniaProperty.Register<AdvancedTabItem, Color>(nameof(FlashColor), Colors.Transparent);

		/// <summary>Identifies the <see cref="FlashMode"/> property.</summary>
		public static readonly StyledProperty<TabFlashMode> FlashModeProperty = AvaloniaProperty.Register<AdvancedTabItem, TabFlashMode>(nameof(FlashMode));

		/// <summary>Identifies the <see cref="Icon"/> property.</summary>
		public static readonly StyledProperty<object> IconProperty = AvaloniaProperty.Register<AdvancedTabItem, object>(nameof(Icon));

		/// <summary>Identifies the <see cref="IconTemplate"/> property.</summary>
		public static readonly StyledProperty<IDataTemplate> IconTemplateProperty = AvaloniaProperty.Register<AdvancedTabItem, IDataTemplate>(nameof(IconTemplate));

		/// <summary>Identifies the <see cref="TintColor"/> property.</summary>
		public static readonly StyledProperty<Color> TintColorProperty = AvaloniaProperty.Register<AdvancedTabItem, Color>(nameof(TintColor), Colors.Transparent);

		/// <summary>Identifies the <see cref="CloseRequested"/> routed event.</summary>
		public static readonly RoutedEvent<RoutedEventArgs> CloseRequestedEvent = RoutedEvent.Register<AdvancedTabItem, RoutedEventArgs>(nameof(CloseRequested), RoutingStrategies.Bubble);

		/// <summary>Gets or sets whether the tab shows a close button.</summary>
		public bool CanClose { get => GetValue(CanCloseProperty); set => SetValue(CanCloseProperty, value); }

		/// <summary>Gets or sets the template of the context content.</summary>
		public IDataTemplate ContextContentTemplate { get => GetValue(ContextContentTemplateProperty); set => SetValue(ContextContentTemplateProperty, value); }

		/// <summary>Gets or sets the colour in which the tab flashes.</summary>
		public Color FlashColor { get => GetValue(FlashColorProperty); set => SetValue(FlashColorProperty, value); }

		/// <summary>Gets or sets how the tab flashes.</summary>
		public TabFlashMode FlashMode { get => GetValue(FlashModeProperty); set => SetValue(FlashModeProperty, value); }

		/// <summary>Gets or sets the icon.</summary>
		public object Icon { get => GetValue(IconProperty); set => SetValue(IconProperty, value); }

		/// <summary>Gets or sets the template of the icon.</summary>
		public IDataTemplate IconTemplate { get => GetValue(IconTemplateProperty); set => SetValue(IconTemplateProperty, value); }

		/// <summary>Gets or sets the tint colour.</summary>
		public Color TintColor { get => GetValue(TintColorProperty); set => SetValue(TintColorProperty, value); }

		/// <summary>Occurs when the close button is clicked.</summary>
		public event System.EventHandler<RoutedEventArgs> CloseRequested { add => AddHandler(CloseRequestedEvent, value); remove => RemoveHandler(CloseRequestedEvent, value); }

		/// <summary>Gets whether the tab item sets its own header, so that it keeps its own values when it is its own item.</summary>
		internal bool IsHeaderSet() => IsSet(HeaderProperty);

		/// <inheritdoc/>
		protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
		{
			base.OnApplyTemplate(e);
			if (closeButton != null)
				closeButton.Click -= OnCloseButtonClick;
			closeButton = e.NameScope.Find<Button>("PART_CloseButton");
			if (closeButton != null)
				closeButton.Click += OnCloseButtonClick;
		}

		private void OnCloseButtonClick(object sender, RoutedEventArgs e)
		{
			e.Handled = true;
			RaiseEvent(new RoutedEventArgs(CloseRequestedEvent, this));
		}
	}
}
