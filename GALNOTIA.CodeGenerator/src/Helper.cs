/*
 * Rewrites indicator settings in place into the literal text a template emits. Color and lineStyle
 * values gain a type prefix, booleans and most default values are lower-cased, and author and link
 * values are wrapped in quotes. TransformText only returns whatever has already been written to
 * the base class buffer.
 */
namespace GALNOTIA.CodeGenerator
{
	using GALNOTIA.Interfaces.UserCode;
	using System;
	
	/// <summary>
	/// Class to produce the template output
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.TextTemplating", "11.0.0.0")]
	public class Helper : IndicatorTemplateBase
	{
		private string HtmlEncode = "";

		/// <summary>
		/// Create the template output
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
		[System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		public virtual string TransformText()
		{
			return this.GenerationEnvironment.ToString();
		}

/// <summary>
/// Mutates the passed settings, so a second run on the same object stacks prefixes, e.g. Red
/// becomes Color.Red and then Color.Color.Red.
/// </summary>
public void PrepareSettings(ICodeSettings settings)
{
    foreach (Property prop in settings.Properties)
    {
        if (prop.Type.Equals("color", StringComparison.OrdinalIgnoreCase))
            prop.Value = string.Format("Color.{0}", prop.Value);
        
        if (prop.Type.Equals("boolean", StringComparison.OrdinalIgnoreCase))
            prop.Value = prop.Value.ToLowerInvariant();
        
        if (prop.Type.Equals("lineStyle", StringComparison.OrdinalIgnoreCase))
            prop.Value = string.Format("LineStyle.{0}", prop.Value);
        
        if (prop.Type.Equals("datetime", StringComparison.OrdinalIgnoreCase))
            prop.Value = (new datetime(prop.Value)).GetStringValue();

        // Type is lower-cased only after all the checks, which compare ignoring case, so later
        // code can compare against plain lower-case names.
        prop.Type = prop.Type.ToLowerInvariant();
    }

    foreach (DefaultProperty prop in settings.DefaultProperties)
    {
        // Only null values are skipped; an empty string passes through to lower-casing and stays
        // empty.
        if (prop.Value == null) continue;

        if (prop.Name.Equals(DefaultPropertyNames.Author))
            prop.Value = "\"" + prop.Value + "\"";
        else if (prop.Name.Equals(DefaultPropertyNames.Link))
            prop.Value = "\"" + prop.Value + "\"";
        // Author and link text keep their case; the other values (flags, numbers) are lower-cased.
        else
            prop.Value = prop.Value.ToLowerInvariant();
    }
}
	}
}
