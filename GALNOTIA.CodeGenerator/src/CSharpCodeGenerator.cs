namespace GALNOTIA.CodeGenerator
{
	using GALNOTIA.Interfaces.UserCode;
	using System.Collections.Generic;

	/// <summary>
	/// Turns the wizard's settings into the C# source of an indicator, expert advisor or script
	/// </summary>
	public class CSharpCodeGenerator : ICodeGenerator
	{
		public string GenerateIndicator(ICodeSettings settings)
		{
			return Generate(settings, "IndicatorBase");
		}

		public string GenerateExpertAdvisor(ICodeSettings settings)
		{
			return Generate(settings, "ExpertAdvisorBase");
		}

		public string GenerateScript(ICodeSettings settings)
		{
			return Generate(settings, "ScriptBase");
		}

		private static string Generate(ICodeSettings settings, string baseClass)
		{
			var template = new CSharpCodeTemplate
			{
				Session = new Dictionary<string, object> { { "CodeSettings", settings }, { "BaseClass", baseClass } }
			};
			template.Initialize();
			return template.TransformText();
		}
	}
}
