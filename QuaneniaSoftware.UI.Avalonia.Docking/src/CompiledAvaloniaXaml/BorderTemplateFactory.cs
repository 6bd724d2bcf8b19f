/*
 * Builds a template tree in code: a Border named "border" that holds a ContentPresenter named
 * "PART_ContentPresenter". Each element is registered in the template's name scope and has its
 * properties bound to the templated parent. BuildBorderTemplate creates the context from the
 * service provider, then brackets each element's setup in BeginInit/EndInit before returning the
 * root border. The local helper BindToTemplatedParent turns each property pair into a
 * TemplateBinding.
 */
using System;
using System.ComponentModel;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Layout;

namespace CompiledAvaloniaXaml
{
    public partial class BorderTemplateFactory
    {
        private partial class XamlClosure_1
        {
            public static object BuildBorderTemplate(IServiceProvider param)
            {
                var context = CreateContext(param);
                context.IntermediateRoot = new Border();
                var root = context.IntermediateRoot;
                ((ISupportInitialize)root).BeginInit();
                var border = (Border)root;
                border.Name = "border";
                // Registering the name in the template's name scope lets code find this element by
                // name later.
                context.AvaloniaNameScope.Register("border", border);
                BindToTemplatedParent(border, Border.BackgroundProperty, TemplatedControl.BackgroundProperty);
                BindToTemplatedParent(border, Border.BorderBrushProperty, TemplatedControl.BorderBrushProperty);
                BindToTemplatedParent(border, Border.BorderThicknessProperty, TemplatedControl.BorderThicknessProperty);
                BindToTemplatedParent(border, Border.CornerRadiusProperty, TemplatedControl.CornerRadiusProperty);

                var contentPresenter = new ContentPresenter();
                ((ISupportInitialize)contentPresenter).BeginInit();
                // The presenter is attached as the border's child while both are still inside
                // their BeginInit blocks.
                border.Child = contentPresenter;
                contentPresenter.Name = "PART_ContentPresenter";
                context.AvaloniaNameScope.Register("PART_ContentPresenter", contentPresenter);
                BindToTemplatedParent(contentPresenter, StyledElement.DataContextProperty, StyledElement.DataContextProperty);
                BindToTemplatedParent(contentPresenter, ContentPresenter.ContentProperty, ContentControl.ContentProperty);
                BindToTemplatedParent(contentPresenter, ContentPresenter.ContentTemplateProperty, ContentControl.ContentTemplateProperty);
                // The templated parent's Padding becomes the presenter's Margin, so a Padding of 4
                // insets the content 4 units inside the border.
                BindToTemplatedParent(contentPresenter, Layoutable.MarginProperty, TemplatedControl.PaddingProperty);
                BindToTemplatedParent(contentPresenter, ContentPresenter.HorizontalContentAlignmentProperty, ContentControl.HorizontalContentAlignmentProperty);
                BindToTemplatedParent(contentPresenter, ContentPresenter.VerticalContentAlignmentProperty, ContentControl.VerticalContentAlignmentProperty);
                ((ISupportInitialize)contentPresenter).EndInit();

                ((ISupportInitialize)root).EndInit();
                return root;

                static void BindToTemplatedParent(AvaloniaObject target, AvaloniaProperty property, AvaloniaProperty templatedParentProperty)
                {
                    // A null anchor is passed, and the binding comes from
                    // TemplateBinding.ProvideValue.
                    AvaloniaObjectExtensions.Bind(target, property, new TemplateBinding(templatedParentProperty).ProvideValue(), null);
                }
            }
        }
    }
}
