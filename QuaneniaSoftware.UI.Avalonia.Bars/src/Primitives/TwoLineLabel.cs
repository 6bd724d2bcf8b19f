using System;
using System.Linq;
using System.Text.RegularExpressions;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Threading;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives {
	/// <summary>
	/// Represents a label which splits it's contents into two lines.
	/// </summary>
	[PseudoClasses(":indicator-alone")]	
	public class TwoLineLabel : TemplatedControl {
	
		private static readonly Regex CamelCaseRegEx = new Regex(@"[^\u0009-\u000D\u0020\u0085\u1680\u180E\u2000-\u200B\u2028\u2029\u205F\u3000\-]+", RegexOptions.Compiled);
		
		/// <summary>
		/// Identifies the <c>HasPopup</c> dependency property.
		/// </summary>
		public static readonly StyledProperty<bool> HasPopupProperty = 
			AvaloniaProperty.Register<TwoLineLabel, bool>(
				"HasPopup",
				defaultValue: false);
		
		/// <summary>
		/// Identifies the <see cref="Line1Text"/> dependency property.
		/// </summary>
		public static readonly DirectProperty<TwoLineLabel, string> Line1TextProperty = 
			AvaloniaProperty.RegisterDirect<TwoLineLabel, string>(
				nameof(Line1Text),
				x => x.Line1Text);
		
		/// <summary>
		/// Identifies the <see cref="Line2Text"/> dependency property.
		/// </summary>
		public static readonly DirectProperty<TwoLineLabel, string> Line2TextProperty = 
			AvaloniaProperty.RegisterDirect<TwoLineLabel, string>(
				nameof(Line2Text),
				x => x.Line2Text);
		
		/// <summary>
		/// Identifies the <c>PopupIndicator</c> dependency property.
		/// </summary>
		public static readonly StyledProperty<object> PopupIndicatorProperty =
			AvaloniaProperty.Register<TwoLineLabel, object>(
				"PopupIndicator",
				defaultValue: null);

		/// <summary>
		/// Identifies the <c>PopupIndicatorTemplate</c> dependency property.
		/// </summary>
		public static readonly StyledProperty<IDataTemplate> PopupIndicatorTemplateProperty =
			AvaloniaProperty.Register<TwoLineLabel, IDataTemplate>(
				"PopupIndicatorTemplate");

		/// <summary>
		/// Identifies the <see cref="Text"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<string> TextProperty = 
			AvaloniaProperty.Register<TwoLineLabel, string>(
				nameof(Text));
		
		/// <summary>
		/// Identifies the <see cref="UseSingleLine"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<bool> UseSingleLineProperty = 
			AvaloniaProperty.Register<TwoLineLabel, bool>(
				nameof(UseSingleLine),
				defaultValue: false);
		
		private string line1Text;
		private string line2Text;
		
		/// <summary>
		/// Initializes static members of the <see cref="TwoLineLabel"/> class.
		/// </summary>
		static TwoLineLabel() {

			// Measure changes
			AffectsMeasure<TwoLineLabel>(TextProperty, UseSingleLineProperty);
		}

		private void Initialize() {
		
			// Clean up the text
			var text = (this.Text ?? string.Empty).Replace("\n", " ").Trim();
			
			// See if we want only one line
			if (this.UseSingleLine) {
				this.Line1Text = string.Empty;
				this.Line2Text = text;
				return;
			}
					
			// Match camelcase
			var matches = CamelCaseRegEx.Matches(text);

			// If there are only one or fewer matches or we want a single line explicitly, use the entire text in the first line
			if ((matches.Count <= 1) || (this.UseSingleLine)) {
				this.Line1Text = text;
				this.Line2Text = string.Empty;
				return;
			}
				
			// Get the width of each individual block
			var matchWidth = new double[matches.Count];
			var totalWidth = 0d;
			var typeface = new Typeface(this.FontFamily, this.FontStyle, this.FontWeight, this.FontStretch);
			var fontSize = this.FontSize;
			for (var i = 0; i < matchWidth.Length; i++) {
				matchWidth[i] = new FormattedText(matches[i].Value.Trim(), System.Globalization.CultureInfo.CurrentCulture, this.FlowDirection, typeface, fontSize, Brushes.Black).Width;
				totalWidth += matchWidth[i];
			}

			// If total width has a threshold beneath 28, use the entire text in the first line
			if (totalWidth < 28) {
				this.Line1Text = text;
				this.Line2Text = string.Empty;
				return;
			}
				
			// Cycle through the camelCase pieces peeling off width pieces until the right side is larger than or reaches the left side
			var leftIndex = 0;
			var rightIndex = matchWidth.Length - 1;
			var breakIndex = 1;
			var leftWidth = matchWidth[leftIndex++];
			var rightWidth = matchWidth[rightIndex--];
			while (leftIndex <= rightIndex) {
				if (leftWidth <= rightWidth) {
					leftWidth += matchWidth[leftIndex++];
					breakIndex = leftIndex;
				}
				else {
					rightWidth += matchWidth[rightIndex--];
					breakIndex = rightIndex + 1;
				}
			}
				
			// We have found the natural break, so split on that
			this.Line1Text = text.Substring(0, matches[breakIndex].Index).Trim();
			this.Line2Text = text.Substring(matches[breakIndex].Index, text.Length - matches[breakIndex].Index).Trim();
		}
		
		private void InvalidateLine2PseudoClass() {
			this.PseudoClasses.SetWorkaround(":indicator-alone", string.IsNullOrEmpty(this.Line2Text));
		}

		/// <summary>
		/// Gets the first line of text.
		/// </summary>
		/// <value>The first line of text.</value>
		public string Line1Text {
			get { return this.line1Text; }
			private set { this.SetAndRaise(Line1TextProperty, ref this.line1Text, value); }
		}

		/// <summary>
		/// Gets the second line of text.
		/// </summary>
		/// <value>The second line of text.</value>
		public string Line2Text {
			get { return this.line2Text; }
			private set { this.SetAndRaise(Line2TextProperty, ref this.line2Text, value); }
		}

		/// <summary>
		/// Gets whether a popup indicator follows the text.
		/// </summary>
		public bool HasPopup {
			get { return this.GetValue(HasPopupProperty); }
		}

		/// <summary>
		/// Gets the popup indicator that follows the text.
		/// </summary>
		public object PopupIndicator {
			get { return this.GetValue(PopupIndicatorProperty); }
		}

		/// <summary>
		/// Gets the template of the popup indicator.
		/// </summary>
		public IDataTemplate PopupIndicatorTemplate {
			get { return this.GetValue(PopupIndicatorTemplateProperty); }
		}

		/// <summary>
		/// Gets the <see cref="string"/> to display.
		/// </summary>
		/// <value>The <see cref="string"/> to display.</value>
		public string Text {
			get { return this.GetValue(TextProperty); }
		}

		/// <summary>
		/// Gets if the string should be displayed in a single line without the auto wrapping.
		/// </summary>
		/// <value>One of the enumeration values.</value>
		public bool UseSingleLine {
			get { return this.GetValue(UseSingleLineProperty); }
		}

		/// <summary>
		/// Measures the <see cref="Visual"/>.
		/// </summary>
		/// <param name="availableSize">The size available to the <see cref="Visual"/>.</param>
		/// <returns>A <see cref="Size"/> that represents the size required to fit the element.</returns>
		protected override Size MeasureOverride(Size availableSize) {
			this.Initialize();
			this.InvalidateLine2PseudoClass();
			return base.MeasureOverride(availableSize);
		}
	}
}
