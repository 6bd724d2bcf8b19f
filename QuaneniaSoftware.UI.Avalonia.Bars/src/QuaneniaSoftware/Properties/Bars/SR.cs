using System.ComponentModel;
using System.Resources;
using System.Runtime.CompilerServices;
using QuaneniaSoftware.Properties.Shared;
using QuaneniaSoftware.UI.Avalonia.Controls;

namespace QuaneniaSoftware.Properties.Bars
{
	[System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
	[System.Diagnostics.DebuggerNonUserCode]
	public class Resources
	{
		private static ResourceManager? s_resourceManager;
		
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public static ResourceManager ResourceManager => s_resourceManager ??= new ResourceManager("QuaneniaSoftware.Properties.Bars.Resources", typeof(Resources).Assembly);
	}
	
	/// <summary>
	/// Uses the resource manager to access resources.
	/// </summary>
	public sealed class SR : SRBase
	{
		private static volatile SR? s_sr;
		private SR() { }
		
		[SpecialName] 
		private static SR Get() => s_sr ??= new SR();

		/// <summary>
		/// Retrieves the specified resource and formats it using the given parameters.
		/// </summary>
		/// <param name="name">The name of the resource to retrieve.</param>
		/// <param name="args">An object array that contains zero or more objects to format.</param>
		/// <returns>The formatted resourced string.</returns>
		public static string GetString(SRName name, params object?[] args) => Get().GetStringCore(name.ToString(), args);
		
		public override ResourceManager ResourceManager => Resources.ResourceManager;
	}
}
