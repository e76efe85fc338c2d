using System.Reflection;
using UnityEngine;

namespace UnityExtensions
{
	/// <summary>
	/// Extension and helper methods for Unity components.
	/// </summary>
	public static class UnityExtensionMethods
	{
		/// <summary>
		/// Sets the Enabled property of the given component (if component, as monobehaviour, has 'enabled' property).
		/// </summary>
		/// <param name="component">The component to change.</param>
		/// <param name="enabled">boolean that indicates whether the the component should be enabled or not.</param>
		public static void SetEnabled(this Component component, bool enabled)
		{
			var componentType = component.GetType();
			// The property is looked up by reflection because enabled is not declared on Component
			// itself. Types without a public writable enabled property are left unchanged.
			var propertyInfo = componentType.GetProperty("enabled");
			if (propertyInfo != null && propertyInfo.CanWrite)
			{
				propertyInfo.SetValue(component, enabled, null);
			}
		}
		
		/// <summary>
		/// Finds an instance of a component T in the given GameObject and its predecessor.
		/// </summary>
		/// <typeparam name="T">The type of the component to find.</typeparam>
		/// <param name="go">The GameObject to search the component in.</param>
		public static T FindInParents<T>(this GameObject go) where T : Component
		{
			// A null GameObject gives null.
			if (go == null) return default(T);
			
			// The object itself is checked first, then its ancestors up to the root, so the
			// nearest match wins.
			var comp = go.GetComponent<T>();
			
			if (comp != null)
				return comp;
			
			Transform t = go.transform.parent;
			while (t != null && comp == null) //While we haven't found the component or went through all the parents
			{
				comp = t.gameObject.GetComponent<T>(); //The component returns null if not found
				t = t.parent;
			}
			return comp;
		}
	}
}
