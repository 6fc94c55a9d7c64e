/*
 * Builds indicator source text from an IndicatorCodeSettings object into the base class output
 * buffer. Initialize must run first: it takes the settings from Session, or otherwise from the
 * logical call context. TransformText then calls PrepareSettings and writes, in order, a header,
 * input and output registrations, and a doc block of default and property assignments. After that
 * comes either the user Body or generated plot code, followed by parameter-reading lines. It
 * returns the whole accumulated buffer, so a second call appends to the earlier text.
 */
namespace GALNOTIA.CodeGenerator
{
	using GALNOTIA.Interfaces.UserCode;
	using System;
	using System.Runtime.Remoting.Messaging;
	using System.Linq;
	
	/// <summary>
	/// Class to produce the template output
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.TextTemplating", "11.0.0.0")]
	public class IndicatorTemplate : IndicatorTemplateBase
	{
		/// <summary>
		/// Create the template output
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
		[System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		public virtual string TransformText()
		{
			this.Write("");
// Must precede the writes below, which print the rewritten Value and compare against the
// lower-cased Type.
this.PrepareSettings(this.Settings);
			this.Write("");
			// HtmlEncode is empty, so each push adds a zero-length entry and leaves CurrentIndent
			// unchanged; the matching PopIndent calls only remove those entries.
			this.PushIndent(this.HtmlEncode);
			this.Write("");
// Description is wrapped in literal quote marks, while Name is written bare.
this.Write(this.ToStringHelper.ToStringWithCulture("\"" + Settings.Description + "\""));
			this.Write(", ");
this.Write(this.ToStringHelper.ToStringWithCulture(Settings.Name));
			this.Write(", __M42.ExUnports__, __M42.ExFilt__, false); {");
			this.PushIndent(this.HtmlEncode);
			this.Write("");
			
foreach (var prop in Settings.Properties)
{
			this.Write("\t");
WriteLine("");
// A region header is written only for properties whose description is not blank.
if (!string.IsNullOrWhiteSpace(prop.Description)) {
			this.Write("#region \"");
this.Write(this.ToStringHelper.ToStringWithCulture(prop.Description));
			this.Write("\"");
WriteLine("");
}
// Type is already lower-cased, e.g. a Color property named Fast yields
// IndicatorInputProperty("color", "Fast").
WriteLine(String.Format("inputs.Add(new M4.Interface.IndicatorInputProperty(\"{0}\", \"{1}\"));", prop.Type, prop.Name) + "");
WriteLine("");
}

			this.Write("");

foreach (IndicatorSeries series in Settings.Series){
// Output names are lower-cased here, while SetName in the plot loop keeps their original case.
WriteLine(String.Format("outputs.Add(new M4.Interface.IndicatorOutputSeries(\"{0}\"));", series.Name.ToLowerInvariant()));
}
			this.Write("doc {  builtin=\"");
this.Write(this.ToStringHelper.ToStringWithCulture(Settings.Name));
			this.Write("\"");
			this.PushIndent(this.HtmlEncode);
			this.Write(" showcase=true;"); 
 if(string.IsNullOrEmpty(Settings.Body)) {
// Only when there is no Body; with two series this emits maxneededbars=17 * (1 + (2 * 0.2));, with
// the arithmetic left as text.
WriteLine(String.Format("maxneededbars=17 * (1 + ({0} * 0.2));", Settings.Series.Count));
}
			this.Write("");

foreach (DefaultProperty prop in Settings.DefaultProperties)
{
    // Null and empty defaults are skipped here, but the property assignments below are written
    // unconditionally.
    if(String.IsNullOrEmpty(prop.Value)) continue;
WriteLine(String.Format("{0}={1};", prop.Name, prop.Value));
}

foreach (var prop in Settings.Properties)
{
// Values are the prepared forms, e.g. a color property Line with value Red is written as
// Line=Color.Red;.
WriteLine(String.Format("{0}={1};", prop.Name, prop.Value));   
}

			this.PopIndent();
			this.Write("}}");

    // A non-empty Body replaces the whole generated run function, including the plot setup loop.
    if (!string.IsNullOrEmpty(Settings.Body))
    {
        WriteLine(Settings.Body);
        WriteLine("");
    }
    else
    {
			this.Write("function run() { \r\n    // Assign plot builtin\r\n");
			this.PushIndent(this.HtmlEncode);
// The index i is the series position, so the same i ties plotN, AddPlotOutput and SetName
// together; only type 3 series get an extra arrow-type line.
for (int i = 0; i < Settings.Series.Count; i++) 
	{
		var series = Settings.Series[i];

WriteLine(String.Format("    plot{0} = \"{1}\";", i, series.Name.ToLowerInvariant()));
WriteLine(String.Format("    __M42.AddPlotOutput({0}, {1}, {2}, {3}, {4});", i, series.Type, series.Style, series.Width, series.Color));
WriteLine(String.Format("    plot{0}.SetName(\"{1}\");", i, series.Name));

if(series.Type == 3) WriteLine(String.Format("    __M42.plot{0}.SetArrowType({1});", i, series.ArrowType));
	}
			this.PopIndent();
			this.Write("");
    }
			this.Write("");

foreach (Property prop in Settings.Properties)
{
	Write(", " + prop.Name);
}

			this.Write("");
			this.PushIndent(this.HtmlEncode);
			this.Write("");
// Count + 2 matches the value indexes below, which start at 2 for the first property, e.g. three
// properties give 5.
this.Write(this.ToStringHelper.ToStringWithCulture((Settings.Properties.Count + 2)));
			this.Write(");");
			this.WriteIndentedLine();
			this.Write(@"bars = BarCount();
maxbarcount = maxneededbars + bars;
if(bars < 2) BarsNotSufficient(id);
if(__M42.IsMemoryReleased(id)) GetMemory();");
			this.WriteIndentedLine();
			this.Write("");
			this.WriteIndentedLine();
			this.Write("");

for (int i = 0; i < Settings.Properties.Count; i++) 
{
	Property prop = Settings.Properties[i];
	// An exact comparison works because PrepareSettings lower-cased Type; color and linestyle
	// values are read with this instead of their type name.
	if (prop.Type == "color" || prop.Type == "linestyle")
	{
		WriteLine(String.Format("    {0}_input = M4_GetValue(this, {1});", prop.Name, i + 2));
		this.WriteIndentedLine();
	}
	else
	{
		WriteLine(String.Format("    {0}_input = M4_GetValue({1}, {2});", prop.Name, prop.Type, i + 2));
		this.WriteIndentedLine();
	}
	WriteLine("");
}

			this.Write("");
			this.PopIndent();
			this.Write("");

foreach (Property prop in Settings.Properties)
{
	Write(", " + prop.Name);
}

			this.Write("");
			this.PushIndent(this.HtmlEncode);
			this.Write("");
this.Write(this.ToStringHelper.ToStringWithCulture((Settings.Properties.Count + 2)));
			this.Write(");");
this.Write(this.ToStringHelper.ToStringWithCulture(HtmlEncode));
			this.Write("");

// Uses the same indexes as the loop above but passes Type for every property, including color and
// linestyle.
for (int i = 0; i < Settings.Properties.Count; i++) 
{
	Property prop = Settings.Properties[i];
	WriteLine(String.Format("    {0}_input = M4_GetValue({1}, {2});", prop.Name, prop.Type, i + 2));
}

			this.Write("");
			this.PopIndent();
			this.Write(@"if(!__M42.MAVG_Ready(id)) {
    MAVG_Start(id, high, 20, 5);
}
if(__M42.MAVG_Pointer(id) > address) {
    MAVG(id, high, 20, 5);
    __M42.ExtremeCurve(id, MiniterminalSymbol, high, 5) + __M42.ExtremeCurve(id, MiniterminalSymbol, L, Length);
}
address++;

__M42.FreeMemory(id);");
			this.PopIndent();
			this.Write("}}");
			this.PopIndent();
			this.Write("}");
			return this.GenerationEnvironment.ToString();
		}

		/// <summary>
		/// Writes a line break inside a zero-length pushed indent, so the indent stack ends as it
		/// began.
		/// </summary>
		private void WriteIndentedLine()
		{
			this.PushIndent(this.HtmlEncode);
			this.WriteLine("");
			this.PopIndent();
		}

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

        prop.Type = prop.Type.ToLowerInvariant();
    }

    foreach (DefaultProperty prop in settings.DefaultProperties)
    {
        if (prop.Value == null) continue;

        if (prop.Name.Equals(DefaultPropertyNames.Author))
            prop.Value = "\"" + prop.Value + "\"";
        else if (prop.Name.Equals(DefaultPropertyNames.Link))
            prop.Value = "\"" + prop.Value + "\"";
        else
            prop.Value = prop.Value.ToLowerInvariant();
    }
}

