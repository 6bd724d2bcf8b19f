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

	/// <summary>The item of the ribbon's context menu that adds a control to the quick access toolbar: "Add to Quick Access Toolbar".</summary>
	UIQuickAccessToolBarAddItemText,

	/// <summary>The item of the ribbon's context menu that removes a control from the quick access toolbar: "Remove from Quick Access Toolbar".</summary>
	UIQuickAccessToolBarRemoveItemText,

	/// <summary>The heading and tooltip of the quick access toolbar's customize button: "Customize Quick Access Toolbar".</summary>
	UIQuickAccessToolBarCustomizeButtonText,

	/// <summary>The menu item that moves the quick access toolbar above the ribbon: "Show Above the Ribbon".</summary>
	UIQuickAccessToolBarShowAboveText,

	/// <summary>The menu item that moves the quick access toolbar below the ribbon: "Show Below the Ribbon".</summary>
	UIQuickAccessToolBarShowBelowText,

	/// <summary>The options menu item that shows or hides the quick access toolbar: "Show Quick Access Toolbar".</summary>
	UIQuickAccessToolBarShowText,

	/// <summary>The tooltip of a toolbar's overflow button: "More controls".</summary>
	UIToolBarOverflowButtonText,

	/// <summary>The tooltip of the ribbon's options button: "Ribbon display options".</summary>
	UIRibbonOptionsButtonText,

	/// <summary>The options menu item that minimizes the ribbon to its tabs: "Show Tabs Only".</summary>
	UIRibbonMinimizeText,

	/// <summary>The options menu item that picks the classic layout: "Classic Ribbon".</summary>
	UIRibbonClassicLayoutText,

	/// <summary>The options menu item that picks the simplified layout: "Simplified Ribbon".</summary>
	UIRibbonSimplifiedLayoutText,

}
