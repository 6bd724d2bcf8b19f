using Avalonia.Markup.Xaml;

namespace QuaneniaSoftware.Properties.Bars
{
	/// <summary>
	/// Provides markup extensions for accessing localized resources.
	/// </summary>
	public class SRExtension : Shared.SRExtensionBase<SRName>
	{
		private SRName m_name;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="SRExtension"/> class.
		/// </summary>
		public SRExtension(SRName name) : base(name)
		{
		}
		/// <summary>
		/// Gets or sets the name of the resource.
		/// </summary>
		[ConstructorArgument("name")]
		public override SRName Name
		{
			get => m_name;
			set => m_name = value;
		}

		/// <summary>
		/// Returns the localized string for the resource name.
		/// </summary>
		public override string ProvideValue()
		{
			return SR.GetString(this.Name);
		}
	}
}
