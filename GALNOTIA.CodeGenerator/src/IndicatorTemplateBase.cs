namespace GALNOTIA.CodeGenerator
{
	using System.Text;
	using System.Collections.Generic;
	using System;
	
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.TextTemplating", "11.0.0.0")]
	public class IndicatorTemplateBase
	{
		private string _currentIndentField = "";
		private bool _endsWithNewline;
		private global::System.CodeDom.Compiler.CompilerErrorCollection _errorsField;
		private global::System.Text.StringBuilder _generationEnvironmentField;
		private List<int> _indents;
		private readonly ToStringInstanceHelper toStringHelperField = new ToStringInstanceHelper();
		
		protected StringBuilder GenerationEnvironment
		{
			get
			{
				if ((this._generationEnvironmentField == null))
				{
					this._generationEnvironmentField = new global::System.Text.StringBuilder();
				}
				return this._generationEnvironmentField;
			}
			set
			{
				this._generationEnvironmentField = value;
			}
		}
		
		public global::System.CodeDom.Compiler.CompilerErrorCollection Errors
		{
			get
			{
				if ((this._errorsField == null))
				{
					this._errorsField = new global::System.CodeDom.Compiler.CompilerErrorCollection();
				}
				return this._errorsField;
			}
		}
		
		private List<int> IndentLengths
		{
			get
			{
				if ((this._indents == null))
				{
					this._indents = new List<int>();
				}
				return this._indents;
			}
		}
		
		public string CurrentIndent
		{
			get
			{
				return this._currentIndentField;
			}
		}
		
		public virtual IDictionary<string, object> Session
		{
			get; 
			set;
		}
		/// <summary>
		/// Write text directly into the generated output
		/// </summary>
		public void Write(string textToAppend)
		{
			// Null or empty text is dropped without touching the pending-newline state.
			if (string.IsNullOrEmpty(textToAppend))
			{
				return;
			}
			// If we're starting off, or if the previous text ended with a newline,
			// we have to append the current indent first.
			if (((this.GenerationEnvironment.Length == 0) 
						|| this._endsWithNewline))
			{
				this.GenerationEnvironment.Append(this._currentIndentField);
				this._endsWithNewline = false;
			}
			// Check if the current text ends with a newline
			if (textToAppend.EndsWith(global::System.Environment.NewLine, global::System.StringComparison.CurrentCulture))
			{
				this._endsWithNewline = true;
			}
			// This is an optimization. If the current indent is "", then we don't have to do any
			// of the more complex stuff further down.
			if ((this._currentIndentField.Length == 0))
			{
				this.GenerationEnvironment.Append(textToAppend);
				return;
			}
			// Everywhere there is a newline in the text, add an indent after it
			textToAppend = textToAppend.Replace(global::System.Environment.NewLine, (global::System.Environment.NewLine + this._currentIndentField));
			// If the text ends with a newline, then we should strip off the indent added at the very end
			// because the appropriate indent will be added when the next time Write() is called
			if (this._endsWithNewline)
			{
				// Drops the indent that Replace put after the trailing newline; the next Write
				// adds the indent current at that time.
				this.GenerationEnvironment.Append(textToAppend, 0, (textToAppend.Length - this._currentIndentField.Length));
			}
			else
			{
				this.GenerationEnvironment.Append(textToAppend);
			}
		}
		/// <summary>
		/// Write text directly into the generated output
		/// </summary>
		public void WriteLine(string textToAppend)
		{
			this.Write(textToAppend);
			// AppendLine bypasses the indent logic, so the flag is set here to make the next Write
			// start with the indent.
			this.GenerationEnvironment.AppendLine();
			this._endsWithNewline = true;
		}
		/// <summary>
		/// Write formatted text directly into the generated output
		/// </summary>
		public void Write(string format, params object[] args)
		{
			// Formats with the current culture, unlike ToStringHelper, which defaults to the
			// invariant culture.
			this.Write(string.Format(global::System.Globalization.CultureInfo.CurrentCulture, format, args));
		}
		/// <summary>
		/// Write formatted text directly into the generated output
		/// </summary>
		public void WriteLine(string format, params object[] args)
		{
			this.WriteLine(string.Format(global::System.Globalization.CultureInfo.CurrentCulture, format, args));
		}
		/// <summary>
		/// Raise an error
		/// </summary>
		public void Error(string message)
		{
			global::System.CodeDom.Compiler.CompilerError error = new global::System.CodeDom.Compiler.CompilerError();
			error.ErrorText = message;
			this.Errors.Add(error);
		}
		/// <summary>
		/// Raise a warning
		/// </summary>
		public void Warning(string message)
		{
			global::System.CodeDom.Compiler.CompilerError error = new global::System.CodeDom.Compiler.CompilerError();
			error.ErrorText = message;
			error.IsWarning = true;
			this.Errors.Add(error);
		}
		/// <summary>
		/// Increase the indent
		/// </summary>
		public void PushIndent(string indent)
		{
			if ((indent == null))
			{
				throw new global::System.ArgumentNullException("indent");
			}
			// Indents stack by concatenation; the length list records each piece so PopIndent can
			// remove exactly the last one.
			this._currentIndentField = (this._currentIndentField + indent);
			this.IndentLengths.Add(indent.Length);
		}
		/// <summary>
		/// Remove the last indent that was added with PushIndent
		/// </summary>
		public string PopIndent()
		{
			string returnValue = "";
			// Popping with nothing pushed returns an empty string instead of throwing.
			if ((this.IndentLengths.Count > 0))
			{
				int indentLength = this.IndentLengths[(this.IndentLengths.Count - 1)];
				this.IndentLengths.RemoveAt((this.IndentLengths.Count - 1));
				// A zero-length indent is still removed from the list but leaves the indent text
				// unchanged.
				if ((indentLength > 0))
				{
					// Returns the removed piece, e.g. indent "\t  " after pushing "\t" then "  "
					// yields "  " and leaves "\t".
					returnValue = this._currentIndentField.Substring((this._currentIndentField.Length - indentLength));
					this._currentIndentField = this._currentIndentField.Remove((this._currentIndentField.Length - indentLength));
				}
			}
			return returnValue;
		}
		/// <summary>
		/// Remove any indentation
		/// </summary>
		public void ClearIndent()
		{
			// Clears both together so later pops cannot cut into an indent that is no longer
			// there.
			this.IndentLengths.Clear();
			this._currentIndentField = "";
		}
		
		public ToStringInstanceHelper ToStringHelper
		{
			get
			{
				return this.toStringHelperField;
			}
		}

public class ToStringInstanceHelper 
{
    /// <summary>
    /// Defaults to the invariant culture so numbers written into the script do not depend on the
    /// machine's locale.
    /// </summary>
    private System.IFormatProvider formatProviderField  = global::System.Globalization.CultureInfo.InvariantCulture;
    
    public System.IFormatProvider FormatProvider 
    {
        get 
        {
            return this.formatProviderField ;
        }
        set 
        {
            // A null provider is ignored and the previous one kept.
            if ((value != null)) 
            {
                this.formatProviderField  = value;
            }
        }
    }
    
    public string ToStringWithCulture(object objectToConvert) 
    {
        if ((objectToConvert == null)) 
        {
            throw new System.ArgumentNullException("objectToConvert");
        }
        System.Type type =  objectToConvert.GetType();
        // Uses ToString(IFormatProvider) when the runtime type has one, otherwise falls back to
        // plain ToString.
        System.Reflection.MethodInfo methInfo = type.GetMethod("ToString", new System.Type[] {typeof(System.IFormatProvider)});

        if ((methInfo == null))
        {
            return objectToConvert.ToString();
        }
        System.Reflection.MethodInfo methInfo2 = methInfo;
        return ((string)(methInfo2.Invoke(objectToConvert, new object[] {this.formatProviderField })));
    }
}
	}
}
