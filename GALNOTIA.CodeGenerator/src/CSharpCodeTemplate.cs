/*
 * Writes the C# source of a user-code class as text from two Session values, "CodeSettings" and
 * "BaseClass". Initialize must run first: it copies both into private fields, and TransformText
 * reads them through Settings and BaseClass. TransformText writes, in order, the header comments,
 * the usings and the namespace, then a constructor that sets Name, IsOverlay (indicators only),
 * property defaults and series. After that come the property declarations and either the user's
 * body or stub methods. Each PushIndent is matched by a PopIndent before the text is returned.
 */
namespace GALNOTIA.CodeGenerator
{
	using GALNOTIA.Interfaces.UserCode;
	using System;
	using System.Linq;
	
	/// <summary>
	/// Class to produce the template output: the C# class of an indicator, expert advisor or script
	/// </summary>
	public class CSharpCodeTemplate : IndicatorTemplateBase
	{
		/// <summary>
		/// Create the template output
		/// </summary>
		public virtual string TransformText()
		{
foreach (DefaultProperty prop in Settings.DefaultProperties)
{
    // Author and link go into the header; the indicator's window settings are read below.
    if ((prop.Name == DefaultPropertyNames.Author || prop.Name == DefaultPropertyNames.Link) && !string.IsNullOrEmpty(prop.Value))
        WriteLine(String.Format("// {0}: {1}", prop.Name, prop.Value));
}
			this.WriteLine("using System;");
			this.WriteLine("using System.ComponentModel;");
			this.WriteLine("using System.Windows.Media;");
			this.WriteLine("using GALNOTIA.Interfaces.UserCode;");
			this.WriteLine("using GALNOTIA.UserCode;");
			this.WriteLine("");
			this.WriteLine("namespace GALNOTIA.UserCode.Custom");
			this.WriteLine("{");
			this.PushIndent("    ");
			this.WriteLine("/// <summary>");
			// Carriage returns are dropped and each line feed starts a new "/// " line, so a
			// description of several lines stays inside the doc comment.
			this.WriteLine("/// " + Settings.Description.Replace("\r", "").Replace("\n", Environment.NewLine + "/// "));
			this.WriteLine("/// </summary>");
			this.WriteLine(String.Format("public class {0} : {1}", Settings.Name, BaseClass));
			this.WriteLine("{");
			this.PushIndent("    ");
			this.WriteLine(String.Format("public {0}()", Settings.Name));
			this.WriteLine("{");
			this.PushIndent("    ");
			this.WriteLine(String.Format("Name = \"{0}\";", Settings.Name));
IndicatorCodeSettings indicator = Settings as IndicatorCodeSettings;
if (indicator != null)
{
    // An indicator is drawn over the prices unless the wizard asked for a separate window.
    DefaultProperty separate = Settings.DefaultProperties.FirstOrDefault(p => p.Name == DefaultPropertyNames.InSeparateWindow);
    bool isSeparate;
    // The window property must parse as a bool and be true to give "IsOverlay = false;". A missing
    // property, "False" or an unparsable value such as "yes" all give "true".
    WriteLine(String.Format("IsOverlay = {0};", separate != null && bool.TryParse(separate.Value, out isSeparate) && isSeparate ? "false" : "true"));
}
foreach (Property prop in Settings.Properties)
{
    WriteLine(String.Format("{0} = {1};", prop.Name, GetLiteral(prop)));
}
if (indicator != null)
{
    foreach (IndicatorSeries series in indicator.Series)
    {
        // The colour is written as eight hex digits inside unchecked((int)0x...), so a value with
        // the top bit set, such as 0xFF0000FF, still compiles as a negative int.
        WriteLine(String.Format("Series.Add(new IndicatorSeries(\"{0}\") {{ DisplayName = \"{1}\", Color = unchecked((int)0x{2:X8}), Width = {3}, Style = {4}, Type = {5}, ArrowType = {6}, Shift = {7}, StartIndexDraw = {8} }});",
            Escape(series.Name), Escape(series.DisplayName), (int)series.Color, series.Width, series.Style, series.Type, series.ArrowType, series.Shift, series.StartIndexDraw));
    }
}
			// Closes the constructor; the class body stays open for the property declarations.
			this.PopIndent();
			this.WriteLine("}");
foreach (Property prop in Settings.Properties)
{
			this.WriteLine("");
    if (!string.IsNullOrWhiteSpace(prop.Description))
    {
        WriteLine(String.Format("[Description(\"{0}\")]", Escape(prop.Description)));
    }
    WriteLine(String.Format("public {0} {1} {{ get; set; }}", prop.Type, prop.Name));
}
			this.WriteLine("");
// A custom body replaces the generated init, start and deinit methods.
if (!string.IsNullOrEmpty(Settings.Body))
{
    WriteLine(Settings.Body);
}
else
{
    foreach (string method in new[] { "Init", "Start", "DeInit" })
    {
        // A blank line goes between stub methods but not before the first.
        if (method != "Init") WriteLine("");
        WriteLine(String.Format("protected override int {0}()", method));
        WriteLine("{");
        if (method == "Start" && indicator != null)
        {
            // Start gets one comment per series, naming its index, to show where each series'
            // values are read.
            for (int i = 0; i < indicator.Series.Count; i++)
                WriteLine(String.Format("    // Series[{0}].Values: {1}, index 0 is the latest bar", i, indicator.Series[i].Name));
        }
        WriteLine("    return 0;");
        WriteLine("}");
    }
}
			// Two pops close the class and then the namespace.
			this.PopIndent();
			this.WriteLine("}");
			this.PopIndent();
			this.WriteLine("}");
			return this.GenerationEnvironment.ToString();
		}

/// <summary>
/// The C# literal of a property's value, by the property's type name as the wizard gives it.
/// </summary>
private static string GetLiteral(Property prop)
{
    // Both the C# keyword and the .NET name are accepted. For example, "True" for bool gives true,
    // "Red" for Color gives Colors.Red, and an int "14" falls to the default and is written as 14.
    switch (prop.Type)
    {
        case "string":
        case "String":
            return "\"" + Escape(prop.Value) + "\"";
        case "bool":
        case "Boolean":
            return prop.Value.ToLowerInvariant();
        case "DateTime":
            return String.Format("DateTime.Parse(\"{0}\")", Escape(prop.Value));
        case "Color":
            return "Colors." + prop.Value;
        default:
            return prop.Value;
    }
}

private static string Escape(string text)
{
    // Backslashes are doubled before quotes are escaped; the other order would double the
    // backslash added for each quote. For example, a"b\c becomes a\"b\\c.
    return text.Replace("\\", "\\\\").Replace("\"", "\\\"");
}

		/// <summary>
		/// Initialize the template
		/// </summary>
		public virtual void Initialize()
		{
			// Once an error is recorded, Initialize leaves both fields unset.
			if ((this.Errors.HasErrors == false))
			{
if (Session.ContainsKey("CodeSettings"))
{
    // A value of the wrong type records an error and leaves Settings null.
    if (!typeof(ICodeSettings).IsAssignableFrom(Session["CodeSettings"].GetType())) this.Error("CodeSettings parameter does not implement GALNOTIA.Interfaces.UserCode.ICodeSettings.");
    else                                                                             this._Settings = (ICodeSettings)Session["CodeSettings"];
}
if (Session.ContainsKey("BaseClass"))
{
    this._BaseClass = (string)Session["BaseClass"];
}
			}
		}

private ICodeSettings _Settings;

private ICodeSettings Settings
{
	get
	{
		return this._Settings;
	}
}

private string _BaseClass;

/// <summary>
/// The user-code base class the generated class derives from.
/// </summary>
private string BaseClass
{
	get
	{
		return this._BaseClass;
	}
}
	}
}
