using System;
using Avalonia.Controls;
using Avalonia.Controls.Templates;

namespace CompiledAvaloniaXaml
{
	/// <summary>
	/// Supplies the build context of the border template and exposes the template, which the themes of the docking windows use.
	/// </summary>
	public partial class BorderTemplateFactory
	{
		/// <summary>Gets the template: a border holding the content presenter, bound to the templated parent.</summary>
		public static IControlTemplate Template { get; } = new FuncControlTemplate((parent, scope) => (Control)XamlClosure_1.BuildBorderTemplate(new NameScopeProvider(scope)));

		private sealed class NameScopeProvider : IServiceProvider
		{
			private readonly INameScope nameScope;

			public NameScopeProvider(INameScope nameScope) => this.nameScope = nameScope;

			public object GetService(Type serviceType) => serviceType == typeof(INameScope) ? nameScope : null;
		}

		private partial class XamlClosure_1
		{
			private static BuildContext CreateContext(IServiceProvider serviceProvider)
				=> new BuildContext((serviceProvider?.GetService(typeof(INameScope)) as INameScope) ?? new NameScope());
		}

		private sealed class BuildContext
		{
			public BuildContext(INameScope nameScope) => AvaloniaNameScope = nameScope;

			public INameScope AvaloniaNameScope { get; }

			public object IntermediateRoot { get; set; }
		}
	}
}
