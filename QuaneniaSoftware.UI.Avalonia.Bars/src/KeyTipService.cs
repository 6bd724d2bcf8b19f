/*
 * Runs keyboard key tip mode. When a window holds an active root key tip scope, pressing F10, Left
 * Alt or Right Alt shows small labels beside controls, and typing a label's letters invokes that
 * control. Root scopes register through attached properties, and the top levels that host them get
 * tunnel and bubble input handlers. A stack of KeyTipScope objects records nested levels, and
 * KeyTipItem objects map typed text to target elements and own the adorners that display the
 * labels. The mode state is never stored: it is derived from the pending Alt shortcut and the
 * scope stack. All mutable state lives in a per-thread instance, so input events and the static
 * property-change handlers act on the instance of the thread that raises them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Reactive;
using Avalonia.Threading;
using Avalonia.VisualTree;
using QuaneniaSoftware.Logging;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars
{
    /// <summary>
    /// Provides services for managing key tip UI.
    /// </summary>
    public class KeyTipService
    {
        /// <summary>
        /// Shared logger; every call below reaches it through the null-conditional operator, so a
        /// null logger only skips the logging scopes.
        /// </summary>
        private static readonly Logger Logger = LoggerFactory.DefaultInstance.CreateLogger(typeof(KeyTipService));

        /// <summary>
        /// Top levels that currently carry this service's input handlers, held weakly so a closed
        /// window can still be collected; UpdateTopLevels keeps one entry per top level that hosts
        /// a live root scope.
        /// </summary>
        private readonly List<WeakReference<TopLevel>> topLevels = new List<WeakReference<TopLevel>>();
        /// <summary>
        /// Root key tip scopes that are marked as root and attached to a visual tree, held weakly;
        /// the change handler in the static constructor adds and removes entries, and dead
        /// references are pruned whenever the list is walked.
        /// </summary>
        private readonly List<WeakReference<InputElement>> rootKeyTipInputScopes = new List<WeakReference<InputElement>>();
        /// <summary>
        /// Nested levels of the running session, innermost on top; Escape pops one level, and a
        /// non-empty stack with no stored Alt shortcut makes the state Active.
        /// </summary>
        private readonly Stack<KeyTipService.KeyTipScope> keyTipScopeStack = new Stack<KeyTipService.KeyTipScope>();
        /// <summary>
        /// Key tips currently shown for the top scope, keyed by full typed text (text plus
        /// duplicate index); null when nothing is shown, and entries drop out as typed text stops
        /// matching them.
        /// </summary>
        private IDictionary<string, KeyTipService.KeyTipItem> keyTipItems;
        /// <summary>
        /// Window whose deactivation, move or resize ends the session; kept so its handlers can be
        /// detached again.
        /// </summary>
        private Window keyTipScopeWindow;
        /// <summary>
        /// The Alt shortcut held while the session is Pending; any value other than None makes
        /// GetCurrentState report Pending, and F10 is never stored here.
        /// </summary>
        private KeyTipModeShortcuts keyTipModeShortcuts;
        /// <summary>
        /// Shortcut whose next key-up is swallowed once instead of ending the session, for example
        /// F10 after it opened key tips on key down, or Alt after Alt plus a letter already used
        /// it.
        /// </summary>
        private KeyTipModeShortcuts pendingKeyTipModeShortcuts;
        /// <summary>
        /// Uppercase letters typed so far in the current scope; reset whenever a scope is pushed or
        /// popped or the session stops.
        /// </summary>
        private string typedText;

        /// <summary>
        /// One service per thread, created lazily by Current, so all key tip state belongs to the
        /// thread that raises the input and property events.
        /// </summary>
        [ThreadStatic]
        private static KeyTipService current;

        /// <summary>
        /// Identifies the <see cref="KeyTipInvokedEvent"/> routed event.
        /// </summary>
        public static readonly RoutedEvent<KeyTipInvokedEventArgs> KeyTipInvokedEvent =
            RoutedEvent.Register<KeyTipInvokedEventArgs>(
                "KeyTipInvoked",
                RoutingStrategies.Bubble,
                typeof(KeyTipService));

        /// <summary>
        /// Identifies the <see cref="KeyTipOpeningEvent"/> routed event.
        /// </summary>
        public static readonly RoutedEvent<KeyTipOpeningEventArgs> KeyTipOpeningEvent =
            RoutedEvent.Register<KeyTipOpeningEventArgs>(
                "KeyTipOpening",
                RoutingStrategies.Bubble,
                typeof(KeyTipService));

        /// <summary>
        /// Identifies the <see cref="AlternateRootKeyTipScopeContainerProperty"/> dependency property.
        /// </summary>
        public static readonly AttachedProperty<Control> AlternateRootKeyTipScopeContainerProperty =
            AvaloniaProperty.RegisterAttached<Visual, Control>(
                "AlternateRootKeyTipScopeContainer",
                typeof(KeyTipService),
                null);

        /// <summary>
        /// Private flag computed by UpdateIsActiveRootKeyTipScope: true while a control is both
        /// marked as a root scope and attached to a visual tree; its change handler keeps
        /// rootKeyTipInputScopes in step with it.
        /// </summary>
        private static readonly AttachedProperty<bool> IsActiveRootKeyTipScopeProperty =
            AvaloniaProperty.RegisterAttached<Visual, bool>(
                "IsActiveRootKeyTipScope",
                typeof(KeyTipService),
                false);

        /// <summary>
        /// Identifies the <see cref="IsKeyTipBoundaryProperty"/> dependency property.
        /// </summary>
        public static readonly AttachedProperty<bool> IsKeyTipBoundaryProperty =
            AvaloniaProperty.RegisterAttached<Visual, bool>(
                 "IsKeyTipBoundary",
                 typeof(KeyTipService),
                 false);

        /// <summary>
        /// Identifies the <see cref="IsRootKeyTipScopeProperty"/> dependency property.
        /// </summary>
        public static readonly AttachedProperty<bool> IsRootKeyTipScopeProperty =
            AvaloniaProperty.RegisterAttached<Visual, bool>(
                "IsRootKeyTipScope",
                typeof(KeyTipService),
                false);

        /// <summary>
        /// Identifies the <see cref="KeyTipTextProperty"/> dependency property.
        /// </summary>
        public static readonly AttachedProperty<string> KeyTipTextProperty =
            AvaloniaProperty.RegisterAttached<Visual, string>(
                "KeyTipText",
                typeof(KeyTipService),
                string.Empty,
                false,
                BindingMode.OneWay,
                validate: ValidateKeyTipTextPropertyValue,
                coerce: CoerceKeyTipTextPropertyValue);

        /// <summary>
        /// Assigned only in the static constructor; IsShortcutAllowed tests it as a flag set
        /// through the public getter.
        /// </summary>
        private static KeyTipModeShortcuts allowedKeyTipModeShortcuts;

        #region Constructors

        /// <summary>
        /// Initializes static members of the <see cref="KeyTipService"/> class.
        /// </summary>
        static KeyTipService()
        {
            allowedKeyTipModeShortcuts = KeyTipModeShortcuts.All;

            // Keeps rootKeyTipInputScopes consistent with the active flag: the changed control's
            // entry is always removed first, so setting true twice never lists it twice.
            IsActiveRootKeyTipScopeProperty.Changed.AddClassHandler<Control>((ctrl, e) =>
            {
                int index;

                // Walks backward so RemoveAt does not shift entries not yet visited; dead weak
                // references are dropped in the same pass.
                for (index = Current.rootKeyTipInputScopes.Count - 1; index >= 0; index--)
                {
                    if (!Current.rootKeyTipInputScopes[index].TryGetTarget(out var target) || (target == ctrl))
                        Current.rootKeyTipInputScopes.RemoveAt(index);
                }

                // NewValue arrives boxed, so true.Equals separates true from any other value;
                // controls that are not InputElement are never listed.
                if (true.Equals(e.NewValue))
                    if (ctrl is InputElement inputElement)
                        Current.rootKeyTipInputScopes.Add(new WeakReference<InputElement>(inputElement));
                // Re-attaches or detaches input handlers so that only top levels still hosting a
                // root scope listen for key tip input.
                Current.UpdateTopLevels();
            });

            // A change of the root flag recomputes the active flag, which combines it with
            // visual-tree attachment.
            IsRootKeyTipScopeProperty.Changed.AddClassHandler<Control>((ctrl, e) =>
            {
                if (ctrl is Control control)
                    UpdateIsActiveRootKeyTipScope(control);
            });

            // A root key tip scope (such as a Ribbon or BarMainMenu) is active while it is in a visual tree
            Control.LoadedEvent.AddClassHandler<Control>((ctrl, e) =>
            {
                // Only controls marked as root scopes are affected; the recomputation reads
                // IsAttachedToVisualTree, which loading has just changed.
                if (GetIsRootKeyTipScope(ctrl))
                    UpdateIsActiveRootKeyTipScope(ctrl);
            });
            // Unloading clears the active flag through the same recomputation, which removes the
            // control from rootKeyTipInputScopes and may detach its top level's handlers.
            Control.UnloadedEvent.AddClassHandler<Control>((ctrl, e) =>
            {
                if (GetIsRootKeyTipScope(ctrl))
                    UpdateIsActiveRootKeyTipScope(ctrl);
            });
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the allowed key shortcuts for activating key tip mode.
        /// The default value is <see cref="KeyTipModeShortcuts.All"/>.
        /// </summary>
        public static KeyTipModeShortcuts AllowedKeyTipModeShortcuts
        {
            get => allowedKeyTipModeShortcuts;
        }

        /// <summary>
        /// Gets a value indicating whether the control is a boundary at which the search for key tip elements stops.
        /// </summary>
        /// <param name="obj">The object to retrieve the property from.</param>
        public static bool GetIsKeyTipBoundary(AvaloniaObject obj)
        {
            return obj.GetValue(IsKeyTipBoundaryProperty);
        }

        /// <summary>
        /// Sets a value indicating whether the control is a boundary at which the search for key tip elements stops.
        /// </summary>
        /// <param name="obj">The object to set the property on.</param>
        /// <param name="value">The value to set.</param>
        public static void SetIsKeyTipBoundary(AvaloniaObject obj, bool value)
        {
            obj.SetValue(IsKeyTipBoundaryProperty, value);
        }

        /// <summary>
        /// Gets a value indicating whether the control is a root scope for key tips.
        /// </summary>
        /// <param name="obj">The object to retrieve the property from.</param>
        public static bool GetIsRootKeyTipScope(AvaloniaObject obj)
        {
            return obj.GetValue(IsRootKeyTipScopeProperty);
        }

        /// <summary>
        /// Gets the key tip text for the specified object.
        /// </summary>
        /// <param name="obj">The object to retrieve the value from.</param>
        public static string GetKeyTipText(AvaloniaObject obj)
        {
            return obj.GetValue(KeyTipTextProperty);
        }

        /// <summary>
        /// Sets the key tip text for the specified object.
        /// </summary>
        /// <param name="obj">The object to set the value on.</param>
        /// <param name="value">The key tip text: up to three letters or digits.</param>
        public static void SetKeyTipText(AvaloniaObject obj, string value)
        {
            obj.SetValue(KeyTipTextProperty, value);
        }

        /// <summary>
        /// Gets the current instance of the <see cref="KeyTipService"/> class.
        /// </summary>
        internal static KeyTipService Current => current ?? (current = new KeyTipService());

        /// <summary>
        /// Gets the alternate root key tip scope container <see cref="Control"/> value for the specified element.
        /// </summary>
        /// <param name="obj">The object to retrieve the value from.</param>
        internal static Control GetAlternateRootKeyTipScopeContainer(AvaloniaObject obj)
        {
            return obj.GetValue(AlternateRootKeyTipScopeContainerProperty);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Moves the Deactivated, PositionChanged and SizeChanged subscriptions from the previous
        /// window to the new one; passing null only detaches, and the equality check prevents
        /// subscribing twice to one window.
        /// </summary>
        private void SetKeyTipScopeWindow(Window window)
        {
            if (keyTipScopeWindow != window)
            {
                if (keyTipScopeWindow != null)
                {
                    keyTipScopeWindow.Deactivated -= OnKeyTipScopeWindow_Changed;
                    keyTipScopeWindow.PositionChanged -= OnKeyTipScopeWindow_Changed;
                    keyTipScopeWindow.SizeChanged -= OnKeyTipScopeWindow_Changed;
                }

                keyTipScopeWindow = window;

                if (keyTipScopeWindow != null)
                {
                    keyTipScopeWindow.Deactivated += OnKeyTipScopeWindow_Changed;
                    keyTipScopeWindow.PositionChanged += OnKeyTipScopeWindow_Changed;
                    keyTipScopeWindow.SizeChanged += OnKeyTipScopeWindow_Changed;
                }
            }
        }

        /// <summary>
        /// Coerces the key tip text based on the value.
        /// </summary>
        /// <param name="obj">The <see cref="AvaloniaObject"/> coerce value for.</param>
        /// <param name="value">The value to be coerced.</param>
        internal static string CoerceKeyTipTextPropertyValue(AvaloniaObject obj, string value)
        {
            // Falls back to the given value when no text is generated, e.g. for a non-empty value
            // or an object that does not implement ISupportsCoerceKeyTipText.
            if (TryCoerceKeyTipTextPropertyValue(obj, value, true, out var coercedValue))
                return coercedValue;

            return value;
        }

        /// <summary>
        /// Compares each stack entry's owner with Equals; InvokeKeyTip uses it to avoid opening a
        /// second level for an element, and PushKeyTipScope to find a level to replace.
        /// </summary>
        private bool HasKeyTipScope(Visual scopeOwnerObject)
        {
            return keyTipScopeStack.Any(s => s.ScopeOwnerObject.Equals(scopeOwnerObject));
        }

        /// <summary>
        /// Ensures that if key tip mode is active it is stopped.
        /// </summary>
        internal void EnsureKeyTipModeStopped()
        {
            // Both Pending and Active sessions end here, without focus restoration.
            if (GetCurrentState() != KeyTipModeState.Inactive)
                StopKeyTipMode(false);
        }

        /// <summary>
        /// Collects every shown item whose typed text starts with keyTipText, ignoring case;
        /// returns null instead of an empty list when nothing is shown or nothing matches, so
        /// callers test for both.
        /// </summary>
        private IList<KeyTipService.KeyTipItem> GetKeyTipItems(string keyTipText)
        {
            List<KeyTipService.KeyTipItem> items = null;
            if (keyTipItems != null)
            {
                foreach (var keyTip in keyTipItems.Values)
                    if (keyTip.AllowsPartialMatch(keyTipText))
                    {
                        items ??= new List<KeyTipService.KeyTipItem>();
                        items.Add(keyTip);
                    }
            }

            return items;
        }

        /// <summary>
        /// Depth-first search for key tip targets in visual child order: a visible InputElement
        /// with non-empty key tip text is collected and its subtree skipped, an element marked as
        /// boundary stops the descent, and any other element is searched recursively. The
        /// collection order later drives Quick Access Toolbar numbering.
        /// </summary>
        private static void AddRecursiveKeyTipElements(Visual? parentObject, IList<InputElement> keyTipElements)
        {
            if (parentObject != null)
            {
                // A Ribbon's external quick access toolbar host is searched before the ribbon's
                // own children, so its items come first in the list.
                if (parentObject is Ribbon ribbon)
                {
                    var toolBarHost = ribbon.ExternalQuickAccessToolBarHost;
                    if (toolBarHost != null)
                        AddRecursiveKeyTipElements(toolBarHost, keyTipElements);
                }

                // Children that are not InputElement or not effectively visible are skipped
                // together with their whole subtree.
                foreach (var child in parentObject.GetVisualChildren())
                    if (child is InputElement control && control.IsEffectivelyVisible)
                    {
                        if (GetIsKeyTip(control))
                            keyTipElements.Add(control);
                        else if (!GetIsKeyTipBoundary(control))
                            AddRecursiveKeyTipElements(control, keyTipElements);
                    }
            }
        }

        /// <summary>
        /// Maps F10, Left Alt or Right Alt to a shortcut flag only when neither Shift nor Control
        /// is held; Shift+F10 yields None and never starts key tip mode. The Alt modifier itself is
        /// not checked, so an Alt key-up still maps.
        /// </summary>
        private static KeyTipModeShortcuts GetRecognizedKeyTipModeShortcut(KeyEventArgs e)
        {
            if (e.Key == Key.F10 || e.Key == Key.LeftAlt || e.Key == Key.RightAlt)
            {
                if (!e.KeyModifiers.HasFlag(KeyModifiers.Shift) && !e.KeyModifiers.HasFlag(KeyModifiers.Control))
                    return e.Key switch
                    {
                        Key.F10 => KeyTipModeShortcuts.F10,
                        Key.LeftAlt => KeyTipModeShortcuts.LeftAlt,
                        Key.RightAlt => KeyTipModeShortcuts.RightAlt,
                        _ => KeyTipModeShortcuts.None,
                    };
            }

            return KeyTipModeShortcuts.None;
        }

        /// <summary>
        /// Finds the object that owns a session: the hosting top level, climbing out of popups, or
        /// the AlternateRootKeyTipScopeContainer set on that root. isPopupHosted reports whether a
        /// popup was crossed; a null element yields null.
        /// </summary>
        private static Control GetRootVisualForKeyTipScope(Control element, out bool isPopupHosted)
        {
            isPopupHosted = false;

            Control result = null;
            if (element is not null)
            {
                result = GetRootVisualForScope(element, out isPopupHosted);
                if (result is not null)
                {
                    var rootKeyTipScopeControl = GetAlternateRootKeyTipScopeContainer(result);
                    if (rootKeyTipScopeControl is not null)
                        result = rootKeyTipScopeControl;
                }
            }

            return result;
        }

        /// <summary>
        /// Starts at the element's top level and, while that root is a popup host embedded in
        /// another tree, moves to the top level of its host; a host without a top level ends the
        /// climb at the last root found.
        /// </summary>
        private static Control GetRootVisualForScope(Control element, out bool isPopupHosted)
        {
            isPopupHosted = false;

            var root = TopLevel.GetTopLevel(element);
            while (root is IPopupHost && root is IHostedVisualTreeRoot host)
            {
                isPopupHosted = true;
                var hostRoot = TopLevel.GetTopLevel(host.Host);
                if (hostRoot is null)
                    break;
                root = hostRoot;
            }

            return root;
        }

        /// <summary>
        /// An element is a key tip target when its attached text, after coercion, is non-empty.
        /// </summary>
        private static bool GetIsKeyTip(AvaloniaObject obj)
        {
            return !string.IsNullOrEmpty(GetKeyTipText(obj));
        }

        /// <summary>
        /// Reads the calling thread's instance, so it reflects only root scopes registered on that
        /// thread.
        /// </summary>
        private static bool HasRootKeyTipInputScopes => Current.rootKeyTipInputScopes.Any();

        /// <summary>
        /// Removes every shown adorner and forgets the items; runs before a new scope is shown and
        /// when the session ends, so no label outlives its scope.
        /// </summary>
        private void UpdateKeyTipItems()
        {
            if (keyTipItems != null)
            {
                foreach (var keyTip in keyTipItems.Values)
                    keyTip.RemoveKeyTipScopeAdorner();
                keyTipItems = null;
            }
        }

        /// <summary>
        /// Narrows the shown set to items whose typed text starts with newTypedText, removing the
        /// adorners of the rest; with B1, B2 and C shown, typing B keeps B1 and B2. An empty result
        /// resets keyTipItems to null.
        /// </summary>
        private void UpdateKeyTipItems(string newTypedText)
        {
            if (keyTipItems != null)
            {
                // ToArray takes a snapshot of the pairs so entries can be removed from the
                // dictionary inside the loop.
                foreach (var keyTip in keyTipItems.ToArray())
                    if (!keyTip.Value.AllowsPartialMatch(newTypedText))
                    {
                        keyTipItems.Remove(keyTip.Key);
                        keyTip.Value.RemoveKeyTipScopeAdorner();
                    }

                if (keyTipItems.Count == 0)
                    keyTipItems = null;
            }
        }

        private static void SetIsActiveRootKeyTipScope(AvaloniaObject obj, bool value)
        {
            obj.SetValue(IsActiveRootKeyTipScopeProperty, value);
        }

        /// <summary>
        /// Only F10 opens key tips on key down; an Alt shortcut waits in the Pending state until
        /// its key-up or a typed letter.
        /// </summary>
        private static bool ShouldStartKeyTipMode(KeyTipModeShortcuts shortcut)
        {
            return shortcut == KeyTipModeShortcuts.F10;
        }

        /// <summary>
        /// Tests the shortcut as a flag against the allowed set, which the static constructor sets
        /// to All.
        /// </summary>
        private static bool IsShortcutAllowed(KeyTipModeShortcuts shortcut)
        {
            return AllowedKeyTipModeShortcuts.HasFlag(shortcut);
        }

        /// <summary>
        /// Moving, resizing or leaving the window ends the session, restoring focus when the
        /// current scope calls for it.
        /// </summary>
        private void OnKeyTipScopeWindow_Changed(object? sender, EventArgs e)
        {
            StopKeyTipMode(true);
        }

        /// <summary>
        /// Handles Escape: leaves the innermost scope, runs its pop actions or returns focus to
        /// what had it when the scope opened, then redisplays the scope beneath. With one scope or
        /// none left, the whole session stops instead.
        /// </summary>
        private void PopKeyTipScope()
        {
            using var scope = Logger?.BeginScope();

            typedText = string.Empty;
            UpdateKeyTipItems();

            // The bottom scope is never popped here; StopKeyTipMode clears it together with the
            // rest.
            if (keyTipScopeStack.Count > 1)
            {
                var keyTipScope = keyTipScopeStack.Pop();
                keyTipScope.PopScope();

                if (keyTipScopeStack.Any())
                {
                    var nextKeyTipScope = keyTipScopeStack.Peek();
                    // Display of the revealed scope goes through the dispatcher, after the current
                    // key event finishes.
                    ProcessKeyTipScope(nextKeyTipScope, true);
                    return;
                }
            }

            StopKeyTipMode(true);
        }

        /// <summary>
        /// Bubble handler on the top level that starts a session: it sees the key only after the
        /// focused element has had it, and only when a root scope is registered and no session is
        /// running.
        /// </summary>
        private void OnTopLevel_KeyDown(object? sender, KeyEventArgs e)
        {
            if (!HasRootKeyTipInputScopes)
                return;

            // Handle StartKeyTipMode key
            if (!e.Handled && GetCurrentState() == KeyTipModeState.Inactive)
            {
                var keyTipModeShortcuts = GetRecognizedKeyTipModeShortcut(e);
                if (keyTipModeShortcuts != KeyTipModeShortcuts.None)
                {
                    // e.Source is the element that raised the key; the session belongs to its root
                    // or the alternate container set there.
                    var rootScope = GetRootVisualForKeyTipScope(e.Source as Control, out var isPopupHosted);
                    if (rootScope != null && IsShortcutAllowed(keyTipModeShortcuts))
                    {
                        // The shortcut is consumed even inside a popup, but no session starts
                        // there, so F10 or Alt pressed in a popup does nothing further.
                        e.Handled = true;
                        if (!isPopupHosted)
                            StartKeyTipMode(rootScope, keyTipModeShortcuts, true, true);
                    }
                }
            }
        }

        /// <summary>
        /// Invokes one key tip. For an enabled target it raises KeyTipInvoked; if the session is
        /// still Active and a handler supplied a TargetScope for an element without an open level,
        /// a nested scope is pushed and true is returned. Otherwise the session ends and false is
        /// returned. A disabled target only flashes its label.
        /// </summary>
        private bool InvokeKeyTip(KeyTipService.KeyTipItem keyTipItem)
        {
            using var scope = Logger?.BeginScope();

            if (keyTipItem.TargetElement.IsEffectivelyEnabled)
            {
                var keyTipInvokedEventArgs = new KeyTipInvokedEventArgs();
                keyTipItem.TargetElement.RaiseEvent(keyTipInvokedEventArgs);

                // A handler may stop the session itself; then nothing more happens here.
                if (GetCurrentState() == KeyTipModeState.Active)
                    if (keyTipInvokedEventArgs.TargetScope != null && !HasKeyTipScope(keyTipItem.TargetElement))
                    {
                        // The new level is owned by the invoked element, which HasKeyTipScope
                        // checks on later invocations; its display is deferred.
                        var keyTipScope = new KeyTipService.KeyTipScope(keyTipItem.TargetElement);
                        keyTipScope.AddScopeElement(keyTipInvokedEventArgs.TargetScope, keyTipInvokedEventArgs.PopScopeAction);

                        PushKeyTipScope(keyTipScope, true);

                        return true;
                    }
                    else
                    {
                        // Focus is restored only when the handler permits it; when it does not,
                        // the target takes focus unless the handler handled the event or focus is
                        // already inside the target.
                        StopKeyTipMode(keyTipInvokedEventArgs.CanRestoreFocus);

                        // Take focus away if required
                        if (!keyTipInvokedEventArgs.Handled && !keyTipInvokedEventArgs.CanRestoreFocus && !keyTipItem.TargetElement.IsKeyboardFocusWithin)
                            keyTipItem.TargetElement.Focus(NavigationMethod.Unspecified);
                    }
            }
            else
            {
                // When KeyTip is invoked when disabled, show alert feedback
                var keyTip = keyTipItem.KeyTip;
                if (keyTip != null)
                    keyTip.ShowAlertFeedback();
            }

            return false;
        }

        /// <summary>
        /// Flashes every label still shown; used when typed text matches nothing here or in nested
        /// scopes.
        /// </summary>
        private void ShowAlertFeedbackForMatchingItems()
        {
            using var scope = Logger?.BeginScope();

            if (keyTipItems != null)
                foreach (var keyTip in keyTipItems.Values)
                    keyTip.KeyTip?.ShowAlertFeedback();
        }

        /// <summary>
        /// Narrows the shown labels before storing the text, so typedText always equals the prefix
        /// the remaining items match.
        /// </summary>
        private void ShowTypedText(string typedText)
        {
            using (Logger?.BeginScope())
            {
                UpdateKeyTipItems(typedText);
            }

            this.typedText = typedText;
        }

        /// <summary>
        /// Tunnel key-down handler for a running session. With Alt held, letters and digits become
        /// typed text, some keys stop with focus restoration, and navigation keys stop without it.
        /// Without Alt, Escape leaves one level and navigation keys end the session.
        /// </summary>
        private void OnInputElement_KeyDown(object? sender, KeyEventArgs e)
        {
            // Ignore if not in key tip mode
            if (GetCurrentState() == KeyTipModeState.Inactive)
                return;

            // Handle keys pressed while the Alt key is down
            if (e.KeyModifiers.HasFlag(KeyModifiers.Alt))
            {
                var key = e.Key;
                switch (key)
                {
                    case Key.D0:
                    case Key.D1:
                    case Key.D2:
                    case Key.D3:
                    case Key.D4:
                    case Key.D5:
                    case Key.D6:
                    case Key.D7:
                    case Key.D8:
                    case Key.D9:
                    case Key.A:
                    case Key.B:
                    case Key.C:
                    case Key.D:
                    case Key.E:
                    case Key.F:
                    case Key.G:
                    case Key.H:
                    case Key.I:
                    case Key.J:
                    case Key.K:
                    case Key.L:
                    case Key.M:
                    case Key.N:
                    case Key.O:
                    case Key.P:
                    case Key.Q:
                    case Key.R:
                    case Key.S:
                    case Key.T:
                    case Key.U:
                    case Key.V:
                    case Key.W:
                    case Key.X:
                    case Key.Y:
                    case Key.Z:
                        // Key.ToString yields the enum member name, e.g. "K" for Key.K, which is
                        // passed on as typed text.
                        var typedText = e.Key.ToString();
                        // Read before the synthesized input, because starting the session from
                        // Pending clears keyTipModeShortcuts.
                        var shortcut = keyTipModeShortcuts;
                        OnInputElement_TextInput(sender, new TextInputEventArgs { Text = typedText });
                        // If key tips are still shown afterward, the coming Alt key-up must not
                        // end them, so it is marked to be swallowed once.
                        if (GetCurrentState() == KeyTipModeState.Active)
                            pendingKeyTipModeShortcuts = shortcut;
                        break;

                    // With Alt held, these keys end the session and may pull focus back to the
                    // main focus scope.
                    case Key.Escape:
                    case Key.Space:
                    case Key.NumPad0:
                    case Key.NumPad1:
                    case Key.NumPad2:
                    case Key.NumPad3:
                    case Key.NumPad4:
                    case Key.NumPad5:
                    case Key.NumPad6:
                    case Key.NumPad7:
                    case Key.NumPad8:
                    case Key.NumPad9:
                    case Key.NumLock:
                    case Key.LeftShift:
                    case Key.RightShift:
                        StopKeyTipMode(true);
                        break;

                    // Tab and arrow keys end the session without restoring focus, so navigation
                    // moves from where focus already is.
                    case Key.Tab:
                    case Key.Left:
                    case Key.Up:
                    case Key.Right:
                    case Key.Down:
                        StopKeyTipMode(false);
                        break;

                    // Enter is consumed so it does not also activate the focused element.
                    case Key.Enter:
                        e.Handled = true;
                        StopKeyTipMode(true);
                        break;
                }
            }
            else
            {
                switch (e.Key)
                {
                    // Escape without Alt steps out one level instead of ending the whole session.
                    case Key.Escape:
                        PopKeyTipScope();
                        break;

                    case Key.Tab:
                    case Key.Left:
                    case Key.Up:
                    case Key.Right:
                    case Key.Down:
                        StopKeyTipMode(false);
                        break;

                    // Enter or Space on an actionable button or menu item ends the session and
                    // lets the key reach that element; otherwise the key is consumed and focus may
                    // be restored.
                    case Key.Enter:
                    case Key.Space:
                        if (BarsFocusManager.IsFocusedOnActionableButtonOrMenuItem(sender as IInputRoot))
                            StopKeyTipMode(false);
                        else
                        {
                            e.Handled = true;
                            StopKeyTipMode(true);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Tunnel key-up handler that completes Alt shortcuts and ends sessions on a repeated
        /// shortcut.
        /// </summary>
        private void OnInputElement_KeyUp(object source, KeyEventArgs e)
        {
            // Ignore if not in key tip mode
            if (GetCurrentState() == KeyTipModeState.Inactive)
                return;

            // Handle Key Tips initiated by alt and F10 keys
            var shortcut = GetRecognizedKeyTipModeShortcut(e);
            // Releasing the same Alt key that made the session Pending opens key tips for the
            // pending scope's owner, e.g. press and release Left Alt with nothing typed; with no
            // pending scope the session stops.
            if (GetCurrentState() == KeyTipModeState.Pending && keyTipModeShortcuts == shortcut)
            {
                var keyTipScope = keyTipScopeStack.Any() ? keyTipScopeStack.Peek() : null;

                if (keyTipScope != null)
                {
                    e.Handled = true;
                    StartKeyTipMode(keyTipScope.ScopeOwnerObject, keyTipModeShortcuts, false, true);
                }
                else
                    StopKeyTipMode(true);
            }
            else if (shortcut != KeyTipModeShortcuts.None)
            {
                // Any other recognized shortcut key-up is consumed. Example: F10 down opens key
                // tips and marks F10, its key-up clears the mark, and the next F10 key-up finds no
                // mark and stops the session.
                e.Handled = true;

                // The Key Tips were already shown on key down, so only ignore the matching key up once,
                // otherwise deactivate Key Tips
                if (pendingKeyTipModeShortcuts != KeyTipModeShortcuts.None && pendingKeyTipModeShortcuts == shortcut)
                    pendingKeyTipModeShortcuts = KeyTipModeShortcuts.None;
                else
                    StopKeyTipMode(true);
            }
        }

        /// <summary>
        /// Any pointer press during Pending or Active ends the session without restoring focus, so
        /// focus follows the click.
        /// </summary>
        private void OnInputElement_PointerPressed(object? sender, PointerPressedEventArgs e)
        {
            if (GetCurrentState() == KeyTipModeState.Inactive)
                return;

            StopKeyTipMode(false);
        }

        /// <summary>
        /// Scrolling cancels a Pending Alt shortcut, is swallowed while key tips are shown, and
        /// passes through when inactive.
        /// </summary>
        private void OnInputElement_PointerWheelChanged(object? sender, PointerWheelEventArgs e)
        {
            switch (GetCurrentState())
            {
                case KeyTipModeState.Pending:
                    StopKeyTipMode(true);
                    break;

                case KeyTipModeState.Active:
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// Tunnel text handler: non-empty text without whitespace first turns a Pending session
        /// Active, then extends the typed prefix and either invokes a tip, narrows the labels,
        /// descends into a nested tip or flashes feedback.
        /// </summary>
        private void OnInputElement_TextInput(object? sender, TextInputEventArgs e)
        {
            var text = e.Text;

            using var scope = Logger?.BeginScope();

            if (!string.IsNullOrEmpty(text) && text.All(ch => !char.IsWhiteSpace(ch)))
            {
                // Starting with immediate display builds the items before the text is matched;
                // passing changePending false clears the shortcut, so the state becomes Active.
                if (GetCurrentState() == KeyTipModeState.Pending)
                {
                    var keyTipScope = keyTipScopeStack.Any() ? keyTipScopeStack.Peek() : null;
                    if (keyTipScope != null)
                        StartKeyTipMode(keyTipScope.ScopeOwnerObject, keyTipModeShortcuts, false, false);
                }

                if (GetCurrentState() == KeyTipModeState.Active)
                {
                    e.Handled = true;

                    // Uppercased invariantly to match the uppercase label texts; typedText "B"
                    // plus "2" gives "B2".
                    var newTypedText = (typedText + text).ToUpperInvariant();
                    var matches = GetKeyTipItems(newTypedText);
                    if (matches != null && matches.Any())
                    {
                        // Only the first match is tested for an exact hit: with B1 and B2 shown,
                        // "B2" finds only B2 and invokes it, while "B" narrows to both.
                        if (matches.First().TypedText == newTypedText)
                            InvokeKeyTip(matches.First());
                        else
                            ShowTypedText(newTypedText);
                    }
                    else
                    {
                        // No shown item matches, so nested scopes of shown targets are searched:
                        // true means an exact nested hit, null a nested prefix hit (nothing is
                        // done and the text is not kept), false no hit at all.
                        var nestedMatch = TryAllowPartialMatchMatch(newTypedText, out var parentKeyTipItem, out var matchingKeyTipItem);
                        if (nestedMatch == true)
                        {
                            // The nested item is invoked only if invoking its parent opened a
                            // level, and it is queued on the dispatcher instead of run inline.
                            if (parentKeyTipItem != null && matchingKeyTipItem != null &&
                                InvokeKeyTip(parentKeyTipItem))
                                Dispatcher.UIThread.InvokeAsync(() => InvokeKeyTip(matchingKeyTipItem));
                        }
                        else if (nestedMatch == false)
                        {
                            // Flashing the still-shown labels signals that the keystroke matched
                            // nothing; typedText is left unchanged.
                            ShowAlertFeedbackForMatchingItems();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Makes newScope the innermost level. Shown labels and typed text are cleared first; if
        /// its owner already has a level, that level and all above it are discarded. Example: with
        /// A, B, C stacked and C on top, pushing a new B pops C and B, leaving A and then the new
        /// B.
        /// </summary>
        private void PushKeyTipScope(KeyTipService.KeyTipScope newScope, bool deferDisplay)
        {
            using var scope = Logger?.BeginScope();

            typedText = string.Empty;
            UpdateKeyTipItems();

            while (HasKeyTipScope(newScope.ScopeOwnerObject))
            {
                var poppedScope = keyTipScopeStack.Pop();
                if (poppedScope.ScopeOwnerObject == newScope.ScopeOwnerObject)
                    break;
            }

            keyTipScopeStack.Push(newScope);

            // Display happens only when Active, which skips the empty holder scope pushed while an
            // Alt shortcut is Pending.
            if (GetCurrentState() == KeyTipModeState.Active)
                ProcessKeyTipScope(newScope, deferDisplay);
        }

        #endregion

        #region KeyTipItem Class

        /// <summary>
        /// One shown key tip: its target, text and duplicate index, the link to later duplicates of
        /// the same text, and the Canvas and KeyTip it placed in the adorner layer.
        /// </summary>
        private class KeyTipItem
        {
            private Control? keyTipScopeAdorned;
            private KeyTip? keyTip;

            private int indexNumber;
            private string keyTipText;
            private KeyTipService.KeyTipItem nextItem;
            private InputElement targetElement;

            public KeyTipItem(InputElement targetElement, string keyTipText)
            {
                this.targetElement = targetElement ?? throw new ArgumentNullException(nameof(targetElement));
                KeyTipText = keyTipText;
            }

            /// <summary>
            /// Gets the adorner container that hosts the key tip.
            /// </summary>
            public Control? KeyTipScopeAdorned => keyTipScopeAdorned;

            /// <summary>
            /// Positions the label against TargetElement's size: the alignment picks an origin, the
            /// event's offsets are added and both coordinates are rounded away from zero. Example:
            /// target 60×20, label 16×16, default centering gives x = 30 − 8 = 22 and y = 10 − 8 =
            /// 2; a HorizontalOffset of 0.5 makes 22.5, which rounds to 23.
            /// </summary>
            public void ApplyTranslateTransformToKeyTip(KeyTipOpeningEventArgs e)
            {
                var keyTip = KeyTip;
                var placementTarget = TargetElement;

                if (keyTip is not null && placementTarget is not null)
                {
                    // Measuring with unlimited space gives the label's natural DesiredSize before
                    // it has been laid out.
                    keyTip.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

                    var targetSize = placementTarget.Bounds.Size;
                    var keyTipSize = keyTip.DesiredSize;

                    // Any alignment value not listed, including the default, centers the label on
                    // the target.
                    var originX = e.HorizontalAlignment switch
                    {
                        KeyTipHorizontalAlignment.KeyTipLeftAtTargetLeft => 0,
                        KeyTipHorizontalAlignment.KeyTipLeftAtTargetCenter => targetSize.Width / 2,
                        KeyTipHorizontalAlignment.KeyTipLeftAtTargetRight => targetSize.Width,
                        KeyTipHorizontalAlignment.KeyTipCenterAtTargetLeft => 0 - (keyTipSize.Width / 2),
                        KeyTipHorizontalAlignment.KeyTipCenterAtTargetRight => targetSize.Width - (keyTipSize.Width / 2),
                        KeyTipHorizontalAlignment.KeyTipRightAtTargetLeft => 0 - keyTipSize.Width,
                        KeyTipHorizontalAlignment.KeyTipRightAtTargetCenter => (targetSize.Width / 2) - keyTipSize.Width,
                        KeyTipHorizontalAlignment.KeyTipRightAtTargetRight => targetSize.Width - keyTipSize.Width,
                        _ => (targetSize.Width / 2) - (keyTipSize.Width / 2),
                    };
                    var originY = e.VerticalAlignment switch
                    {
                        KeyTipVerticalAlignment.KeyTipTopAtTargetTop => 0,
                        KeyTipVerticalAlignment.KeyTipTopAtTargetCenter => targetSize.Height / 2,
                        KeyTipVerticalAlignment.KeyTipTopAtTargetBottom => targetSize.Height,
                        KeyTipVerticalAlignment.KeyTipCenterAtTargetTop => 0 - (keyTipSize.Height / 2),
                        KeyTipVerticalAlignment.KeyTipCenterAtTargetBottom => targetSize.Height - (keyTipSize.Height / 2),
                        KeyTipVerticalAlignment.KeyTipBottomAtTargetTop => 0 - keyTipSize.Height,
                        KeyTipVerticalAlignment.KeyTipBottomAtTargetCenter => (targetSize.Height / 2) - keyTipSize.Height,
                        KeyTipVerticalAlignment.KeyTipBottomAtTargetBottom => targetSize.Height - keyTipSize.Height,
                        _ => (targetSize.Height / 2) - (keyTipSize.Height / 2),
                    };

                    var transform = new TranslateTransform(
                        Math.Round(originX + e.HorizontalOffset, MidpointRounding.AwayFromZero),
                        Math.Round(originY + e.VerticalOffset, MidpointRounding.AwayFromZero));
                    keyTip.RenderTransform = transform;
                }
            }

            /// <summary>
            /// Gets the index number for the <see cref="KeyTipItem"/>.
            /// </summary>
            public int IndexNumber
            {
                get => indexNumber;
                private set => indexNumber = value;
            }

            /// <summary>
            /// Quick Access Toolbar items other than the customize and overflow buttons are
            /// numbered from a running index shared across the whole list, advanced only by these
            /// items; all other elements use their attached text, trimmed and uppercased.
            /// </summary>
            private static string? GetKeyTipText(InputElement control, ref int keyTipIndex)
            {
                if (BarControlService.GetIsInRibbonQuickAccessToolBar(control))
                {
                    if (control is RibbonQuickAccessToolBarCustomizeButton customizeButton)
                        return customizeButton.KeyTipText;

                    if (control is RibbonQuickAccessToolBarOverflowButton button)
                        return button.KeyTipText;

                    if (keyTipIndex >= 0)
                    {
                        var ribbon = BarControlService.GetRootBarControl(control) as Ribbon;
                        var keyTipPrefix = ribbon?.QuickAccessToolBar?.KeyTipTextPrefix;

                        // Index 0 gives prefix plus "1" and index 8 gives prefix plus "9".
                        if (keyTipIndex < 9)
                            return keyTipPrefix + (++keyTipIndex).ToString("D");

                        // Index 9 gives prefix plus "01" and index 17 gives prefix plus "09".
                        if (keyTipIndex < 18)
                            return $"{keyTipPrefix}0{(++keyTipIndex - 9):D}";

                        // Index 18 gives prefix plus "0A" and index 43 gives prefix plus "0Z";
                        // later items get no text and no label.
                        if (keyTipIndex < 44)
                            return $"{keyTipPrefix}0{(char)('A' + (keyTipIndex++ - 18))}";
                    }

                    return null;
                }

                return KeyTipService.GetKeyTipText(control)?.Trim()?.ToUpperInvariant();
            }

            /// <summary>
            /// Builds items for the collected targets. Equal texts form a chain numbered from 1 and
            /// the result is keyed by typed text. Example: three elements with text B give B1, B2
            /// and B3, while a single B keeps index 0 and typed text "B".
            /// </summary>
            public static IDictionary<string, KeyTipItem> GetKeyTipItems(IList<InputElement> keyTipElements)
            {
                var dictionary = new Dictionary<string, KeyTipItem>();
                if (keyTipElements.Count > 0)
                {
                    var index = 0;
                    foreach (var control in keyTipElements)
                    {
                        var keyTipText = GetKeyTipText(control, ref index);
                        if (!string.IsNullOrEmpty(keyTipText))
                        {
                            if (dictionary.TryGetValue(keyTipText, out var keyTip))
                            {
                                var dupIndex = 1;
                                keyTip.IndexNumber = dupIndex++;
                                while (keyTip.nextItem != null)
                                {
                                    keyTip = keyTip.nextItem;
                                    keyTip.IndexNumber = dupIndex++;
                                }

                                // A chain is capped at nine items; a tenth duplicate renumbers the
                                // existing nine and is then dropped.
                                if (dupIndex <= 9)
                                    keyTip.nextItem = new KeyTipItem(control, keyTipText) { IndexNumber = dupIndex };
                            }
                            else
                                dictionary[keyTipText] = new KeyTipItem(control, keyTipText);
                        }
                    }
                }

                // Flattens each chain so every numbered duplicate gets its own dictionary entry.
                var result = new Dictionary<string, KeyTipItem>(dictionary.Count);
                foreach (var keyTipItem in dictionary.Values)
                    for (var key = keyTipItem; key != null; key = key.nextItem)
                        result[key.TypedText] = key;

                return result;
            }

            /// <summary>
            /// Removes the key tip adorner from the display.
            /// </summary>
            public void RemoveKeyTipScopeAdorner()
            {
                // Does nothing unless a label was shown; otherwise the container leaves its
                // adorner layer and loses its adorner settings.
                if (KeyTipScopeAdorned != null && KeyTip != null)
                {
                    Panel? adorner;

                    if ((adorner = KeyTipScopeAdorned.Parent as AdornerLayer) is not null)
                        adorner.Children.Remove(KeyTipScopeAdorned);

                    KeyTipScopeAdorned.ClearValue(AdornerLayer.AdornedElementProperty);
                    KeyTipScopeAdorned.ClearValue(AdornerLayer.IsClipEnabledProperty);

                    // Clearing both fields makes a repeated call a no-op.
                    keyTipScopeAdorned = null;
                    keyTip = null;
                }
            }

            /// <summary>
            /// Gets the <see cref="KeyTip"/> that is being displayed for the key tip item.
            /// </summary>
            public KeyTip? KeyTip => keyTip;

            /// <summary>
            /// Gets or sets the text that is shown by the <see cref="KeyTip"/>.
            /// </summary>
            public string KeyTipText
            {
                get => keyTipText;
                set => keyTipText = value;
            }

            /// <summary>
            /// Gets the total keytip text including the indexed number.
            /// </summary>
            public string TypedText => KeyTipText + (IndexNumber > 0 ? IndexNumber.ToString() : null);

            /// <summary>
            /// Gets or sets the next <see cref="KeyTipItem"/> in the chain of items.
            /// </summary>
            public KeyTipItem NextKeyTipItem
            {
                get => nextItem;
                set => nextItem = value;
            }

            /// <summary>
            /// Raises KeyTipOpening so handlers can hide the label or change its placement target,
            /// alignment or offsets. The label goes into a Canvas adorned to the placement target,
            /// with clipping off so it can draw beyond that element's bounds. Without an adorner
            /// layer nothing is shown and KeyTip stays null.
            /// </summary>
            public void ShowKeyTipScopeAdorner()
            {
                var e = new KeyTipOpeningEventArgs() { PlacementTarget = TargetElement };
                TargetElement.RaiseEvent(e);
                if (e.IsVisible)
                {
                    var placementTarget = e.PlacementTarget ?? TargetElement;

                    var adornerLayer = AdornerLayer.GetAdornerLayer(placementTarget);
                    if (adornerLayer is not null)
                    {
                        // The label's enabled state mirrors the target, and it shows the full
                        // typed text including any duplicate index.
                        keyTip = new KeyTip
                        {
                            HorizontalAlignment = HorizontalAlignment.Left,
                            IsEnabled = TargetElement.IsEffectivelyEnabled,
                            Text = TypedText,
                            VerticalAlignment = VerticalAlignment.Top,
                        };

                        var container = new Canvas();
                        container.Children.Add(keyTip);
                        container.SetValue(AdornerLayer.AdornedElementProperty, placementTarget);
                        container.SetValue(AdornerLayer.IsClipEnabledProperty, false);
                        adornerLayer.Children.Add(container);
                        keyTipScopeAdorned = container;

                        ApplyTranslateTransformToKeyTip(e);
                    }
                }
            }

            /// <summary>
            /// Returns a value indicating whether the key tip item's typed text starts with the
            /// specified text.
            /// </summary>
            /// <param name="keyTipText">The text to compare.</param>
            public bool AllowsPartialMatch(string keyTipText)
            {
                // Case-insensitive prefix test: "B" matches B1 and B2, "b2" matches B2, and an
                // empty string matches every item.
                return TypedText.StartsWith(keyTipText, StringComparison.InvariantCultureIgnoreCase);
            }

            /// <summary>
            /// Gets the element that the key tip is displayed for.
            /// </summary>
            public InputElement TargetElement
            {
                get => targetElement;
                private set => targetElement = value;
            }

            public override string ToString()
            {
                return $"{this.GetType().Name}[TargetElement='{TargetElement}']";
            }
        }

        #endregion

        #region KeyTipScope Class

        /// <summary>
        /// One level of a session: its owner, the elements searched for labels, the actions to run
        /// when it is left, and the element focused when it was created.
        /// </summary>
        private class KeyTipScope
        {
            private List<InputElement> scopeElements;
            private List<Action> onPopScopeActions;
            private IInputElement restoreFocusElement;
            private Visual scopeOwnerObject;

            #region Constructors

            /// <summary>
            /// Initializes a new instance of the <see cref="KeyTipScope"/> class.
            /// </summary>
            /// <param name="scopeOwnerObject">The object that has exclusive control of actions for this key tip scope.</param>
            /// <exception cref="ArgumentNullException">Thrown when <paramref name="scopeOwnerObject"/> is null.</exception>
            public KeyTipScope(Visual scopeOwnerObject)
            {
                this.scopeOwnerObject = scopeOwnerObject ?? throw new ArgumentNullException(nameof(scopeOwnerObject));
                // Captured at construction, so leaving this level can return focus to what had it
                // when the level opened; null when the owner has no top level.
                restoreFocusElement = (TopLevel.GetTopLevel(scopeOwnerObject)?.FocusManager)?.GetFocusedElement();
            }

            #endregion

            #region Methods

            /// <summary>
            /// A null element throws; a null action is simply not stored.
            /// </summary>
            public void AddScopeElement(InputElement keyTipSourceElement, Action? popScopeAction)
            {
                if (keyTipSourceElement == null)
                    throw new ArgumentNullException(nameof(keyTipSourceElement));

                scopeElements ??= new List<InputElement>();
                scopeElements.Add(keyTipSourceElement);

                if (popScopeAction != null)
                {
                    onPopScopeActions ??= new List<Action>();
                    onPopScopeActions.Add(popScopeAction);
                }
            }

            /// <summary>
            /// Pop actions replace focus restoration: when any exist they all run and focus is left
            /// to them.
            /// </summary>
            public void PopScope()
            {
                if (onPopScopeActions?.Any() == true)
                {
                    foreach (var action in onPopScopeActions)
                        action();
                }
                else
                    restoreFocusElement?.Focus();
            }

            /// <summary>
            /// Tells StopKeyTipMode whether to pull focus back: true when keyboard focus is inside
            /// a scope element outside the main focus scope, or inside the external quick access
            /// toolbar host of a Ribbon scope element; false for a scope with no elements.
            /// </summary>
            public bool ShouldRestoreFocus()
            {
                foreach (var element in ScopeElements)
                {
                    if (element.IsKeyboardFocusWithin && !BarsFocusManager.IsInMainFocusScope(element))
                        return true;
                    if (element is Ribbon ribbon)
                        if (ribbon.ExternalQuickAccessToolBarHost?.IsKeyboardFocusWithin == true)
                            return true;
                }
                return false;
            }

            /// <summary>
            /// Gets the key tip sources.
            /// </summary>
            public IEnumerable<InputElement> ScopeElements
            {
                // Yields nothing when no element was added, so callers enumerate without null
                // checks.
                get
                {
                    if (scopeElements != null)
                        foreach (var element in scopeElements)
                            yield return element;
                }
            }

            public IInputElement RestoreFocusElement
            {
                get => restoreFocusElement;
                private set => restoreFocusElement = value;
            }

            /// <summary>
            /// Gets the object that has exclusive control of actions for this key tip scope.
            /// </summary>
            public Visual ScopeOwnerObject
            {
                get => scopeOwnerObject;
                private set => scopeOwnerObject = value;
            }

            public override string ToString()
            {
                return $"{this.GetType().Name}[ScopeOwnerObject='{ScopeOwnerObject}']";
            }

            #endregion
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Re-runs coercion of KeyTipText so a generated text is recomputed from the object's
        /// current label.
        /// </summary>
        internal static void RequestCoerceKeyTipTextPropertyValue(AvaloniaObject obj)
        {
            obj.CoerceValue(KeyTipTextProperty);
        }

        /// <summary>
        /// Updates the active root key tip scope state for the specified control based on the
        /// <see cref="IsRootKeyTipScopeProperty"/> property and its attached state.
        /// </summary>
        /// <param name="control">The control to update.</param>
        public static void UpdateIsActiveRootKeyTipScope(Control control)
        {
            // Active means marked as root and attached to a visual tree; setting the private flag
            // triggers the static change handler that updates the registered scopes.
            var result = GetIsRootKeyTipScope(control) && control.IsAttachedToVisualTree();
            SetIsActiveRootKeyTipScope(control, result);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Deferred display runs after the current input event; DisplayKeyTipScope then checks that
        /// the scope is still current.
        /// </summary>
        private void ProcessKeyTipScope(KeyTipService.KeyTipScope keyTipScope, bool deferDisplay)
        {
            using var scope = Logger?.BeginScope();

            if (deferDisplay)
            {
                Dispatcher.UIThread.InvokeAsync(() => DisplayKeyTipScope(keyTipScope));
                return;
            }

            DisplayKeyTipScope(keyTipScope);
        }

        private void DisplayKeyTipScope(KeyTipService.KeyTipScope keyTipScope)
        {
            using var scope = Logger?.BeginScope();

            // A deferred display can arrive after the session stopped or another level was pushed;
            // it is dropped unless the session is Active and this scope is on top.
            if (GetCurrentState() == KeyTipModeState.Active && keyTipScopeStack.Count > 0 && keyTipScopeStack.Peek() == keyTipScope)
            {
                var keyTipElements = new List<InputElement>();
                foreach (var targetElement in keyTipScope.ScopeElements)
                    AddRecursiveKeyTipElements(targetElement, keyTipElements);

                // Replaces keyTipItems; the push or pop that led here has already removed the
                // previous adorners.
                keyTipItems = KeyTipItem.GetKeyTipItems(keyTipElements);
                if (keyTipItems.Any())
                {
                    foreach (var keyTipItem in keyTipItems.Values)
                        keyTipItem.ShowKeyTipScopeAdorner();
                }
            }
        }

        /// <summary>
        /// Starts or advances a session owned by scopeElement. With changePending, F10 becomes
        /// Active at once with its key-up marked to be swallowed, while Alt is stored and leaves
        /// the session Pending behind an empty holder scope. Without changePending, as after an Alt
        /// key-up or a typed letter, the shortcuts are cleared and the real scope is built.
        /// </summary>
        private void StartKeyTipMode(Visual scopeElement, KeyTipModeShortcuts shortcut, bool changePending, bool deferDisplay)
        {
            using var scope = Logger?.BeginScope();

            if (changePending)
            {
                var isF10Shortcut = ShouldStartKeyTipMode(shortcut);
                keyTipModeShortcuts = isF10Shortcut ? KeyTipModeShortcuts.None : shortcut;
                pendingKeyTipModeShortcuts = isF10Shortcut ? shortcut : KeyTipModeShortcuts.None;
            }
            else
            {
                keyTipModeShortcuts = KeyTipModeShortcuts.None;
                pendingKeyTipModeShortcuts = KeyTipModeShortcuts.None;
            }

            var keyTipScope = new KeyTipService.KeyTipScope(scopeElement);

            if (keyTipModeShortcuts == KeyTipModeShortcuts.None)
            {
                // Look for a ribbon in the scope's top level whose backstage is open
                RibbonApplicationButton ribbonAppMenu = null;
                // First looks for a root scope in this top level that is a Ribbon with an open
                // backstage and an application button; dead references met on the way are removed,
                // and index-- revisits the shifted slot.
                for (var index = 0; index < rootKeyTipInputScopes.Count; index++)
                {
                    if (rootKeyTipInputScopes[index].TryGetTarget(out var listener))
                    {
                        // Compared with scopeElement itself, so only root scopes whose top level
                        // is the session owner take part.
                        if (TopLevel.GetTopLevel(listener) != scopeElement)
                            continue;
                        if (listener is not Ribbon listenerRibbon || !listenerRibbon.IsBackstageOpen)
                            continue;
                        var appMenu = listenerRibbon.ApplicationButton;
                        if (appMenu == null)
                            continue;
                        keyTipScope.AddScopeElement(listenerRibbon, null);
                        ribbonAppMenu = appMenu;
                        break;
                    }
                    else
                        rootKeyTipInputScopes.RemoveAt(index--);
                }

                // Otherwise ask each visible root key tip scope in the top level for its target scope
                if (ribbonAppMenu == null)
                    for (var index = 0; index < rootKeyTipInputScopes.Count; index++)
                        if (rootKeyTipInputScopes[index].TryGetTarget(out var visual) && visual.IsVisible && TopLevel.GetTopLevel(visual) == scopeElement)
                        {
                            // Each visible root scope in the top level receives KeyTipInvoked and
                            // may name the element to search and a pop action; with no TargetScope
                            // the root scope itself is searched.
                            var keyTipEventArgs = new KeyTipInvokedEventArgs();
                            visual.RaiseEvent(keyTipEventArgs);
                            keyTipScope.AddScopeElement(keyTipEventArgs.TargetScope ?? visual, keyTipEventArgs.PopScopeAction);
                        }
                // Nothing to search means nothing to show, so the session stops at once.
                if (!keyTipScope.ScopeElements.Any())
                {
                    StopKeyTipMode(true);
                    return;
                }

                if (ribbonAppMenu != null)
                {
                    // The ribbon level goes on the stack first and a second level owned by the
                    // application button on top, so Escape from the button's labels returns to the
                    // ribbon's.
                    PushKeyTipScope(keyTipScope, deferDisplay);
                    keyTipScope = new KeyTipService.KeyTipScope(ribbonAppMenu);
                    // Include the scope of the application button
                    var keyTipEventArgs = new KeyTipInvokedEventArgs();
                    ribbonAppMenu.RaiseEvent(keyTipEventArgs);
                    if (keyTipEventArgs.TargetScope != null)
                        keyTipScope.AddScopeElement(keyTipEventArgs.TargetScope, keyTipEventArgs.PopScopeAction);
                }
            }

            PushKeyTipScope(keyTipScope, deferDisplay);

            // Only a Window is watched; any other top level gives null, which leaves nothing
            // subscribed.
            SetKeyTipScopeWindow(TopLevel.GetTopLevel(scopeElement) as Window);
        }

        /// <summary>
        /// Pending wins: while an Alt shortcut is stored, the holder scope on the stack does not
        /// make the session Active.
        /// </summary>
        private KeyTipModeState GetCurrentState()
        {
            if (keyTipModeShortcuts != KeyTipModeShortcuts.None)
                return KeyTipModeState.Pending;
            if (keyTipScopeStack.Any())
                return KeyTipModeState.Active;
            return KeyTipModeState.Inactive;
        }

        /// <summary>
        /// Ends the session. The state and the top scope are captured first because both are
        /// cleared below; focus returns to the main focus scope only when restoreFocus is set, the
        /// session was Active rather than Pending, and the top scope's ShouldRestoreFocus is true.
        /// </summary>
        private void StopKeyTipMode(bool restoreFocus)
        {
            using var scope = Logger?.BeginScope();

            var state = GetCurrentState();
            // Stack enumeration starts at the top, so this is the innermost level.
            var currentKeyTipScope = keyTipScopeStack.FirstOrDefault();

            // Stop watching the window that hosts the key tips
            SetKeyTipScopeWindow(null);

            // Reset keys and typed key tip text
            keyTipModeShortcuts = KeyTipModeShortcuts.None;
            pendingKeyTipModeShortcuts = KeyTipModeShortcuts.None;
            typedText = string.Empty;

            UpdateKeyTipItems();

            keyTipScopeStack.Clear();

            // Restore focus to the main focus scope if not already and required
            if (restoreFocus && state == KeyTipModeState.Active && currentKeyTipScope?.ShouldRestoreFocus() == true)
                BarsFocusManager.RestoreFocusToMainFocusScope();
        }

        /// <summary>
        /// Generates key tip text from the object's label when value is null or empty;
        /// verifySupport limits this to objects implementing ISupportsCoerceKeyTipText. Returns
        /// false with a null result when a value is already given or the generator yields nothing.
        /// </summary>
        internal static bool TryCoerceKeyTipTextPropertyValue(AvaloniaObject obj, string value, bool verifySupport, out string coercedValue)
        {
            if (!verifySupport || obj is ISupportsCoerceKeyTipText)
            {
                if (string.IsNullOrEmpty(value))
                {
                    string keyTipText = null;
                    if (keyTipText == null)
                    {
                        var label = BarControlService.GetLabel(obj);
                        keyTipText = BarControlService.KeyTipTextGenerator.FromLabel(label);
                    }
                    if (!string.IsNullOrEmpty(keyTipText))
                    {
                        coercedValue = keyTipText;
                        return true;
                    }
                }
            }

            coercedValue = null;
            return false;
        }

        /// <summary>
        /// Looks one level deeper: rebuilds items for the top scope, and for each target
        /// implementing IHasNestedKeyTipElements builds items from its nested scope and tests them
        /// against newTypedText. The first hit wins and sets both out values, returning true for an
        /// exact hit and null for a prefix; false leaves both null.
        /// </summary>
        private bool? TryAllowPartialMatchMatch(string newTypedText, [NotNullWhenAttribute(true)] out KeyTipItem? parentKeyTipItem,
            [NotNullWhenAttribute(true)] out KeyTipItem? matchingKeyTipItem)
        {
            parentKeyTipItem = null;
            matchingKeyTipItem = null;

            if (keyTipScopeStack.Any())
            {
                var keyTipScope = keyTipScopeStack.Peek();
                if (keyTipScope != null)
                {
                    var keyTipElements = new List<InputElement>();
                    foreach (var targetElement in keyTipScope.ScopeElements)
                        AddRecursiveKeyTipElements(targetElement, keyTipElements);
                    if (keyTipElements.Any())
                    {
                        // These items are built only for matching and never shown, so keyTipItems
                        // and the adorners stay untouched.
                        var keyTipChildren = KeyTipItem.GetKeyTipItems(keyTipElements);
                        foreach (var parentKeyTipItem1 in keyTipChildren.Values)
                        {
                            if (parentKeyTipItem1.TargetElement is IHasNestedKeyTipElements keyTipParent)
                            {
                                if (keyTipParent.GetNestedKeyTipScope() is InputElement requestedKeyTipScope)
                                {
                                    var keyTipElements2 = new List<InputElement>();
                                    AddRecursiveKeyTipElements(requestedKeyTipScope, keyTipElements2);
                                    if (keyTipElements2.Any())
                                    {
                                        var keyTipItems = KeyTipItem.GetKeyTipItems(keyTipElements2);
                                        foreach (var keyTipItem in keyTipItems.Values)
                                        {
                                            if (keyTipItem.AllowsPartialMatch(newTypedText))
                                            {
                                                parentKeyTipItem = parentKeyTipItem1;
                                                matchingKeyTipItem = keyTipItem;
                                                return keyTipItem.TypedText == newTypedText ? true : null;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Registers or removes the six handlers. KeyDown is added twice: as a bubble handler that
        /// starts sessions after the focused element had the key, and as a tunnel handler that
        /// works during a session. The other events tunnel, so the top level sees them before the
        /// focused element and can mark them handled.
        /// </summary>
        internal void UpdateAttachedInputEvents(Control control, bool attach)
        {
            if (attach)
            {
                control.AddHandler(InputElement.KeyDownEvent, OnTopLevel_KeyDown, RoutingStrategies.Bubble);
                control.AddHandler(InputElement.KeyDownEvent, OnInputElement_KeyDown, RoutingStrategies.Tunnel);
                control.AddHandler(InputElement.KeyUpEvent, OnInputElement_KeyUp, RoutingStrategies.Tunnel);
                control.AddHandler(InputElement.PointerPressedEvent, OnInputElement_PointerPressed, RoutingStrategies.Tunnel);
                control.AddHandler(InputElement.PointerWheelChangedEvent, OnInputElement_PointerWheelChanged, RoutingStrategies.Tunnel);
                control.AddHandler(InputElement.TextInputEvent, OnInputElement_TextInput, RoutingStrategies.Tunnel);
                return;
            }

            control.RemoveHandler(InputElement.KeyDownEvent, OnTopLevel_KeyDown);
            control.RemoveHandler(InputElement.KeyDownEvent, OnInputElement_KeyDown);
            control.RemoveHandler(InputElement.KeyUpEvent, OnInputElement_KeyUp);
            control.RemoveHandler(InputElement.PointerPressedEvent, OnInputElement_PointerPressed);
            control.RemoveHandler(InputElement.PointerWheelChangedEvent, OnInputElement_PointerWheelChanged);
            control.RemoveHandler(InputElement.TextInputEvent, OnInputElement_TextInput);
        }

        /// <summary>
        /// Reconciles topLevels with the registered root scopes: gathers the distinct live top
        /// levels that host them, detaches handlers from top levels no longer needed, and attaches
        /// them to new ones, so each needed top level is attached once.
        /// </summary>
        private void UpdateTopLevels()
        {
            HashSet<TopLevel>? uniqueTopLevelElements = new();

            // Walks backward so RemoveAt does not skip entries; dead scope references are pruned
            // in the same pass.
            for (int elementIndex = rootKeyTipInputScopes.Count - 1; elementIndex >= 0; elementIndex--)
            {
                if (rootKeyTipInputScopes[elementIndex].TryGetTarget(out var rootKeyTipScope))
                {
                    var topLevelElement = TopLevel.GetTopLevel(rootKeyTipScope);
                    if (topLevelElement is not null)
                        uniqueTopLevelElements.Add(topLevelElement);
                }
                else
                {
                    rootKeyTipInputScopes.RemoveAt(elementIndex);
                }
            }

            for (int topLevelIndex = topLevels.Count - 1; topLevelIndex >= 0; topLevelIndex--)
            {
                if (topLevels[topLevelIndex].TryGetTarget(out var topLevel))
                {
                    // Removing already-attached top levels from the set leaves it holding only
                    // those that still need handlers.
                    if (uniqueTopLevelElements.Contains(topLevel))
                    {
                        uniqueTopLevelElements.Remove(topLevel);
                    }
                    else
                    {
                        topLevels.RemoveAt(topLevelIndex);
                        // A top level no longer hosting a root scope loses its handlers.
                        UpdateAttachedInputEvents(topLevel, false);
                    }
                }
                else
                {
                    // A collected top level is only forgotten; there is no object left to detach
                    // from.
                    topLevels.RemoveAt(topLevelIndex);
                }
            }

            foreach (var topLevel in uniqueTopLevelElements)
            {
                topLevels.Add(new WeakReference<TopLevel>(topLevel));
                UpdateAttachedInputEvents(topLevel, true);
            }
        }

        /// <summary>
        /// Validates the value of a key tip text property.
        /// </summary>
        /// <param name="value">The value that must validate.</param>
        internal static bool ValidateKeyTipTextPropertyValue(string? value)
        {
            // Null or empty is valid and means no key tip; otherwise one to three letters or
            // digits. "FN" and "Q1" pass, while "ABCD" and "A-" fail.
            if (!string.IsNullOrEmpty(value))
            {
                if (value.Length > 3)
                    return false;
                foreach (var c in value)
                    if (!char.IsLetterOrDigit(c))
                        return false;
            }

            return true;
        }

        #endregion

        #region KeyTipModeState Enumeration

        /// <summary>
        /// Derived by GetCurrentState from keyTipModeShortcuts and the scope stack, never stored.
        /// </summary>
        private enum KeyTipModeState
        {
            Inactive,
            /// <summary>
            /// An Alt key is down and labels are not shown yet; its key-up or a typed letter moves
            /// to Active.
            /// </summary>
            Pending,
            Active,
        }

        #endregion
    }
}
