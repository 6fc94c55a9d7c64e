/*
 * Describes one named, typed protocol parameter and holds its value as text. The constructors fix
 * the name, description, flags and data type. Every SetValue overload marks the parameter as set
 * and converts its argument to a string. Only the DateTime and bool overloads pick a format from
 * the declared data type.
 */
using System;

namespace FxServerAdapter
{
	public class ProtocolParameter
	{
		public enum DataType
		{
			String,
			Int,
			Double
		}

		private string _pname = string.Empty;

		private string _pdsc = string.Empty;

		private bool _optional;

		private bool _empty;

		private bool _isset;

		private DataType _type;

		private string _value;

		private bool _issensitive;

		public DataType ParameterDataType => _type;

		public string ParameterName => _pname;

		public string ParameterValue => _value;

		public bool IsSet => _isset;

		public bool IsOptional => _optional;

		public bool CanBeEmpty => _empty;

		public bool IsSensitive
		{
			get
			{
				return _issensitive;
			}
			private set
			{
				_issensitive = value;
			}
		}

		/// <summary>
		/// Delegates to the full constructor with the parameter marked not sensitive.
		/// </summary>
		public ProtocolParameter(string name, string desc, bool isOptional, bool canBeEmpty, DataType datatype)
			: this(name, desc, isOptional, canBeEmpty, datatype, isSensitive: false)
		{
		}

		public ProtocolParameter(string name, string desc, bool isOptional, bool canBeEmpty, DataType datatype, bool isSensitive)
		{
			_pname = name;
			_pdsc = desc;
			_optional = isOptional;
			_empty = canBeEmpty;
			_type = datatype;
			IsSensitive = isSensitive;
		}

		/// <summary>
		/// Stores the text as given, null included, without checking it against the data type or
		/// flags.
		/// </summary>
		public void SetValue(string value)
		{
			_isset = true;
			_value = value;
		}

		public void SetValue(DateTime value)
		{
			_isset = true;
			if (_type == DataType.String)
			{
				_value = value.ToString(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(28264));
				return;
			}
			// Non-string types get milliseconds since the Unix epoch, which is reached as
			// DateTime.MinValue plus 1969 years, with no time-zone adjustment; one day after the
			// epoch gives 86400000.
			double totalMilliseconds = value.Subtract(DateTime.MinValue.AddYears(1969)).TotalMilliseconds;
			_value = totalMilliseconds.ToString();
		}

		public void SetValue(int value)
		{
			_isset = true;
			_value = value.ToString();
		}

		public void SetValue(double value)
		{
			// Uses the invariant culture, so the decimal separator is always a point.
			_isset = true;
			_value = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
		}

		public void SetValue(decimal value)
		{
			_isset = true;
			_value = value.ToString();
		}

		public void SetValue(bool value)
		{
			_isset = true;
			// String-typed parameters get the bool's own text, while other types get one of two
			// encoded strings chosen by the value.
			if (_type == DataType.String)
			{
				_value = value.ToString();
				return;
			}
			if (value)
			{
				_value = lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(24634);
				return;
			}
			_value = lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(0);
		}
	}
}
