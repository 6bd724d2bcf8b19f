using System;
using Avalonia.Markup.Xaml;

namespace QuaneniaSoftware.Properties.Shared;

/// <summary>
/// Provides the base class of the markup extensions that return a localized string by its name.
/// </summary>
/// <typeparam name="T">The type of the string names.</typeparam>
public abstract class SRExtensionBase<T> : MarkupExtension {

	/// <summary>
	/// Initializes a new instance of the <see cref="SRExtensionBase{T}"/> class.
	/// </summary>
	/// <param name="name">The name of the string to retrieve.</param>
	protected SRExtensionBase(T name) {
		Name = name;
	}

	/// <summary>
	/// Gets or sets the name of the string to retrieve.
	/// </summary>
	public abstract T Name { get; set; }

	/// <summary>
	/// Returns the localized string.
	/// </summary>
	/// <returns>The localized string.</returns>
	public abstract string ProvideValue();

	/// <inheritdoc/>
	public override object ProvideValue(IServiceProvider serviceProvider) => ProvideValue();

}
