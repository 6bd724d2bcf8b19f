using QuaneniaSoftware.Properties.Shared;
using Avalonia.Markup.Xaml;

namespace QuaneniaSoftware.Properties.Docking {
	/// <summary>
	/// Represents a markup extension that will return a localized string based on its name.
	/// </summary>
	public class SRExtension : SRExtensionBase<SRName> {

		private SRName name;

		/// <summary>
		/// Initializes a new instance of this class.
		/// </summary>
		/// <param name="name">The name of the string to retrieve.</param>
		public SRExtension(SRName name)
			: base(name) {
		}

		/// <summary>
		/// Gets or sets the enum name of the string to retrieve.
		/// </summary>
		/// <value>The enum name of the string to retrieve.</value>
		[ConstructorArgument("name")]
		public override SRName Name {
			get {
				return name;
			}
			set {
				name = value;
			}
		}

		/// <summary>
		/// Returns an object that should be set on the property where the markup extension is provided.
		/// </summary>
		/// <returns>
		/// An object that should be set on the property where the markup extension is provided.
		/// </returns>
		public override string ProvideValue() {
			return StringResources.GetString(this.Name);

		}

	}
}
