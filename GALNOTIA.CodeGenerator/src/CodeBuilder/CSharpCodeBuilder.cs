namespace GALNOTIA.CodeBuilder
{
	using GALNOTIA.Interfaces.UserCode;
	using GALNOTIA.UserCode;
	using Microsoft.CSharp;
	using System;
	using System.CodeDom.Compiler;
	using System.Collections.Generic;
	using System.IO;
	using System.Reflection;

	/// <summary>
	/// Compiles the user's code folder with the C# compiler into a new assembly each time; the path of a
	/// successful build goes to Core.UserCodeDll.
	/// </summary>
	public class CSharpCodeBuilder : ICodeBuilder
	{
		private readonly ICore _core;

		public CSharpCodeBuilder(ICore core)
		{
			_core = core;
		}

		public event Action<CompilerResults> CodeCompiled;

		/// <summary>
		/// Compiles every code file under the code folder, sub-folders included. A build with errors
		/// leaves Core.UserCodeDll as it was.
		/// </summary>
		public void CompileCode()
		{
			string directory = _core.FolderManager.CodeDirectory;
			string[] files = Directory.Exists(directory)
				? Directory.GetFiles(directory, "*" + _core.UserCodeFileExt, SearchOption.AllDirectories)
				: new string[0];

			// Each build gets a file of its own, since a loaded assembly can be neither unloaded nor
			// overwritten.
			string outputDirectory = Path.Combine(Path.GetTempPath(), "GALNOTIA.UserCode");
			Directory.CreateDirectory(outputDirectory);
			string output = Path.Combine(outputDirectory, "UserCode" + Guid.NewGuid().ToString("N") + ".dll");

			var parameters = new CompilerParameters(GetReferences().ToArray(), output)
			{
				GenerateExecutable = false,
				GenerateInMemory = false
			};

			CompilerResults results;
			using (var provider = new CSharpCodeProvider())
				results = provider.CompileAssemblyFromFile(parameters, files);

			if (!results.Errors.HasErrors)
				_core.UserCodeDll = output;

			var handler = CodeCompiled;
			if (handler != null)
				handler(results);
		}

		/// <summary>
		/// User code sees the user-code API and everything the API itself is built on.
		/// </summary>
		private static List<string> GetReferences()
		{
			Assembly api = typeof(IndicatorBase).Assembly;
			var references = new List<string> { "System.dll", "System.Core.dll", api.Location };
			foreach (AssemblyName name in api.GetReferencedAssemblies())
			{
				if (name.Name == "mscorlib")
					continue;
				string location;
				try
				{
					location = Assembly.Load(name).Location;
				}
				catch (FileNotFoundException)
				{
					// Parts of the API that user code cannot reach on this runtime (WPF under Mono).
					continue;
				}
				if (!references.Contains(location))
					references.Add(location);
			}
			return references;
		}
	}
}