		/// <summary>
		/// Initialize the template
		/// </summary>
[System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Security", "CA2109:ReviewVisibleEventHandlers"), System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
		public virtual void Initialize()
		{
			// Nothing is loaded once errors exist, so Settings stays null.
			if ((this.Errors.HasErrors == false))
			{
bool isSessionSettings = false;
if(Session.ContainsKey("IndicatorCodeSettings")) 
{
    // A wrong-typed session entry records an error but leaves isSessionSettings false, so the call
    // context is still tried and may still assign _Settings.
    if(!typeof(IndicatorCodeSettings).IsAssignableFrom(Session["IndicatorCodeSettings"].GetType())) this.Error("IndicatorCodeSettings parameter does not equal M4.Interfaces.UserCode.IndicatorCodeSettings type.");
    else                                                                                             {this._Settings = (IndicatorCodeSettings)Session["IndicatorCodeSettings"]; isSessionSettings = true;}
}

if(!isSessionSettings)
{
    object obj = CallContext.LogicalGetData("IndicatorCodeSettings");
    if(obj != null)
    {
        if(!typeof(IndicatorCodeSettings).IsAssignableFrom(obj.GetType()))   this.Error("IndicatorCodeSettings parameter does not equal M4.Interfaces.UserCode.IndicatorCodeSettings type.");
        else                                                                 this._Settings = (IndicatorCodeSettings)obj;
    }
}
			}
		}
		
		private string HtmlEncode = "";

private IndicatorCodeSettings _Settings;

/// <summary>
/// Read-only view; only Initialize assigns the backing field.
/// </summary>
private IndicatorCodeSettings Settings
{
	get
	{
		return this._Settings;
	}
}
	}
}
