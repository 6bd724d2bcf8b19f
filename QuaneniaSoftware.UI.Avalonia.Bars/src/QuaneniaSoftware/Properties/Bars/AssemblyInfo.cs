using QuaneniaSoftware.Properties.Shared;

namespace QuaneniaSoftware.Properties.Bars
{
	public sealed class AssemblyInfo : UIAssemblyInfoBase
	{
		private static AssemblyInfo? s_instance;
		
		private AssemblyInfo()
		{ }

		public static AssemblyInfo Instance => s_instance ??= new AssemblyInfo();

		public sealed override int ProductId => 1024;
	}
}
