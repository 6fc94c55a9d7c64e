using System;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace ixroRo
{
	public static class mfUtility
	{
		/// <summary>
		/// 24-hour clock with no fraction or time zone; for use with the exact-format overload.
		/// </summary>
		public const string DateFormat_DateTime_0 = "yyyy-MM-dd HH:mm:ss";

		/// <summary>
		/// Null when the text is empty or does not parse.
		/// </summary>
		public static DateTime? ParseDateTime(string s)
		{
			DateTime result;
			// Uses the current culture, so day and month order depends on the machine.
			if (DateTime.TryParse(s, out result))
				return result;
			return null;
		}

		public static DateTime? ParseDateTime(string s, string format)
		{
			DateTime result;
			if (DateTime.TryParseExact(s, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
				return result;
			return null;
		}

		public static string DateToString(DateTime date, string format)
		{
			return date.ToString(format, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// A deep copy of a [Serializable] object.
		/// </summary>
		public static T DeepCloneBySerialization<T>(T source)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				BinaryFormatter formatter = new BinaryFormatter();
				formatter.Serialize(stream, source);
				// Rewind before reading back, or Deserialize starts at the end of the stream and
				// throws.
				stream.Position = 0;
				return (T)formatter.Deserialize(stream);
			}
		}
	}
}
