using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using GALNOTIA.UserCode;

namespace GALNOTIA.Chart.Settings
{
	/// <summary>
	/// A chart's look, indicators and panel heights, saved to and loaded from a template file
	/// </summary>
	public class ChartTemplate
	{
		private static readonly Dictionary<string, XmlSerializer> Serializers = new Dictionary<string, XmlSerializer>();

		/// <summary>
		/// One serializer per set of indicator types: each new one generates an assembly that is never unloaded.
		/// </summary>
		private static XmlSerializer GetSerializer(Type[] extraTypes)
		{
			var key = string.Join("|", extraTypes.Select(t => t.AssemblyQualifiedName));
			lock (Serializers)
			{
				XmlSerializer serializer;
				if (!Serializers.TryGetValue(key, out serializer))
				{
					serializer = new XmlSerializer(typeof(ChartTemplate), extraTypes);
					Serializers[key] = serializer;
				}
				return serializer;
			}
		}

		public ChartTemplate()
		{
			Indicators = new List<IndicatorBase>();
			Panels = new List<decimal>();
		}

		public ChartSettings Settings { get; set; }

		public List<IndicatorBase> Indicators { get; set; }

		/// <summary>
		/// Each panel's share of the chart height, in panel order.
		/// </summary>
		public List<decimal> Panels { get; set; }

		public ChartTemplate Clone()
		{
			return new ChartTemplate
			{
				Settings = Settings == null ? null : Settings.Clone(),
				Indicators = Indicators.Select(i => (IndicatorBase)i.Clone()).ToList(),
				Panels = Panels.ToList()
			};
		}

		public static byte[] Save(ChartTemplate template)
		{
			var serializer = GetSerializer(template.Indicators.Select(i => i.GetType()).Distinct().ToArray());
			using (var stream = new MemoryStream())
			{
				serializer.Serialize(stream, template);
				return stream.ToArray();
			}
		}

		/// <summary>
		/// The indicator types are those the template may hold; an indicator of another type fails the load.
		/// </summary>
		public static ChartTemplate Load(byte[] data, IEnumerable<Type> indicatorTypes)
		{
			var serializer = GetSerializer(indicatorTypes.Distinct().ToArray());
			using (var stream = new MemoryStream(data))
				return (ChartTemplate)serializer.Deserialize(stream);
		}
	}
}
