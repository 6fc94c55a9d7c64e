using System;
using System.Collections.Generic;

namespace GALNOTIA.Interfaces.UserCode
{
	#region Code settings

	#region ExpertAdvisorCodeSettings class
	/// <summary>
	/// Settings for expert advisor code
	/// </summary>
	public class ExpertAdvisorCodeSettings : ICodeSettings
	{
		#region Constructors

		public ExpertAdvisorCodeSettings()
		{
			// Text members start as empty strings, so a fresh instance has no null strings until a
			// setter assigns one.
			Name = String.Empty;
			Body = String.Empty;
			Description = String.Empty;

			// Both lists start empty rather than null, so callers can add items without checking
			// first. The setters still accept null.
			DefaultProperties = new List<DefaultProperty>();
			Properties = new List<Property>();
		}
		#endregion
		#region Properties
		private string _name;
		/// <summary>
		/// Gets or sets the name of the indicator.
		/// </summary>
		/// <value>The name of the indicator.</value>
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		private string _description;
		/// <summary>
		/// Gets or sets the description of the indicator.
		/// </summary>
		/// <value>The description of the indicator.</value>
		public string Description
		{
			get { return _description; }
			set { _description = value; }
		}

		private string _body;
		/// <summary>
		/// Gets or sets the body of the indicator.
		/// </summary>
		/// <value>The body of the indicator.</value>
		public string Body
		{
			get { return _body; }
			set { _body = value; }
		}

		private List<DefaultProperty> _defaultProperties;
		/// <summary>
		/// Gets or sets the deafult properties (user name, link, etc.).
		/// </summary>
		/// <value>The default properties.</value>
		public List<DefaultProperty> DefaultProperties
		{
			get { return _defaultProperties; }
			set { _defaultProperties = value; }
		}

		private List<Property> _properties;
		/// <summary>
		/// Gets or sets the properties.
		/// </summary>
		/// <value>The properties.</value>
		public List<Property> Properties
		{
			get { return _properties; }
			set { _properties = value; }
		}
		#endregion
	}
	#endregion

	#endregion
}
