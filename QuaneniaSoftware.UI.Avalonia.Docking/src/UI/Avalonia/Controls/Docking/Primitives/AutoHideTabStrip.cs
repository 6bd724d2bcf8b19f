using QuaneniaSoftware.UI.Avalonia.Controls.Docking;
using global::Avalonia;
using global::Avalonia.Controls;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives
{
	/// <summary>
	/// Represents the strip at a side of a <see cref="DockHost"/> that holds one tab group per auto-hidden container.
	/// </summary>
	public class AutoHideTabStrip : ItemsControl
	{
		/// <summary>Identifies the <see cref="Side"/> property.</summary>
		public static readonly StyledProperty<Dock> SideProperty = AvaloniaProperty.Register<AutoHideTabStrip, Dock>(nameof(Side));

		/// <summary>Gets or sets the side of the dock host at which the strip lies.</summary>
		public Dock Side { get => GetValue(SideProperty); set => SetValue(SideProperty, value); }

		/// <inheritdoc/>
		protected override Control CreateContainerForItemOverride(object item, int index, object recycleKey) => new AutoHideTabGroup();

		/// <inheritdoc/>
		protected override bool NeedsContainerOverride(object item, int index, out object recycleKey) => NeedsContainer<AutoHideTabGroup>(item, out recycleKey);

		/// <inheritdoc/>
		protected override void PrepareContainerForItemOverride(Control container, object item, int index)
		{
			base.PrepareContainerForItemOverride(container, item, index);
			if (container is AutoHideTabGroup group && item is ToolWindowContainer toolWindowContainer)
			{
				group.Classes.Set("vertical", Side is Dock.Left or Dock.Right);
				group.Bind(IsVisibleProperty, toolWindowContainer.GetObservable(IsVisibleProperty));
				group.ItemsSource = toolWindowContainer.Windows;
			}
		}
	}
}
