/*
 * Keeps the wizard's chosen template kind together with a matching settings object. Setting a new
 * CodeType replaces Settings with a fresh object of the matching class, carries over the name,
 * description, body and both property lists, then raises change events for CodeType and Settings.
 */
using System.Linq;
using System.ComponentModel;
using GALNOTIA.MVVM.Properties;

namespace GALNOTIA.Interfaces.UserCode
{
	/// <summary>
	/// Represents the wizard settings for new code template
	/// </summary>
	public class WizardSettings : INotifyPropertyChanged
	{
		private CodeType codeType;
		private ICodeSettings setti;

		public WizardSettings()
		{
			// Settings is assigned before CodeType because the CodeType setter reads the current
			// Settings.
			Settings = new IndicatorCodeSettings();
			CodeType = GALNOTIA.Interfaces.UserCode.CodeType.Indicator;
		}

		public ICodeSettings Settings
		{
			get
			{
				return setti;
			}
			private set
			{
				setti = value;
			}
		}
 
		public CodeType CodeType
		{
			get
			{
				return codeType;
			}
			set
			{
				if (value == codeType)
					return;
 
				codeType = value;
				
				// ToList takes copies so the new settings get their own list objects while sharing
				// the items. Indicator Series are not carried, so switching from Indicator and
				// back gives an empty Series list.
				var properties = Settings.DefaultProperties.ToList();
				var defs = Settings.Properties.ToList();
				var name = Settings.Name;
				var descr = Settings.Description;
				var body = Settings.Body;
 
				switch (CodeType)
				{
					case CodeType.ExpertAdvisor:
						Settings = new ExpertAdvisorCodeSettings();
						break;
					case CodeType.Indicator:
						Settings = new IndicatorCodeSettings();
						break;
					case CodeType.Script:
						Settings = new ScriptCodeSettings();
						break;
				}
				
				Settings.DefaultProperties.AddRange(properties);
				Settings.Properties.AddRange(defs);
				Settings.Name = name;
				Settings.Description = descr;
				Settings.Body = body;
				
				OnPropertyChanged(nameof(CodeType));
				OnPropertyChanged(nameof(Settings));
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;
 
		[NotifyPropertyChangedInvocator]
		protected virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
