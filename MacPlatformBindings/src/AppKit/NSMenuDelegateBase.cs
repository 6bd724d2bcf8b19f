namespace MacPlatformBindings.AppKit
{
    /// <summary>
    /// Abstract base class for menu delegates to implement menu lifecycle callbacks
    /// </summary>
    public abstract class NSMenuDelegateBase : NSMenuDelegate
    {
        /// <summary>
        /// Called before the menu is displayed
        /// </summary>
        /// <param name="menu">The menu that will be displayed</param>
        public abstract void MenuWillOpen(NSMenu menu);
        
        /// <summary>
        /// Called after the menu has closed (optional)
        /// </summary>
        /// <param name="menu">The menu that was closed</param>
        public virtual void MenuDidClose(NSMenu menu) { }

        protected override void OnMenuWillOpen(NSMenu menu) => MenuWillOpen(menu);
        protected override void OnMenuDidClose(NSMenu menu) => MenuDidClose(menu);
    }
}
