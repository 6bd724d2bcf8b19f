namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

using QuaneniaSoftware.Internal;

using global::Avalonia;
using global::Avalonia.Controls.Primitives;
using global::Avalonia.Input;
using global::Avalonia.Layout;
using global::Avalonia.Media;

/// <summary>
/// Serves as a base class for splitter objects that can be located between documents or tool windows.
/// </summary>
public abstract class SplitterBase : TemplatedControl, IOrientedElement {
	private IPointer? capturingPointer;
	private Point lastMousePoint;
	private SplitDragProcessor? splitDragProcessor;
	private double splitRatioTranslation;
	private double splitOffset;
	private bool isTranslationApplied = true;
	
	/// <summary>
	/// Identifies the <c>HighlightBrush</c> dependency property.
	/// </summary>
	public static readonly StyledProperty<IBrush?> HighlightBrushProperty =
		AvaloniaProperty.Register<SplitterBase, IBrush?>(
			"HighlightBrush"
		);
	
	/// <summary>
	/// Identifies the <see cref="IsHighlighted"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<bool> IsHighlightedProperty =
		AvaloniaProperty.Register<SplitterBase, bool>(
			nameof(IsHighlighted)
		);
	
	/// <summary>
	/// Identifies the <see cref="Orientation"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<Orientation> OrientationProperty =
		AvaloniaProperty.Register<SplitterBase, Orientation>(
			nameof(Orientation),
			defaultValue: Orientation.Horizontal
		);
	
	/// <summary>
	/// Initializes static members of the <see cref="SplitterBase"/> class.
	/// </summary>
	static SplitterBase() {
		// Handle specific property changes
		OrientationProperty.Changed.AddClassHandler<SplitterBase>((x, e) => x.ResetCursor());
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="SplitterBase"/> class.
	/// </summary>
	protected SplitterBase() {
		ResetCursor();
	}
	
	#region Properties

	#region IsHighlighted
	
	/// <summary>
	/// Sets whether the splitter is highlighted.
	/// </summary>
	public bool IsHighlighted { set => this.SetValue(IsHighlightedProperty, value); }
	
	#endregion

	/// <summary>
	/// Gets or sets whether the split ratio translation is applied to the render transform.
	/// </summary>
	internal bool IsTranslationApplied {
		get => this.isTranslationApplied;
		set => this.isTranslationApplied = value;
	}

	#region Orientation
	
	/// <summary>
	/// Gets or sets the splitter orientation.
	/// </summary>
	public Orientation Orientation {
		get => this.GetValue(OrientationProperty);
		set => this.SetValue(OrientationProperty, value);
	}
	
	#endregion

	/// <summary>
	/// Gets or sets the offset of the splitter along its orientation.
	/// </summary>
	internal double SplitOffset {
		get => this.splitOffset;
		set => this.splitOffset = value;
	}

	/// <summary>
	/// Gets or sets the splitter translation to the split ratio.
	/// </summary>
	internal double SplitRatioTranslation {
		get => this.splitRatioTranslation;
		set {
			this.splitRatioTranslation = value;
			if (base.RenderTransform is not TranslateTransform ttVisual) {
				ttVisual = new TranslateTransform();
				base.RenderTransform = ttVisual;
			}

			var resolvedTranslation =
				this.IsTranslationApplied
					? value
					: 0.0;

			if (this.Orientation == Orientation.Horizontal) {
				ttVisual.X = resolvedTranslation;
				ttVisual.Y = 0;
			} else {
				ttVisual.X = 0;
				ttVisual.Y = resolvedTranslation;
			}
		}
	}
	
	#endregion

	#region Methods
	
	/// <summary>
	/// Creates the split drag processor used to process changes to the split.
	/// </summary>
	/// <returns>
	/// The split drag processor used to process changes to the split.
	/// </returns>
	internal abstract SplitDragProcessor? CreateSplitDragProcessor();

	/// <summary>
	/// Gets the bounds of the splitter.
	/// </summary>
	/// <returns>The bounds of the splitter.</returns>
	internal Rect GetActualRect() => Orientation != Orientation.Horizontal
		? new Rect(new Point(0d, this.SplitOffset), this.Bounds.Size)
		: new Rect(new Point(this.SplitOffset, 0d), this.Bounds.Size);
	
	/// <summary>
	/// Resets the cursor for the orientation.
	/// </summary>
	private void ResetCursor() {
		Cursor = new Cursor(
			this.GetOrientedValue(
				StandardCursorType.SizeWestEast,
				StandardCursorType.SizeNorthSouth
			)
		);
	}
	
	#endregion

	#region Overrides
	
	/// <inheritdoc/>
	protected override void OnPointerCaptureLost(PointerCaptureLostEventArgs e) {
		// Check if a split is being changed
		if (this.splitDragProcessor != null) {
			this.splitDragProcessor.EndDrag(this.lastMousePoint);
			this.splitDragProcessor = null;
		}

		base.OnPointerCaptureLost(e);
	}

	/// <inheritdoc/>
	protected override void OnPointerMoved(PointerEventArgs e) {
		// Check if a split is being changed
		if (this.splitDragProcessor != null) {
			this.lastMousePoint = e.GetPosition(this.splitDragProcessor.GetReferenceVisual());
			this.splitDragProcessor.UpdateDrag(this.lastMousePoint);
		}
		
		base.OnPointerMoved(e);
	}

	/// <inheritdoc/>
	protected override void OnPointerPressed(PointerPressedEventArgs e) {
		if (!e.Handled && this.splitDragProcessor == null) {
			var splitDragProcessor = this.CreateSplitDragProcessor();
			if (splitDragProcessor !=  null) {
				e.Handled = true;

				this.capturingPointer = e.Pointer;
				this.capturingPointer.Capture(this);

				this.splitDragProcessor = splitDragProcessor;
				this.lastMousePoint = e.GetPosition(this.splitDragProcessor.GetReferenceVisual());
				this.splitDragProcessor.BeginDrag(this.lastMousePoint);
			}
		}
		
		base.OnPointerPressed(e);
	}

	/// <inheritdoc/>
	protected override void OnPointerReleased(PointerReleasedEventArgs e) {
		// Check if a split is being changed
		if (this.splitDragProcessor != null) {
			e.Handled = true;
			this.splitDragProcessor.EndDrag(e.GetPosition(this.splitDragProcessor.GetReferenceVisual()));
			this.splitDragProcessor = null;
			this.capturingPointer?.Capture(null);
			this.capturingPointer = null;
		}

		base.OnPointerReleased(e);
	}

	#endregion
}
