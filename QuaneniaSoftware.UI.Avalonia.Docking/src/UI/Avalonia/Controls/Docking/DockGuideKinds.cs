using System;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking
{
	/// <summary>
	/// Specifies types of dock guides.
	/// </summary>
	[Flags]
	public enum DockGuideKinds
	{
		/// <summary>
		/// No dock guide.
		/// </summary>
		None = 0,

		/// <summary>
		/// The outer-left dock guide.
		/// </summary>
		OuterLeft = 1,

		/// <summary>
		/// The outer-top dock guide.
		/// </summary>
		OuterTop = 2,

		/// <summary>
		/// The outer-right dock guide.
		/// </summary>
		OuterRight = 4,

		/// <summary>
		/// The outer-bottom dock guide.
		/// </summary>
		OuterBottom = 8,

		/// <summary>
		/// The outer dock guides.
		/// </summary>
		Outer = 15, // OuterLeft | OuterTop | OuterRight | OuterBottom;

		/// <summary>
		/// The inner-left dock guide.
		/// </summary>
		InnerLeft = 16,

		/// <summary>
		/// The inner-top dock guide.
		/// </summary>
		InnerTop = 32,

		/// <summary>
		/// The inner-right dock guide.
		/// </summary>
		InnerRight = 64,

		/// <summary>
		/// The inner-bottom dock guide.
		/// </summary>
		InnerBottom = 128,

		/// <summary>
		/// The inner dock guides.
		/// </summary>
		Inner = 240, // InnerLeft | InnerTop | InnerRight | InnerBottom;

		/// <summary>
		/// The center dock guide.
		/// </summary>
		Center = 256,
	}
}
