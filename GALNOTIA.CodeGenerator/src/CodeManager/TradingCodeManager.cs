namespace GALNOTIA.CodeManager
{
	using GALNOTIA.Interfaces.UserCode;
	using GALNOTIA.UserCode;
	using NLog;
	using System;
	using System.CodeDom.Compiler;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Reflection;

	/// <summary>
	/// Holds one instance of each indicator, expert advisor and script of the last successful build of
	/// the user's code (and of the program's own indicators); the chart gets new instances through Create*.
	/// </summary>
	public class TradingCodeManager : ICodeManager
	{
		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		private readonly ICore _core;
		private readonly List<IIndicator> _defaultIndicators;
		private List<IIndicator> _customIndicators;
		private List<IExpertAdvisor> _expertAdvisers;
		private List<IScript> _scripts;

		/// <summary>
		/// Builds the user's code once, so its objects are there from the start.
		/// </summary>
		public TradingCodeManager(ICore core)
		{
			_core = core;
			_defaultIndicators = CreateAll<IIndicator>(typeof(IndicatorBase).Assembly);
			_customIndicators = new List<IIndicator>();
			_expertAdvisers = new List<IExpertAdvisor>();
			_scripts = new List<IScript>();
			Indicators = _defaultIndicators.ToList();
			_core.CodeBuilder.CodeCompiled += OnCodeCompiled;
			_core.CodeBuilder.CompileCode();
		}

		public event Action CodeUpdated;

		public IList<IIndicator> Indicators { get; private set; }

		public IEnumerable<IIndicator> DefaultIndicators
		{
			get { return _defaultIndicators; }
		}

		public IEnumerable<IIndicator> CustomIndicators
		{
			get { return _customIndicators; }
		}

		public IEnumerable<IExpertAdvisor> ExpertAdvisers
		{
			get { return _expertAdvisers; }
		}

		public IEnumerable<IScript> Scripts
		{
			get { return _scripts; }
		}

		public IIndicator CreateIndicator(IIndicator indicator)
		{
			return Create<IIndicator>(indicator.GetType());
		}

		public IExpertAdvisor CreateExpertAdvisor(IExpertAdvisor expertAdvisor)
		{
			return Create<IExpertAdvisor>(expertAdvisor.GetType());
		}

		public IScript CreateScript(IScript script)
		{
			return Create<IScript>(script.GetType());
		}

		/// <summary>
		/// Stops following the builds and deletes the build files that are no longer in use.
		/// </summary>
		public void Cleanup()
		{
			_core.CodeBuilder.CodeCompiled -= OnCodeCompiled;
			if (string.IsNullOrEmpty(_core.UserCodeDll))
				return;
			foreach (string file in Directory.GetFiles(Path.GetDirectoryName(_core.UserCodeDll), "*.dll"))
			{
				try
				{
					File.Delete(file);
				}
				catch (Exception ex)
				{
					Logger.Log(LogLevel.Debug, ex, "Build file in use: " + file);
				}
			}
		}

		private void OnCodeCompiled(CompilerResults results)
		{
			if (results.Errors.HasErrors)
				return;

			Assembly assembly = Assembly.LoadFrom(_core.UserCodeDll);
			_customIndicators = CreateAll<IIndicator>(assembly);
			_expertAdvisers = CreateAll<IExpertAdvisor>(assembly);
			_scripts = CreateAll<IScript>(assembly);
			Indicators = _defaultIndicators.Concat(_customIndicators).ToList();

			var handler = CodeUpdated;
			if (handler != null)
				handler();
		}

		private static List<T> CreateAll<T>(Assembly assembly) where T : class
		{
			return assembly.GetTypes()
				.Where(t => typeof(T).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
				.Select(Create<T>)
				.Where(o => o != null)
				.ToList();
		}

		/// <summary>
		/// A user's class whose constructor throws is logged and gives null.
		/// </summary>
		private static T Create<T>(Type type) where T : class
		{
			try
			{
				return (T)Activator.CreateInstance(type);
			}
			catch (Exception ex)
			{
				Logger.Log(LogLevel.Error, ex, "Failed to create " + type.FullName);
				return null;
			}
		}
	}
}
