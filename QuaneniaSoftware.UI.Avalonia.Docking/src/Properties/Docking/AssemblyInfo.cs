using QuaneniaSoftware.Properties.Shared;

namespace QuaneniaSoftware.Properties.Docking {
	/// <summary>
	/// Represents the main assembly information for this assembly.
	/// </summary>
	public sealed class AssemblyInfo : UIAssemblyInfoBase {

		private static AssemblyInfo instance;

		/// <summary>
		/// Prevents a default instance of the <see cref="AssemblyInfo"/> class from being created.
		/// </summary>
		private AssemblyInfo() {
		}

		/// <summary>
		/// Gets the singleton instance of this class.
		/// </summary>
		/// <value>The singleton instance of this class.</value>
		public static AssemblyInfo Instance {
			get {
				if (instance == null)
					instance = new AssemblyInfo();
				return instance;
			}
		}

		/// <summary>
		/// Gets the product ID.
		/// </summary>
		/// <value>A numerical ID that uniquely identifies this product within the product line.</value>
		public sealed override int ProductId {
			get {
				return 1024;
			}
		}

	}
}
