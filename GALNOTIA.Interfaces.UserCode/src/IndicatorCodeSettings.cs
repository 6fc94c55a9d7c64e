/*
 * Holds an indicator template's name, description, body text, two property lists and a list of
 * IndicatorSeries, all set to empty values when constructed.
 */
using System.Collections.Generic;

namespace GALNOTIA.Interfaces.UserCode
{
	/// <summary>
	/// Represents the indicator settings for code
	/// </summary>
	public class IndicatorCodeSettings : ICodeSettings
	{
		public IndicatorCodeSettings()
		{
			Name = string.Empty;
			Body = string.Empty;
			Description = string.Empty;
			// Lists start empty rather than null, because WizardSettings calls AddRange on them
			// right after creating this object.
			Properties = new List<Property>();
			DefaultProperties = new List<DefaultProperty>();
			Series = new List<IndicatorSeries>();
		}

		public List<IndicatorSeries> Series
		{
			get;
			set;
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
 
		public List<Property> Properties
		{
			get;
			set;
		}
 
		public List<DefaultProperty> DefaultProperties
		{
			get;
			set;
		}
 
		public string Body
		{
			get;
			set;
		}
	}
}
