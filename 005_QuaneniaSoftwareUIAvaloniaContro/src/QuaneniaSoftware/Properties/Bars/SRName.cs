namespace QuaneniaSoftware.Properties.Bars;

/// <summary>
/// Specifies the names of the localized strings of the bars product.
/// </summary>
public enum SRName {

	/// <summary>The label of the ribbon's application button: "File".</summary>
	UIApplicationButtonText,

	/// <summary>The tooltip of a ribbon group's overflow button: "More options".</summary>
	UIRibbonGroupOverflowButtonText,

	/// <summary>The heading of the date column of a recent document list: "Date modified".</summary>
	UIRecentDocumentControlDateTimeColumnText,

	/// <summary>The heading of the name column of a recent document list: "Name".</summary>
	UIRecentDocumentControlNameColumnText,

	/// <summary>The filter menu item of a menu gallery that shows all categories: "All".</summary>
	UIRibbonMenuItemAllFilterText,

}
