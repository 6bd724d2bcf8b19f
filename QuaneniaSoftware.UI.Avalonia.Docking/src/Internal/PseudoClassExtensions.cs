using System;
using Avalonia.Controls;

namespace QuaneniaSoftware.Internal {

	/// <summary>
	/// Provides extension methods.
	/// </summary>
	internal static class PseudoClassExtensions {

		/// <summary>
		/// Adds or removes a class of the specified name.
		/// </summary>
		/// <param name="pseudoClasses">The collection the method is being invoked on.</param>
		/// <param name="name">The name of the class.</param>
		/// <param name="add"><c>true</c> to add the class; <c>false</c> to remove it.</param>
		public static void SetPseudoClass(this IPseudoClasses pseudoClasses, String name, Boolean add) {
			if (pseudoClasses == null)
				throw new ArgumentNullException("classes");

			if (add)
				pseudoClasses.Add(name);

			else
				pseudoClasses.Remove(name);
		}
	}
}
