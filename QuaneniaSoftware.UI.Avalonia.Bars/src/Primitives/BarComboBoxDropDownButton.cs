using System;
using System.Collections.Specialized;
using System.ComponentModel;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

/// <summary>
/// Represents the button for the drop-down list in a bar control.
/// </summary>
[ToolboxItem(false)]
public class BarComboBoxDropDownButton : BarPopupButtonBase
{
    /// <summary>
    /// Contains the value of the <see cref="FirstGallery"/> property.
    /// </summary>
    private WeakReference? firstGallery;

    /// <summary>
    /// Whether to handle an unexpected close.
    /// </summary>
    private bool isHandlingClose = false;

    /// <summary>
    /// Initializes a new instance of the <see cref="BarComboBoxDropDownButton"/> class.
    /// </summary>
    public BarComboBoxDropDownButton()
    {
        this.Items.CollectionChanged += this.Items_CollectionChanged;
    }

    /// <summary>
    /// Gets the first gallery in the <see cref="IMenuItem"/> collection.
    /// </summary>
    internal BarMenuGallery? FirstGallery
    {
        get
        {
            if (this.firstGallery is not null)
            {
                if (this.firstGallery.IsAlive)
                    return this.firstGallery.Target as BarMenuGallery;
                else
                    this.firstGallery = null;
            }

            if (this.Items.Count > 0)
            {
                if (this.ContainerFromIndex(0) is BarMenuGallery result)
                {
                    this.FirstGallery = result;
                    return result;
                }
            }

            return null;
        }
        private set
        {
            this.firstGallery = value is not null
                ? new WeakReference(value)
                : null;
        }
    }

    /// <summary>
    /// Gets a value indicating whether there is no owner, or the owner is not editable or is read-only.
    /// </summary>
    private bool IsTextInputDisallowed()
    {
        var owner = this.Owner;
        return owner is null || !owner.IsEditable || owner.IsReadOnly;
    }

    /// <summary>
    /// Sets the <see cref="ItemsControl.ItemsSource"/> property to the owner's <see cref="BarComboBox.MenuItemsSource"/> property.
    /// </summary>
    private void SetItemsSource()
    {
        this.ItemsSource = this.Owner?.MenuItemsSource;
    }

    /// <summary>
    /// Resets the cached first gallery.
    /// </summary>
    private void TryResetFirstGallery()
    {
        this.FirstGallery = null;
    }

    /// <summary>
    /// Invokes the key tip for the control.
    /// </summary>
    internal void InvokeKeyTip(KeyTipInvokedEventArgs e)
    {
        // Set flag to keyboard
        this.WasPopupOpenedWithKeyboard = true;

        // Open popup
        this.Open();

        // Handle the event
        e.Handled = true;
        e.TargetScope = this.Popup?.Child;
        e.PopScopeAction = this.FocusOwner_PopScope;
    }

    /// <summary>
    /// Called when the items collection changes.
    /// </summary>
    private void Items_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        // We need to clear the cached gallery if accessed before items have been generated
        this.TryResetFirstGallery();
    }

    /// <summary>
    /// Gets the owner.
    /// </summary>
    internal BarComboBox? Owner => this.TemplatedParent as BarComboBox;

    /// <summary>
    /// Gets the maximum height of the popup.
    /// </summary>
    protected override double MaxPopupHeight => this.Owner?.MaxPopupHeight ?? base.MaxPopupHeight ;

    /// <summary>
    /// Gets the minimum width of the popup.
    /// </summary>
    protected override double MinPopupWidth => this.Owner?.Bounds.Width ?? base.MinPopupWidth;

    /// <summary>
    /// Called when the popup has closed. 
    /// </summary>
    protected override void OnClosed(RoutedEventArgs e)
    {
        if (this.isHandlingClose)
            return;

        try
        {
            this.isHandlingClose = true;
            if (this.Owner is { } owner)
            {
                owner.Focus(NavigationMethod.Pointer, KeyModifiers.None);
                owner.SetCurrentValue(BarComboBox.IsPopupOpenProperty, false);
            }
        }
        finally
        {
            this.isHandlingClose = false;
        }

        base.OnClosed(e);
    }

    /// <summary>
    /// Returns class-specific <see cref="AutomationPeer"/> implementations for the  infrastructure.
    /// </summary>
    protected override AutomationPeer OnCreateAutomationPeer() => new BarComboBoxDropDownButtonAutomationPeer(this);

    /// <summary>
    /// Called when the popup has opened.
    /// </summary>
    protected override void OnOpened(RoutedEventArgs e)
    {
        if (this.isHandlingClose)
            return;

        try
        {
            this.isHandlingClose = true;
            if (this.Owner is { } owner)
                owner.IsPopupOpen = true;
        }
        finally
        {
            this.isHandlingClose = false;
        }

        base.OnOpened(e);

        // Select highlighted item if editable
        if (this.Owner?.IsEditable ?? false)
            this.Owner.HighlightItemFromTextAndPerformCompletion(null);
    }

    /// <summary>
    /// Sets focus for a pointer pressed operation that toggles the popup.
    /// </summary>
    protected override bool SetFocusForPopupTogglePointerPressed()
    {
        if (this.IsTextInputDisallowed())
            return base.SetFocusForPopupTogglePointerPressed();

        return this.Owner?.TextBox?.Focus(NavigationMethod.Pointer, KeyModifiers.None) ?? default;
    }

    /// <summary>
    /// Updates the popup placement.
    /// </summary>
    protected override void UpdatePopupPlacement()
    {
        this.SetItemsSource();
        base.UpdatePopupPlacement();
        if (this.Owner is { } owner &&
            this.Popup is { } popup)
        {
            popup.PlacementTarget = owner;
            popup.Placement = PlacementMode.Bottom;
        }
    }

    /// <summary>
    /// Called to focus the owner and close the popup.
    /// </summary>
    private void FocusOwner_PopScope()
    {
        // Close the popup
        this.Close();

        // Set focus
        this.Owner?.Focus(NavigationMethod.Tab);
    }
}
