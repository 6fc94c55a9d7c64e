namespace GALNOTIA.Common.Attributes
{
	using System;
	using System.ComponentModel;
	using System.Globalization;
	using System.Resources;

	/// <summary>
	/// Category attribute that supports localized strings from embedded resources.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = false)]
	public sealed class LocalizableCategoryAttribute : CategoryAttribute
	{
		/// <summary>
		/// Type whose static ResourceManager and Culture properties are read by reflection, so it
		/// must expose both, public or non-public.
		/// </summary>
		private readonly Type resourcesType;
		private bool initialized;
		private string localized;

		/// <summary>
		/// Initializes a new instance of the <see cref="LocalizableCategoryAttribute"/> class
		/// that uses the specified resource type and category name.
		/// </summary>
		/// <param name="resourcesType">
		///     <para>The resource type from which strings should be localized.</para>
		/// </param>
		/// <param name="categoryName">
		///     <para>The category name to get the localized string for.</para>
		/// </param>
		/// <seealso cref="CategoryAttribute.CategoryAttribute(string)"/>
		/// <seealso cref="CategoryAttribute.GetLocalizedString"/>
		public LocalizableCategoryAttribute(string categoryName, Type resourcesType)
			: base(categoryName) => this.resourcesType = resourcesType;

		/// <summary>
		/// Overrides
		/// <see cref="CategoryAttribute.GetLocalizedString"/>
		/// to look up localized category names using a resource manager.
		/// </summary>
		/// <returns>
		/// The localized string for the specified value, or null if a localized string cannot be found.
		/// </returns>
		/// <seealso cref="CategoryAttribute.GetLocalizedString"/>
		protected override string GetLocalizedString(string value)
		{
			// The lookup runs once: the first value passed is resolved and cached, and later calls
			// return that cached result whatever value they pass.
			if (this.initialized == false)
			{
				var resourceManager = this.resourcesType.InvokeMember("ResourceManager", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.GetProperty, null, null, new object[] { }) as ResourceManager;
				var resourceCulture = this.resourcesType.InvokeMember("Culture", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.GetProperty, null, null, new object[] { }) as CultureInfo;

				// Set before the lookup result is known, so a missing resource manager or key is
				// not retried and null keeps being returned.
				this.initialized = true;

				if (resourceManager != null)
				{
					// A null culture makes the resource manager use the current UI culture; an
					// unknown key yields null.
					this.localized = resourceManager.GetString(value, resourceCulture);
				}
			}

			return this.localized;
		}
	}
}
