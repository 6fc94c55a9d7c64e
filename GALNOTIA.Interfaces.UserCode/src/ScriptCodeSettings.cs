/*
 * Holds a script template's name, description, body text and two property lists; unlike the
 * indicator settings it has no series list.
 */
using System.Collections.Generic;

namespace GALNOTIA.Interfaces.UserCode
{
	/// <summary>
	/// Представляет настройки скрипта
	/// </summary>
	public class ScriptCodeSettings : ICodeSettings
	{
		public ScriptCodeSettings()
		{
			Name = string.Empty;
			Body = string.Empty;
			Description = string.Empty;
			// Empty, non-null lists let WizardSettings append copied properties right after
			// construction.
			DefaultProperties = new List<DefaultProperty>();
			Properties = new List<Property>();
		}

		public string Name
		{
			get;
			set;
		}
 
		public string Description
		{
			get;
			set;
		}
 
		public string Body
		{
			get;
			set;
		}
 
		public List<DefaultProperty> DefaultProperties
		{
			get;
			set;
		}
 
		public List<Property> Properties
		{
			get;
			set;
		}
	}
}
