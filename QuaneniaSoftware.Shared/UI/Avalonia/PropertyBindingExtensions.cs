using System;
using Avalonia;
using Avalonia.Data;
using Avalonia.Data.Converters;

namespace QuaneniaSoftware.UI.Avalonia;

/// <summary>
/// Provides extension methods that bind one property to another.
/// </summary>
public static class PropertyBindingExtensions {

	/// <summary>
	/// Binds a property of the target object to a property of the source object.
	/// </summary>
	/// <param name="target">The target object.</param>
	/// <param name="targetProperty">The target property.</param>
	/// <param name="source">The source object.</param>
	/// <param name="sourceProperty">The source property.</param>
	/// <param name="mode">The binding mode.</param>
	/// <param name="converter">An optional converter of the source value.</param>
	/// <returns>The binding, which is removed when disposed.</returns>
	public static IDisposable BindToProperty(this global::Avalonia.AvaloniaObject target, global::Avalonia.AvaloniaProperty targetProperty, global::Avalonia.AvaloniaObject source,
		global::Avalonia.AvaloniaProperty sourceProperty, BindingMode mode = BindingMode.OneWay, IValueConverter? converter = null) {
		IBinding binding = (converter is null)
			? source[new IndexerDescriptor { Property = sourceProperty, Mode = mode }]
			: new global::Avalonia.Data.Binding(sourceProperty.Name, mode) { Source = source, Converter = converter };
		return target.Bind(targetProperty, binding);
	}

}
