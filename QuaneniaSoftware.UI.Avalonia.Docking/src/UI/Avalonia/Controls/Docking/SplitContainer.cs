using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;
using global::Avalonia;
using global::Avalonia.Automation.Peers;
using global::Avalonia.Controls;
using global::Avalonia.Controls.Primitives;
using global::Avalonia.Layout;
using global::Avalonia.Metadata;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking
{
	/// <summary>
	/// Represents a container that places its children beside each other, separated by splitters that resize them.
	/// </summary>
	[global::Avalonia.Controls.Metadata.TemplatePart("PART_Panel", typeof(SplitContainerPanel))]
	public class SplitContainer : TemplatedControl, IDockedContainer
	{
		private readonly ObservableCollection<Control> children = new ObservableCollection<Control>();
		private DockHost dockHost;
		private Size dockedSize = new Size(200, 200);
		private SplitContainerPanel panel;
		private int suspendCount;

		/// <summary>Identifies the <see cref="Orientation"/> property.</summary>
		public static readonly StyledProperty<Orientation> OrientationProperty = AvaloniaProperty.Register<SplitContainer, Orientation>(nameof(Orientation));

		/// <summary>Initializes a new instance of the <see cref="SplitContainer"/> class.</summary>
		public SplitContainer()
		{
			children.CollectionChanged += OnChildrenChanged;
		}

		/// <summary>Gets the child controls.</summary>
		[Content]
		public IList<Control> Children => children;

		/// <summary>Gets or sets the <see cref="DockHost"/> to which the container belongs.</summary>
		public DockHost DockHost
		{
			get => dockHost;
			set
			{
				dockHost = value;
				foreach (var child in children.OfType<IDockedContainer>())
					child.DockHost = value;
			}
		}

		/// <summary>Gets the <see cref="DockSite"/> to which the container belongs.</summary>
		public DockSite DockSite => dockHost?.DockSite;

		/// <summary>Gets or sets the direction in which the children are placed.</summary>
		public Orientation Orientation { get => GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }

		/// <summary>Gets the panel of the template.</summary>
		internal SplitContainerPanel SplitPanel => panel;

		bool IDockedContainer.ContainsDockingWindows => children.OfType<IDockedContainer>().Any(x => x.ContainsDockingWindows);

		bool IDockedContainer.ContainsWorkspace => ContainsWorkspace;

		/// <summary>Gets whether the container holds the workspace, directly or nested.</summary>
		internal bool ContainsWorkspace => children.OfType<IDockedContainer>().Any(x => x.ContainsWorkspace);

		Size IDockedContainer.DockedSize { get => dockedSize; set => dockedSize = value; }

		DockHost IDockedContainer.DockHost { get => DockHost; set => DockHost = value; }

		Size IDockedContainer.MaxSize => panel?.ComputeMaxSize() ?? new Size(double.PositiveInfinity, double.PositiveInfinity);

		Size IDockedContainer.MinSize => panel?.ComputeMinSize() ?? default;

		IEnumerable<ITreeNode> ITreeNode.ChildNodes => children.OfType<ITreeNode>().ToArray();

		/// <summary>Gets the size of the container when docked.</summary>
		public Size GetDockedSize() => dockedSize;

		/// <summary>Sets the size of the container when docked.</summary>
		public void SetDockedSize(Size size) => dockedSize = size;

		int IDockedContainer.GetVisibleToolWindowContainerCount() => children.OfType<IDockedContainer>().Sum(x => x.GetVisibleToolWindowContainerCount());

		/// <summary>Suspends or resumes the notification of layout changes while children move.</summary>
		internal void SuspendLayoutChanges(bool suspend) => suspendCount += suspend ? 1 : -1;

		/// <summary>Inserts a child at the specified index.</summary>
		internal void InsertChild(int index, Control child) => children.Insert(Math.Max(0, Math.Min(children.Count, index)), child);

		/// <summary>Replaces the child at the specified index with a split container, which takes its docked size.</summary>
		internal void ReplaceChildWithSplitContainer(int index, SplitContainer splitContainer)
		{
			var child = children[index];
			if (child is IDockedContainer dockedChild)
				splitContainer.dockedSize = dockedChild.DockedSize;
			try
			{
				SuspendLayoutChanges(true);
				children.RemoveAt(index);
			}
			finally
			{
				SuspendLayoutChanges(false);
			}
			children.Insert(index, splitContainer);
		}

		/// <summary>Gets the split container that directly holds the control, and the control's slot in it.</summary>
		internal static Tuple<SplitContainer, Control> FindSlot(Control control)
		{
			if (control?.Parent is SplitContainerPanel panel && panel.FindOwningSplitContainer() is { } splitContainer && splitContainer.children.Contains(control))
				return Tuple.Create(splitContainer, control);
			return null;
		}

		/// <inheritdoc/>
		protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
		{
			base.OnApplyTemplate(e);
			panel?.SlotElements.Clear();
			panel = e.NameScope.Find<SplitContainerPanel>("PART_Panel");
			if (panel != null)
			{
				panel.SetValue(SplitContainerPanel.OrientationProperty, Orientation);
				foreach (var child in children)
					panel.SlotElements.Add(child);
			}
		}

		/// <inheritdoc/>
		protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
		{
			base.OnPropertyChanged(change);
			if (change.Property == OrientationProperty)
				panel?.SetValue(SplitContainerPanel.OrientationProperty, Orientation);
		}

		/// <inheritdoc/>
		protected override AutomationPeer OnCreateAutomationPeer() => new SplitContainerAutomationPeer(this);

		private void OnChildrenChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (panel != null)
			{
				switch (e.Action)
				{
					case NotifyCollectionChangedAction.Add:
						for (var i = 0; i < e.NewItems.Count; i++)
							panel.SlotElements.Insert(e.NewStartingIndex + i, (Control)e.NewItems[i]);
						break;
					case NotifyCollectionChangedAction.Remove:
						foreach (Control child in e.OldItems)
							panel.SlotElements.Remove(child);
						break;
					default:
						panel.SlotElements.Clear();
						foreach (var child in children)
							panel.SlotElements.Add(child);
						break;
				}
			}
			if (e.NewItems != null)
			{
				foreach (var child in e.NewItems.OfType<IDockedContainer>())
				{
					if (dockHost != null)
						child.DockHost = dockHost;
				}
			}
			if (suspendCount == 0)
				InvalidateMeasure();
		}
	}
}
