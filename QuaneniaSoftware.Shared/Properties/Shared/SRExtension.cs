using Avalonia.Markup.Xaml;

namespace QuaneniaSoftware.Properties.Shared;

/// <summary>
/// Represents a markup extension that returns a localized string of the shared strings by its name.
/// </summary>
public class SRExtension : SRExtensionBase<SRName> {

	private SRName name;

	/// <summary>
	/// Initializes a new instance of the <see cref="SRExtension"/> class.
	/// </summary>
	/// <param name="name">The name of the string to retrieve.</param>
	public SRExtension(SRName name) : base(name) {
	}

	/// <summary>
	/// Gets or sets the name of the string to retrieve.
	/// </summary>
	[ConstructorArgument("name")]
	public override SRName Name {
		get => name;
		set => name = value;
	}

	/// <inheritdoc/>
	public override string ProvideValue() => SR.GetString(Name);

}
