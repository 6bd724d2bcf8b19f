using System;
using System.Linq;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Media.Imaging;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers {
	/// <summary>
	/// Provides extensions for <see cref="AutomationPeer"/>.
	/// </summary>
	static class AutomationPeerExtensions {

		/// <summary>
		/// Gets the <see cref="string"/> value of the owner's property.
		/// </summary>
		/// <param name="elementPeer">This instance.</param>
		/// <param name="property">The property.</param>
		/// <returns>A <see cref="string"/> representing the current help text for the bar item.</returns>
		public static string GetStringPropertyValue(this ControlAutomationPeer elementPeer, AvaloniaProperty property) {

			// Retrieve the help text from the bar item
			var result = elementPeer?.Owner?.GetValue(property) as string;
			if (!string.IsNullOrEmpty(result))
				return result;
				
			return null;
		}

		/// <summary>
		/// Resolves the value for <see cref="AutomationProperties.AutomationIdProperty"/>.
		/// </summary>
		/// <param name="elementPeer">This instance.</param>
		/// <param name="defaultFunc">The default function to use.</param>
		/// <returns>A <see cref="string"/> with the automation ID for the item.</returns>
		public static string ResolveAutomationId(this ControlAutomationPeer elementPeer, Func<string> defaultFunc) {
			string result = null;

			// If no value is set, use the base implementation
			var item = elementPeer?.Owner;
			if (item != null) {
				
				// Retrieve the automation ID from the bar item
				result = AutomationProperties.GetAutomationId(item);
				
				// If the value is not set, use the name
				if (string.IsNullOrEmpty(result)) {
					result = item.Name;
					
					// Fallback to the BarItem.Key property
					if (string.IsNullOrEmpty(result)) {
						result = BarControlService.GetKey(item);
						
						// Ignore keys which are the default
						if ((!string.IsNullOrEmpty(result)) && (result == BarControlService.GetDefaultKey(item)))
							result = null;
						
						// Use the named element fallback
						if (string.IsNullOrEmpty(result))
							result = defaultFunc?.Invoke();
					}
				}
			}
			
			return result ?? string.Empty;
		}
		
		/// <summary>
		/// Resolves the value for <see cref="AutomationProperties.NameProperty"/>.
		/// </summary>
		/// <param name="elementPeer">This instance.</param>
		/// <param name="defaultFunc">The default function to use.</param>
		/// <returns>A <see cref="string"/> with the name for the item.</returns>
		public static string ResolveName(this ControlAutomationPeer elementPeer, Func<string> defaultFunc) {
			string result = null;

			// If no value is set, use the base implementation
			var item = elementPeer?.Owner;
			if (item != null) {
				
				// Retrieve the name from the bar item
				result = AutomationProperties.GetName(item);
				
				// If the value is not set, use the label
				if (string.IsNullOrEmpty(result)) {
					result = BarControlService.GetLabel(item);
					
					// Use the named element fallback
					if (string.IsNullOrEmpty(result))
						result = defaultFunc?.Invoke();
				}
			}
			
			return result;
		}
	}
}
