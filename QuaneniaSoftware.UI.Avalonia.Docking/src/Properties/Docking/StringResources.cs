using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Resources;
using QuaneniaSoftware.Properties.Shared;

namespace QuaneniaSoftware.Properties.Docking {
	/// <summary>
	/// Internal class for caching resources.
	/// </summary>
	[GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0"), DebuggerNonUserCode()]
	public class Resources {

		private static System.Resources.ResourceManager resourceMan;
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public static System.Resources.ResourceManager ResourceManager {
			get {
				if ((object)resourceMan == null) {
					resourceMan = new System.Resources.ResourceManager("QuaneniaSoftware.Properties.Docking.Resources", typeof(Resources).Assembly);
				}
				return resourceMan;
			}
		}

	}

	/// <summary>
	/// Represents a localizable string corresponding to a principal resource for this assembly.
	/// </summary>
	public sealed class StringResources : SRBase {

		private static volatile StringResources instance;

		/// <summary>
		/// Prevents a default instance of the <see cref="StringResources"/> class from being created.
		/// </summary>
		private StringResources() {
		}

		/// <summary>
		/// Gets the singleton instance of this class.
		/// </summary>
		/// <value>The singleton instance of this class.</value>
		private static StringResources Instance {
			get {
				if (instance == null) {
					instance = new StringResources();
				}
				return instance;
			}
		}

		/// <summary>
		/// Gets the resource manager for a resource.
		/// </summary>
		/// <value>A resource manager for a resource.</value>
		public override System.Resources.ResourceManager ResourceManager {
			get {
				return Resources.ResourceManager;
			}
		}

		/// <summary>
		/// Gets a localized string that corresponds to the specified name.
		/// </summary>
		/// <param name="name">The name of the string to get.</param>
		/// <param name="args">The arguments used to format the string.</param>
		/// <returns>A localized string that corresponds to the specified <paramref name="name"/>.</returns>
		public static string GetString(SRName name, params object[] args) {
			return StringResources.Instance.GetStringCore(name.ToString(), args);
		}
	}
}
