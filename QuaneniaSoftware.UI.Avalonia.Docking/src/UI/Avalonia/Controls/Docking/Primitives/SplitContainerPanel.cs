/*
 * Lays out docked child controls in a single row or column, giving each one the length stored in
 * its SlotLength attached property and putting a splitter in each gap between them. Controls are
 * added and removed only through SlotElements; its change handler copies them into Children and
 * keeps one splitter fewer than there are slot elements. MeasureOverride and ArrangeOverride both
 * call UpdateSlotLengths, which fits each docking slot's docked, minimum and maximum sizes into
 * the available extent and writes the results to SlotLength before any child is measured or
 * arranged. The Compute*Size methods add up the same sizes for an owner, and ApplyDockedSizes
 * copies the slot lengths back into each DockedSize.
 */
using QuaneniaSoftware.Internal; using QuaneniaSoftware.UI.Avalonia;
using Avalonia;
using Avalonia.VisualTree;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives
{
	/// <summary>
	/// Represents a panel that hosts resizable slots separated by splitters.
	/// </summary>
	public class SplitContainerPanel : global::Avalonia.Controls.Panel, IOrientedElement
	{
		/// <summary>
		/// Identifies the <see cref="Orientation"/> dependency property.
		/// </summary>
		public static readonly global::Avalonia.StyledProperty<global::Avalonia.Layout.Orientation> OrientationProperty =
			global::Avalonia.AvaloniaProperty.Register<SplitContainerPanel, global::Avalonia.Layout.Orientation>(nameof(Orientation));

		/// <summary>
		/// Identifies the <see cref="SlotLength"/> attached dependency property.
		/// </summary>
		public static readonly global::Avalonia.AttachedProperty<double> SlotLengthProperty =
			global::Avalonia.AvaloniaProperty.RegisterAttached<global::Avalonia.Controls.Control, double>("SlotLength", typeof(SplitContainerPanel),
				200d);

		/// <summary>
		/// These splitters are also in Children. The list holds one fewer than SlotElements.Count,
		/// counting non-docking elements too, so any splitter past the last docking gap is switched
		/// off in UpdateSlotLengths.
		/// </summary>
		private readonly List<SplitContainerSplitter> splitters = new List<SplitContainerSplitter>();

		/// <summary>
		/// Gets the collection of slot elements.
		/// </summary>
		public DeferrableObservableCollection<global::Avalonia.Controls.Control> SlotElements { get; } = new DeferrableObservableCollection<global::Avalonia.Controls.Control>(null, false);
		
		/// <summary>
		/// The class handler applies to every instance, so a change of Orientation reaches the
		/// splitters that already exist.
		/// </summary>
		static SplitContainerPanel() {
			OrientationProperty.Changed.AddClassHandler<SplitContainerPanel>(
				static (x, _) => x.OnOrientationChanged());
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="SplitContainerPanel"/> class.
		/// </summary>
		public SplitContainerPanel()
		{
			// Children and splitters change only through this handler, so controls must be added
			// to SlotElements and not to Children directly.
			SlotElements.CollectionChanged += this.OnSlotElementsCollectionChanged;
		}
		
		/// <summary>
		/// Nested SplitContainer slots whose SplitPanel is still null are measured before the slot lengths
		/// are computed.
		/// </summary>
		private void AssignSizes(global::Avalonia.Size constraint) {
			// MeasureOverride calls this before UpdateSlotLengths, so a nested container that has
			// no SplitPanel yet is measured first.
			foreach (SplitContainer nestedSplitContainer in SlotElements.OfType<SplitContainer>())
				if (nestedSplitContainer.SplitPanel == null)
					nestedSplitContainer.Measure(constraint);
		}

		/// <summary>
		/// Returns the nearest SplitContainer ancestor in the visual tree, or null while the panel
		/// is not attached under one.
		/// </summary>
		internal SplitContainer? FindOwningSplitContainer()
			=> this.FindAncestorOfType<SplitContainer>();
		
		/// <summary>
		/// Counts docking slots only, so zero or one docking slot gives zero splitters for the size
		/// sums.
		/// </summary>
		internal int GetSplitterCount() => global::System.Math.Max(0, this.GetDockingSlotElementCount() - 1);

		/// <summary>
		/// Falls back to 5 when there is no owner or dock site, raises anything below 1 to 1, then
		/// rounds; for example 2.6 gives 3 and 0.4 gives 1.
		/// </summary>
		internal double GetSplitterThickness()
			=> global::System.Math.Round(global::System.Math.Max(1d, this.FindOwningSplitContainer()?.DockSite?.SplitterSize ?? 5d));

		/// <summary>
		/// Adds the docked extents and the splitters along the axis, and keeps the largest ascent,
		/// which is never below 50. For example, docked extents 100 and 150 with 5-wide splitters
		/// give an extent of 255. With no docking slot the result is 200 by 200.
		/// </summary>
		internal global::Avalonia.Size ComputeDesiredSize() {
			var actuallyVisibleDockedElements = this.GetDockingSlotElements().ToArray();
			if (actuallyVisibleDockedElements.Length == 0)
				return new(200d, 200d);

			double splitterThickness = this.GetSplitterThickness();
			double totalExtent = this.GetSplitterCount() * splitterThickness;
			double maxAscent = 50d;
			foreach (var dockedElement in actuallyVisibleDockedElements.OfType<IDockedContainer>()) {
				var dockedSize = dockedElement.DockedSize;
				totalExtent += this.GetSizeExtent(dockedSize);
				maxAscent = global::System.Math.Max(maxAscent, this.GetSizeAscent(dockedSize));
			}
			return this.CreateSize(totalExtent, maxAscent);
		}

		/// <summary>
		/// The extent is the sum of the maximum extents, which is infinite if any one of them is.
		/// The ascent is the smallest maximum ascent, because the cross axis cannot exceed the
		/// tightest cap. With no docking slot, both dimensions are unbounded.
		/// </summary>
		internal global::Avalonia.Size ComputeMaxSize() {
			var actuallyVisibleDockedElements = this.GetDockingSlotElements().ToArray();
			if (actuallyVisibleDockedElements.Length == 0)
				return new(global::System.Double.PositiveInfinity, global::System.Double.PositiveInfinity);

			double splitterThickness = this.GetSplitterThickness();
			double totalExtent = this.GetSplitterCount() * splitterThickness;
			double minAscent = global::System.Double.PositiveInfinity;
			foreach (var dockedElement in actuallyVisibleDockedElements.OfType<IDockedContainer>()) {
				var dockedMaxSize = dockedElement.MaxSize;
				totalExtent += this.GetSizeExtent(dockedMaxSize);
				minAscent = global::System.Math.Min(minAscent, this.GetSizeAscent(dockedMaxSize));
			}
			return this.CreateSize(totalExtent, minAscent);
		}

		/// <summary>
		/// The extent is the sum of the minimum extents plus the splitters, and the ascent is the
		/// largest minimum ascent. With no docking slot the result is a zero size.
		/// </summary>
		internal global::Avalonia.Size ComputeMinSize() {
			var actuallyVisibleDockedElements = this.GetDockingSlotElements().ToArray();
			if (actuallyVisibleDockedElements.Length == 0)
				return default;

			double splitterThickness = this.GetSplitterThickness();
			double totalExtent = this.GetSplitterCount() * splitterThickness;
			double maxAscent = 0d;
			foreach (var dockedElement in actuallyVisibleDockedElements.OfType<IDockedContainer>()) {
				var dockedMinSize = dockedElement.MinSize;
				totalExtent += this.GetSizeExtent(dockedMinSize);
				maxAscent = global::System.Math.Max(maxAscent, this.GetSizeAscent(dockedMinSize));
			}
			return this.CreateSize(totalExtent, maxAscent);
		}

		/// <summary>
		/// Re-runs the filter over SlotElements on every call.
		/// </summary>
		private int GetDockingSlotElementCount() => this.GetDockingSlotElements().Count();

		/// <summary>
		/// Lazy filter that keeps SlotElements order, which is the order that sizing, splitters and
		/// arrangement all follow.
		/// </summary>
		internal IEnumerable<global::Avalonia.Controls.Control> GetDockingSlotElements()
			=> SlotElements.Where(static x => IsDockingSlotElement(x));

		/// <summary>
		/// Other controls in SlotElements are still children and are measured, but they get no slot
		/// length, splitter or arranged rectangle.
		/// </summary>
		private static bool IsDockingSlotElement(global::Avalonia.Controls.Control element)
			=> element is IDockedContainer { ContainsDockingWindows: true } or IDockedContainer { ContainsWorkspace: true };
		
		/// <summary>
		/// Gives every existing splitter the new orientation, then asks for a fresh layout because
		/// extents and ascents swap axes.
		/// </summary>
		private void OnOrientationChanged() {
			foreach (var child in this.splitters) {
				child.Orientation = this.Orientation;
			}
			this.InvalidateMeasure();
			this.InvalidateArrange();
		}
		
		/// <summary>
		/// On Reset, Children is rebuilt from SlotElements and every splitter is dropped; the loops
		/// below then recreate the full set. Otherwise removed items leave Children, and new items
		/// are inserted at index 0 so they sit ahead of the splitters that are appended at the end.
		/// Positions come from SlotElements order in ArrangeOverride, not from Children order.
		/// </summary>
		private void OnSlotElementsCollectionChanged(object sender, global::System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
			if (e.Action == global::System.Collections.Specialized.NotifyCollectionChangedAction.Reset) {
				// Reset remove all and add back
				this.Children.Clear();
				this.splitters.Clear();
				foreach (var child in this.SlotElements) {
					if (child != null) {
						this.Children.Add(child);
					}
				}
			}
			else {
				// Iterate removed
				if (e.OldItems != null) {
					foreach (var child in e.OldItems.OfType<global::Avalonia.Controls.Control>()) {
						if (child != null && this.Children.Contains(child)) {
							this.Children.Remove(child);
						}
					}
				}
				
				if (e.NewItems != null) {
					foreach (var child in e.NewItems.OfType<global::Avalonia.Controls.Control>()) {
						if (child != null && !this.Children.Contains(child)) {
							this.Children.Insert(0, child);
						}
					}
				}
			}
			
			// Handle the splitters
			var requiredSplitterCount = global::System.Math.Max(0, this.SlotElements.Count - 1);
			// Removes extra splitters from the front of the list, taking each one out of Children
			// as well.
			while (this.splitters.Count > requiredSplitterCount) {
				var splitter = this.splitters[0];
				this.Children.Remove(splitter);
				this.splitters.Remove(splitter);
			}
			// New splitters take the current orientation and are appended after the slot controls
			// in Children.
			while (this.splitters.Count < requiredSplitterCount) {
				var splitter = new SplitContainerSplitter() {
					Orientation = this.Orientation,
				};
				this.Children.Add(splitter);
				this.splitters.Add(splitter);
			}
		}
		
		/// <summary>
		/// Writes each docking slot's SlotLength into the extent of its DockedSize and keeps its
		/// ascent. When a nested SplitContainer runs at right angles to this panel, this panel's
		/// axis is the cross axis of its children, so each docking child of that nested container
		/// has its size along this panel's axis set to the container's new length, and its other
		/// dimension is kept.
		/// </summary>
		internal void ApplyDockedSizes() {
			foreach (var dockedElement in this.GetDockingSlotElements().ToArray()) {
				if (dockedElement is IDockedContainer dockableElement) {
					dockableElement.DockedSize = this.CreateSize(GetSlotLength(dockedElement), this.GetSizeAscent(dockableElement.DockedSize));
					if (dockableElement is SplitContainer nestedSplitContainer && nestedSplitContainer.Orientation != this.Orientation) {
						var panel = nestedSplitContainer.SplitPanel;
						if (panel != null)
							foreach (var dockedElementInNestedPanel in panel.GetDockingSlotElements().ToArray().OfType<IDockedContainer>())
								dockedElementInNestedPanel.DockedSize = this.CreateSize(this.GetSizeExtent(dockableElement.DockedSize), this.GetSizeAscent(dockedElementInNestedPanel.DockedSize));
					}
				}
			}
		}

		/// <summary>
		/// Scratch record for one non-workspace slot during UpdateSlotLengths. The lengths are in
		/// extent units, and the weight is used only when there is no workspace.
		/// </summary>
		private sealed class SlotLayout {
			private double dockedLength;
			private double weight;
			private readonly global::Avalonia.Controls.Control element;
			private double length;
			private double maxLength;
			private double minLength;

			public SlotLayout(global::Avalonia.Controls.Control element) {
				this.element = element ?? throw new ArgumentNullException(nameof(element));
			}

			public double GetDockedLength() => this.dockedLength;

			public void SetDockedLength(double value) => this.dockedLength = value;

			public double GetWeight() => this.weight;

			public void SetWeight(double value) => this.weight = value;

			public global::Avalonia.Controls.Control GetElement() => this.element;

			public double GetLength() => this.length;

			public void SetLength(double value) => this.length = value;

			public double GetMaxLength() => this.maxLength;

			public void SetMaxLength(double value) => this.maxLength = value;

			public double GetMinLength() => this.minLength;

			public void SetMinLength(double value) => this.minLength = value;
		}
		
		/// <summary>
		/// Turns the docking slots into SlotLength values that fill finalExtent minus the
		/// splitters. A workspace slot absorbs slack first; without one, the other slots shrink or
		/// grow by weight. When updateSplitterDistances is set, each splitter's offset and
		/// neighbours are also placed.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		private void UpdateSlotLengths(double finalExtent, bool updateSplitterDistances) {
			double splitterThickness = this.GetSplitterThickness();
			var actuallyVisibleDockedElements = this.GetDockingSlotElements().ToArray();
			if (actuallyVisibleDockedElements.Length != 0) {
				double totalSplitterExtent = this.GetSplitterCount() * splitterThickness;
				// The available extent is clamped at 0 when the splitters alone are wider than the
				// panel.
				double totalAvailableExtent = global::System.Math.Max(0d, finalExtent - totalSplitterExtent);
				var resizableSlots = new List<SlotLayout>();
				double totalExtent = 0;
				double totalMinSize = 0;
				double totalMaxSize = 0;
				IDockedContainer? workspaceSlot = null;
				global::Avalonia.Controls.Control? workspaceElement = null;
				foreach (var actuallyVisibleDockedElement in actuallyVisibleDockedElements) {
					if (actuallyVisibleDockedElement is IDockedContainer dockableElement) {
						// If several slots contain a workspace, only the last one is kept as the
						// workspace.
						if (dockableElement.ContainsWorkspace) {
							workspaceSlot = dockableElement;
							workspaceElement = actuallyVisibleDockedElement;
						}
						else {
							double minSize = global::System.Math.Ceiling(this.GetSizeExtent(dockableElement.MinSize));
							double maxSize = global::System.Math.Ceiling(this.GetSizeExtent(dockableElement.MaxSize));
							// The docked extent is clamped to the slot's minimum and maximum (the
							// minimum wins if it is larger), raised to at least 1 and rounded up.
							// With min 50 and max 300, a docked extent of 20.4 gives 50 and 120.2
							// gives 121.
							double size = global::System.Math.Ceiling(global::System.Math.Max(1d, global::System.Math.Max(minSize, global::System.Math.Min(maxSize, this.GetSizeExtent(dockableElement.DockedSize)))));
							totalExtent += size;
							totalMinSize += minSize;
							totalMaxSize += maxSize;
							var slotLayout = new SlotLayout(actuallyVisibleDockedElement);
							slotLayout.SetMinLength(minSize);
							slotLayout.SetMaxLength(maxSize);
							slotLayout.SetDockedLength(size);
							slotLayout.SetLength(size);
							resizableSlots.Add(slotLayout);
						}
					}
				}

				// If a workspace exists, it takes precedence
				if (workspaceSlot != null && workspaceElement != null) {
					double workspaceMinSize = global::System.Math.Ceiling(this.GetSizeExtent(workspaceSlot.MinSize));

					// With an available extent of 1000, other slots totalling 300 and a workspace
					// minimum of 200, the workspace gets 700.
					if (totalExtent <= totalAvailableExtent - workspaceMinSize)
						SetSlotLength(workspaceElement, totalAvailableExtent - totalExtent);

					else if (totalMinSize <= totalAvailableExtent - workspaceMinSize) {
						// Here the workspace is held at its minimum and the other slots give up
						// the excess.
						SetSlotLength(workspaceElement, workspaceMinSize);

						if (resizableSlots.Count > 0) {
							double availableResizableExtent = totalAvailableExtent - workspaceMinSize;
							double overExtent = global::System.Math.Ceiling(global::System.Math.Max(0, totalExtent - availableResizableExtent));
							while (overExtent > 0) {
								var availableSlots = resizableSlots.Where(x => x.GetLength() > x.GetMinLength());
								int availableCount = availableSlots.Count();
								if (availableCount == 0)
									break;
								
   								double totalSubtractedExtent = 0;
								// Each round splits the excess evenly, rounded up and capped by
								// each slot's room above its minimum. For example, an excess of 10
								// over three slots takes 4, 4 and then the remaining 2.
								double sizeIndividual = global::System.Math.Ceiling(overExtent / availableCount);
								foreach (var availableSlot in availableSlots) {
									double delta = global::System.Math.Min(global::System.Math.Max(0, availableSlot.GetLength() - availableSlot.GetMinLength()), global::System.Math.Min(sizeIndividual, overExtent));
									availableSlot.SetLength(availableSlot.GetLength() - delta);
									totalSubtractedExtent += delta;
									overExtent -= delta;
								}
								// Stops when a round removes nothing, so the loop cannot spin; the
								// excess may then stay unresolved.
								if (totalSubtractedExtent == 0)
									break;
							}
						}
					}

					else {
						// Nothing fits, so every docking slot, the workspace included, gets
						// floor(available / count), which may be below its minimum, and the
						// workspace takes the remainder. For example, 1000 over 3 gives 333, 333
						// and 334.
						var size = global::System.Math.Floor(totalAvailableExtent / actuallyVisibleDockedElements.Length);
						SetSlotLength(workspaceElement, totalAvailableExtent - (resizableSlots.Count * size));
						foreach (var resizableSlot in resizableSlots)
							resizableSlot.SetLength(size);
					}
				}
				else {
					// Each slot's weight is its share of the total clamped extent. totalExtent is
					// positive here because every slot contributes at least 1.
					foreach (var resizableSlot in resizableSlots)
						resizableSlot.SetWeight(global::System.Math.Max(resizableSlot.GetMinLength(), resizableSlot.GetDockedLength()) / totalExtent);

					if (totalMinSize <= totalAvailableExtent) {
						if (resizableSlots.Count > 0) {
							SlotLayout? lastSlot = null;
							// Shrink/grow to the available extent
							double remainingExtent = totalExtent - totalAvailableExtent;
							if (remainingExtent > 0) {
								// Shrink
								remainingExtent = global::System.Math.Ceiling(remainingExtent);
								while (remainingExtent > 0) {
									var availableSlots = resizableSlots.Where(x => x.GetLength() > x.GetMinLength());
									if (!availableSlots.Any())
										break;
									
									double totalPercent = availableSlots.Sum(x => x.GetWeight());
									double totalSubtractedExtent = 0;
									foreach (var availableSlot in availableSlots) {
										// Each slot gives up its weighted share of what is left
										// (at least 1), capped by its room above its minimum and
										// by the amount still unassigned in this round. Math.Round
										// rounds halves to even, so with 30 to remove and weights
										// 0.25 and 0.75 the slots lose 8 and then 22.
										double delta = global::System.Math.Min(global::System.Math.Max(0, availableSlot.GetLength() - availableSlot.GetMinLength()), global::System.Math.Min(remainingExtent - totalSubtractedExtent, global::System.Math.Max(1, global::System.Math.Round((availableSlot.GetWeight() / totalPercent) * remainingExtent))));
										availableSlot.SetLength(availableSlot.GetLength() - delta);
										totalSubtractedExtent += delta;
										lastSlot = availableSlot;
										// Ends the round once the target is met, so later slots
										// keep their length.
										if (remainingExtent - totalSubtractedExtent <= 0)
											break;
									}
									if (totalSubtractedExtent == 0)
										break;
									remainingExtent -= totalSubtractedExtent;
								}
							}
							else if (remainingExtent < 0) {
								// Grow
								remainingExtent = global::System.Math.Ceiling(global::System.Math.Abs(remainingExtent));
								while (remainingExtent > 0) {
									var availableSlots = resizableSlots.Where(x => x.GetLength() < x.GetMaxLength());
									if (!availableSlots.Any())
										break;
									
									double totalPercent = availableSlots.Sum(x => x.GetWeight());
									double totalAddedExtent = 0;
									foreach (var availableSlot in availableSlots) {
										// Growth is not capped by the amount remaining, so the
										// minimum step of 1 can overshoot. For example, growing by
										// 3 across five slots adds 5 and leaves the remainder at
										// -2.
										double delta = global::System.Math.Min(global::System.Math.Max(0, availableSlot.GetMaxLength() - availableSlot.GetLength()), global::System.Math.Max(1, global::System.Math.Round((availableSlot.GetWeight() / totalPercent) * remainingExtent)));
										availableSlot.SetLength(availableSlot.GetLength() + delta);
										totalAddedExtent += delta;
										lastSlot = availableSlot;
									}
									if (totalAddedExtent == 0)
										break;
									remainingExtent -= totalAddedExtent;
								}
							}

							// Only the grow path can leave a negative remainder; the overshoot is
							// taken back from the last slot that grew.
							if (remainingExtent < 0 && lastSlot != null) {
								lastSlot.SetLength(global::System.Math.Max(0, lastSlot.GetLength() + remainingExtent));
							}
						}
					}
					else {
						// Minimum sizes don't fit, so the slots are split evenly and the last one
						// absorbs the rounding. For example, 100 over three slots gives 33, 33 and
						// 34.
						double remainingExtent = totalAvailableExtent;
						double sizeIndividual = global::System.Math.Floor(remainingExtent / actuallyVisibleDockedElements.Length);
						for (int index = 0; index < resizableSlots.Count; index++) {
							var activeSlot = resizableSlots[index];
							if (index < resizableSlots.Count - 1) {
								activeSlot.SetLength(sizeIndividual);
								remainingExtent = global::System.Math.Max(0, remainingExtent - sizeIndividual);
							}
							else {
								activeSlot.SetLength(remainingExtent);
								remainingExtent = 0;
							}
						}
					}
				}

				// The workspace already got its SlotLength above; here the other slots' computed
				// lengths are written out.
				foreach (var resizableSlot in resizableSlots)
					SetSlotLength(resizableSlot.GetElement(), resizableSlot.GetLength());
			}

			// Splitter i sits after docking slot i, at the running total of the earlier slot
			// lengths and splitters. With lengths 200, 300 and 250 and thickness 5, the offsets
			// are 200 and 505. Splitters beyond the docking gaps stop taking hits.
			if (updateSplitterDistances) {
				double runningDistance = 0;
				for (int index = 0; index < splitters.Count; index++) {
					if (index < actuallyVisibleDockedElements.Length - 1) {
						runningDistance += GetSlotLength(actuallyVisibleDockedElements[index]);
						splitters[index].SplitOffset = runningDistance;
						splitters[index].ElementBefore = actuallyVisibleDockedElements[index];
						splitters[index].ElementAfter = actuallyVisibleDockedElements[index + 1];
						splitters[index].IsHitTestVisible = true;
						runningDistance += splitterThickness;
					}
					else {
						splitters[index].IsHitTestVisible = false;
					}
				}
			}
		}

		/// <summary>
		/// When overridden in a derived class, returns class-specific arrangement by
		/// the element.
		/// </summary>
		/// <param name="finalSize">The actual size that is used after the element is arranged in layout.</param>
		/// <returns>
		/// The actual size that is used after the element is arranged in layout.
		/// </returns>
		protected override global::Avalonia.Size ArrangeOverride(global::Avalonia.Size finalSize) {
			// Extent and ascent are floored so that slot rectangles use whole units.
			double finalExtent = global::System.Math.Floor(this.GetSizeExtent(finalSize));
			double finalAscent = global::System.Math.Floor(this.GetSizeAscent(finalSize));
			this.UpdateSlotLengths(finalExtent, true);

			double runningDistance = 0;
			double splitterThickness = this.GetSplitterThickness();
			var orientation = this.Orientation;
			// Walks SlotElements in order and places docking slots end to end along the axis;
			// non-docking elements are not arranged here.
			for (int index = 0; index < this.SlotElements.Count; index++) {
				var element = this.SlotElements[index];
				if (IsDockingSlotElement(element)) {
					global::Avalonia.Rect rect;
					var slotLength = GetSlotLength(element);
					if (orientation == global::Avalonia.Layout.Orientation.Horizontal)
						rect = new global::Avalonia.Rect(runningDistance, 0, slotLength, finalAscent);
					else
						rect = new global::Avalonia.Rect(0, runningDistance, finalAscent, slotLength);
					element.Arrange(rect);
					// Each step advances by the slot length plus one splitter thickness, which
					// matches the offsets computed for the splitters.
					runningDistance += slotLength + splitterThickness;
				}
			}

			// Active splitters use the SplitOffset set during UpdateSlotLengths; inactive ones are
			// arranged into an empty rectangle.
			foreach (var splitter in this.splitters) {
				if (splitter.IsHitTestVisible) {
					if (orientation == global::Avalonia.Layout.Orientation.Horizontal)
						splitter.Arrange(new global::Avalonia.Rect(splitter.SplitOffset, 0, splitterThickness, finalAscent));
					else
						splitter.Arrange(new global::Avalonia.Rect(0, splitter.SplitOffset, finalAscent, splitterThickness));
				}
				else
					splitter.Arrange(new global::Avalonia.Rect());
			}

			// The panel always claims the full final size it was given.
			return finalSize;
		}
		
		/// <summary>
		/// When overridden in a derived class, measures the size in layout required for
		/// child elements and determines a size for the <see cref="T:Avalonia.Controls.Panel" />
		/// derived class.
		/// </summary>
		/// <param name="availableSize">The available size that the parent element can give to the child elements.</param>
		/// <returns>
		/// The size that this element determines it needs during layout, based on its calculations of child element sizes.
		/// </returns>
		protected override global::Avalonia.Size MeasureOverride(global::Avalonia.Size availableSize) {
			double splitterThickness = this.GetSplitterThickness();
			double totalSplitterExtent = this.GetSplitterCount() * splitterThickness;
			// The result starts with the splitters' total extent and zero ascent, and each docking
			// child's desired size is then added to it.
			var resultSize = this.CreateSize(totalSplitterExtent, 0);
			double availableExtent = global::System.Math.Floor(this.GetSizeExtent(availableSize));
			double availableAscent = global::System.Math.Floor(this.GetSizeAscent(availableSize));
			// Slot lengths are computed here without placing splitters, so every child can be
			// measured against its own SlotLength.
			this.AssignSizes(availableSize);
			this.UpdateSlotLengths(availableExtent, false);
			// Every non-null slot element is measured, including non-docking ones at their
			// SlotLength (which defaults to 200), but only docking slots add to the result.
			foreach (var child in this.SlotElements) {
				if (child != null) {
					double slotLength = GetSlotLength(child);
					child.Measure(this.CreateSize(slotLength, availableAscent));
					if (IsDockingSlotElement(child))
						resultSize = this.CreateSize(this.GetSizeExtent(resultSize) + this.GetSizeExtent(child.DesiredSize), global::System.Math.Max(this.GetSizeAscent(resultSize), this.GetSizeAscent(child.DesiredSize)));
				}
			}

			// Each splitter is measured at the splitter thickness along the axis and the full
			// available ascent across it.
			foreach (var splitter in this.splitters)
				splitter.Measure(this.CreateSize(splitterThickness, availableAscent));

			return resultSize;
		}
		/// <summary>
		/// Gets the orientation.
		/// </summary>
		public global::Avalonia.Layout.Orientation Orientation => this.GetValue(OrientationProperty);

		/// <summary>
		/// Gets the value of the <see cref="SlotLengthProperty"/> attached dependency property for a control.
		/// </summary>
		/// <param name="obj">The control.</param>
		/// <returns>The control's slot length.</returns>
		public static double GetSlotLength(global::Avalonia.AvaloniaObject obj) => obj.GetValue(SlotLengthProperty);

		/// <summary>
		/// Sets the value of the <see cref="SlotLengthProperty"/> dependency property for a control.
		/// </summary>
		/// <param name="obj">The control.</param>
		/// <param name="value">The <see cref="SlotLengthProperty"/> value.</param>
		public static void SetSlotLength(global::Avalonia.AvaloniaObject obj, double value) => obj.SetValue(SlotLengthProperty, value);
	}
}
