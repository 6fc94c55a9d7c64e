/*
 * Bindable row for one user-defined property in the wizard: its type name, name, value and
 * description, each setter raising PropertyChanged only when the value differs. Choosing a type
 * also resets the value to a default text for that type, inside OnPropertyChanged before the
 * PropertyType event is raised.
 */
using System;
using System.ComponentModel;
using GALNOTIA.MVVM.Properties;

namespace GALNOTIA.Interfaces.UserCode
{
	/// <summary>
	/// Представляет свойство в визарде
	/// </summary>
	public class WizardProperty : INotifyPropertyChanged
	{
		private string descr;
		private string name;
		private string propertyType;
		private string justValue;

		public WizardProperty()
		{
		}

		public string PropertyType
		{
			get
			{
				return propertyType;
			}
			set
			{
				// A null type is ignored, so the previous type and value stay.
				if (value == null)
					return;
 
				if (value == propertyType)
					return;
 
				propertyType = value;
				OnPropertyChanged(nameof(PropertyType));
			}
		}
 
		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				if (value == name)
					return;
 
				name = value;
				OnPropertyChanged(nameof(Name));
			}
		}
 
		public string Value
		{
			get
			{
				return justValue;
			}
			set
			{
				if (value == justValue)
					return;
 
				justValue = value;
				OnPropertyChanged(nameof(Value));
			}
		}
 
		public string Description
		{
			get
			{
				return descr;
			}
			set
			{
				if (value == descr)
					return;
 
				descr = value;
				OnPropertyChanged(nameof(Description));
			}
		}
 
		public event PropertyChangedEventHandler PropertyChanged;
 
		[NotifyPropertyChangedInvocator]
		protected virtual void OnPropertyChanged(string propertyName)
		{
			// Only a PropertyType change resets Value; the Value setter raises its own event
			// first, so listeners see Value change before PropertyType. A type not listed here,
			// for example "long", keeps the old value.
			if (propertyName.Equals(nameof(PropertyType)))
			{
				if (PropertyType == "double")
				{
					Value = "0.0";
				}
				else if (PropertyType == "Int32")
				{
					Value = "0";
				}
				if (PropertyType == "string")
				{
					Value = "Value";
				}
				if (PropertyType == "bool")
				{
					Value = "False";
				}
				if (PropertyType == "DateTime")
				{
					Value = DateTime.Now.ToString("dd MMM yyyy HH:mm");
				}
				if (PropertyType == "Color")
				{
					Value = "Red";
				}
			}
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
