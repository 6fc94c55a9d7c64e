using System;

namespace GALNOTIA.Interfaces.UserCode
{
	/// <summary>
	/// Represents default property of DefaultProperty 
	/// </summary>
	public class DefaultProperty
	{
		/// <summary>
		/// Defaults the property.
		/// </summary>
		public DefaultProperty()
		{
			this.Name = String.Empty;
			this.Value = String.Empty;
		}

		/// <summary>
		/// Defaults the property.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="value">The value.</param>
		public DefaultProperty(String name, String value)
		{
			this.Name = name;
			this.Value = value;
		}

		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>The name.</value>
		public string Name;

		/// <summary>
		/// Gets or sets the value.
		/// </summary>
		/// <value>The value.</value>
		public string Value;

		/// <summary>
		/// Gets the initialization.
		/// </summary>
		/// <returns></returns>
		public string GetInitialization()
		{
			// Produces a "name=value;" assignment, e.g. Name "author" and Value "X" give
			// "author=X;". A null field formats as empty text, so no exception is thrown.
			return String.Format("{0}={1};", Name, Value);
		}
	}
}
