/*
 * Badge is a content control that shows its content or, when it has none, a dot, and exposes its
 * state through the :dot, :show and :hide pseudo-classes for styles to use. Its visibility is
 * coerced from IsActive and from the visibility of its parent control. Changes to Kind, Content or
 * ContentTemplate re-run UpdateTemplateState, while IsActive changes switch between OpenBadge and
 * CollapseBadge.
 */
using System;
using System.Globalization;

using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Data;
using QuaneniaSoftware.UI.Avalonia.Themes;

namespace QuaneniaSoftware.UI.Avalonia.Controls
{
    /// <summary>
    /// Provides a badge container with a root content container.
    /// </summary>
    
    [PseudoClasses(":dot")]
    [TemplatePart("PART_RootContent", typeof(Visual))]
    [PseudoClasses(":hide", ":show")]
    public class Badge : ContentControl
    {
        public static readonly StyledProperty<double> DotLengthProperty = AvaloniaProperty.Register<Badge, double>("DotLength", 8d, defaultBindingMode: BindingMode.OneWay);
        public static readonly StyledProperty<bool> IsActiveProperty = AvaloniaProperty.Register<Badge, bool>(nameof(IsActive), defaultValue: true, defaultBindingMode: BindingMode.OneWay);
        /// <summary>
        /// Reuses the theme-wide IsAnimationEnabled property instead of registering a separate one
        /// for Badge.
        /// </summary>
        public static readonly StyledProperty<bool> IsAnimationEnabledProperty = ThemeProperties.IsAnimationEnabledProperty.AddOwner<Badge>();
        public static readonly StyledProperty<BadgeKind> KindProperty = AvaloniaProperty.Register<Badge, BadgeKind>("Kind", BadgeKind.Default, defaultBindingMode: BindingMode.OneWay);

        static Badge()
        {
            // Coercion hides the badge whenever its parent control is hidden, and otherwise keeps
            // it visible only if both the requested value and IsActive are true; with no Control
            // parent the parent check passes.
            IsVisibleProperty.OverrideMetadata<Badge>(
                new(coerce: (c, e) =>
                {
                    if (c is Badge badge)
                    {
                        if (!(badge.IsAdornedElementVisible ?? true))
                            return false;
                        return e && badge.IsActive;
                    }
                    return e;
                }));
            KindProperty.Changed.AddClassHandler<Badge>((x, e) => x.UpdateTemplateState());
            ContentProperty.Changed.AddClassHandler<Badge>((x, e) => x.UpdateTemplateState());
            ContentTemplateProperty.Changed.AddClassHandler<Badge>((x, e) => x.UpdateTemplateState());
            IsActiveProperty.Changed.AddClassHandler<Badge>((c, e) =>
            {
                if (e.GetNewValue<bool>())
                {
                    // Re-coerces IsVisible first so the new IsActive value is folded into
                    // visibility before OpenBadge reads IsEffectivelyVisible.
                    c.CoerceValue(IsVisibleProperty);
                    c.OpenBadge();
                }
                else
                    c.CollapseBadge();
            });
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Badge"/> class, shown as a dot until it gets content.
        /// </summary>
        public Badge()
        {
            // Sets the initial :dot state, since the class handlers only run on later property
            // changes.
            UpdateTemplateState();
        }

        /// <summary>
        /// Null when there is no parent or the parent is not a Control; the coercion treats null as
        /// visible.
        /// </summary>
        internal bool? IsAdornedElementVisible => (Parent as Control)?.IsVisible;

        /// <summary>
        /// Gets or sets the length of the dot shown while the badge has no content.
        /// </summary>
        public double DotLength
        {
            get => GetValue(DotLengthProperty);
            set => SetValue(DotLengthProperty, value);
        }

        /// <summary>
        /// Gets or sets whether the badge animates showing and hiding.
        /// </summary>
        public bool IsAnimationEnabled
        {
            get => GetValue(IsAnimationEnabledProperty);
            set => SetValue(IsAnimationEnabledProperty, value);
        }

        /// <summary>
        /// Gets or sets the kind of the badge.
        /// </summary>
        public BadgeKind Kind
        {
            get => GetValue(KindProperty);
            set => SetValue(KindProperty, value);
        }

        /// <summary>
        /// Swaps :show for :hide so styles can apply the hidden look; IsVisible itself is left
        /// alone here.
        /// </summary>
        private void CollapseBadge()
        {
            PseudoClasses.Set(":show", false);
            PseudoClasses.Set(":hide", true);
        }

        /// <summary>
        /// Gets or sets whether this <see cref="Badge"/> is active.
        /// </summary>
        public bool IsActive
        {
            get { return GetValue(IsActiveProperty); }
            set { SetValue(IsActiveProperty, value); }
        }

        /// <summary>
        /// Removing :hide completes the switch that OpenBadge starts by setting :show.
        /// </summary>
        private void FadeIn()
        {
            this.PseudoClasses.Add(":show");
            PseudoClasses.Remove(":hide");
        }

        private void OpenBadge()
        {
            // Maps the pair (IsEffectivelyVisible, IsActive) to a case number; when called from
            // the IsActive handler, IsActive is true, so only cases 0 and 3 arise there.
            var t = (IsEffectivelyVisible, IsActive) switch
            {
                (true, true) => 0,
                (false, false) => 1,
                (true, false) => 2,
                (false, true) => 3
            };

            // Cases 0 and 2 return without touching the pseudo-classes because the badge is
            // already effectively visible; cases 1 and 3 go on to set :show and clear :hide.
            switch (t)
            {
                case 0:
                case 2:
                    return;
                case 1:
                case 3:
                    break;
            }

            PseudoClasses.Set(":show", true);
            FadeIn();
        }
        private void UpdateTemplateState()
        {
            // Content counts as present when its invariant-culture string form is non-empty, so
            // null and "" mean no content, while a number such as 0 becomes "0" and counts as
            // content.
            var hasContent = !string.IsNullOrEmpty(Convert.ToString(Content, CultureInfo.InvariantCulture));

            if (hasContent)
            {
                PseudoClasses.Set(":dot", false);
            }
            else
            {
                // Without content the dot is shown unless DotLength is 0 while active: length 8
                // gives :dot true, length 0 and active gives false, and length 0 and inactive
                // gives true.
                PseudoClasses.Set(":dot", !(GetValue(DotLengthProperty) == 0 && IsActive));
            }
        }
    }
}
