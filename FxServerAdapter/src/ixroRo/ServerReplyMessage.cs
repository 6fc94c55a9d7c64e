using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace ixroRo
{
	public enum ServerReplyActionType
	{
		NewOrder,
		NewEntryOrder,
		ModifyEntryOrder,
		CancelEntryOrder,
		EntryOrderExecutionMessage,
		ClosePosition,
		LiquidationItem,
		LiquidationOrder1,
		LiquidationOrder2,
		Liquidation,
		NoMargin,
		DayEnd,
		SystemClose,
		Weekend,
		PriceObsoleteSystemClose,
		ReverseSplit,
		Expiry,
		OrderCloseDueToClosePosition
	}

	public enum ServerReplyResult
	{
		Received,
		Rejected,
		Done,
		ServerReceivedOrder,
		ServerRejectedOrder,
		ServerProcessedOrder
	}

	public enum ServerReplyOrderType
	{
		NewMarket,
		NewEntry,
		NewLimit,
		NewStop,
		NewLiquidation,
		NewMarketLiquidation
	}

	public enum ServerReplyBuySell
	{
		Buy,
		Sell
	}

	public enum ServerReplyLiquidationType
	{
		Market,
		Limit,
		Stop,
		Liquidation
	}

	/// <summary>
	/// A server notice about an order, a deal or a liquidation. The notice text is XML: every
	/// element that carries an ActionType attribute is one reply, its attributes named after the
	/// properties below (numbers and times in the invariant culture, enums by name).
	/// </summary>
	[Serializable]
	public class ServerReplyMessage
	{
		public string CorrelationID { get; set; }
		public ServerReplyActionType ActionType { get; set; }
		public ServerReplyResult Result { get; set; }
		public ServerReplyOrderType OrderType { get; set; }
		public ServerReplyLiquidationType LiquidationType { get; set; }
		public ServerReplyBuySell BuySell { get; set; }
		public string Contract { get; set; }
		public decimal? Amount { get; set; }
		public decimal? RequestedPrice { get; set; }
		public decimal? ExecutionPrice { get; set; }
		public decimal? LimitOrderPrice { get; set; }
		public decimal? StopOrderPrice { get; set; }
		public string LimitOrderAmount { get; set; }
		public string StopOrderAmount { get; set; }
		public int? TrailingStopPips { get; set; }
		public decimal? ProfitLoss { get; set; }
		public DateTime? ExecutionTime { get; set; }
		public DateTime? LiquidationTime { get; set; }
		public DateTime? CancelTime { get; set; }
		public string OrderRef { get; set; }
		public string OpenRef { get; set; }
		public string LiqRef { get; set; }
		public string OCORef { get; set; }
		public string Remark { get; set; }
		public string ReasonCode { get; set; }
		public string ExtraInfo { get; set; }

		/// <summary>
		/// An empty list when the text is not XML.
		/// </summary>
		public static List<ServerReplyMessage> ParseReplyXML(string xml, string correlationID)
		{
			List<ServerReplyMessage> replies = new List<ServerReplyMessage>();
			XElement root;
			try
			{
				root = XElement.Parse(xml);
			}
			catch (XmlException)
			{
				return replies;
			}
			// DescendantsAndSelf includes the root, so a root carrying ActionType is itself a
			// reply; each nested element with ActionType adds one more, in document order.
			foreach (XElement element in root.DescendantsAndSelf())
			{
				if (element.Attribute("ActionType") == null)
					continue;
				// An attribute named CorrelationID overwrites this value.
				ServerReplyMessage reply = new ServerReplyMessage { CorrelationID = correlationID };
				foreach (XAttribute attribute in element.Attributes())
				{
					// Lookup is case-sensitive: an attribute whose name differs in case, or
					// matches no property, is skipped.
					PropertyInfo property = typeof(ServerReplyMessage).GetProperty(attribute.Name.LocalName);
					// An empty value leaves the default: null for nullable members, the first
					// member for enums, so ActionType="" gives NewOrder.
					if (property == null || string.IsNullOrEmpty(attribute.Value))
						continue;
					Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
					// Enum names match ignoring case, and numeric text is accepted too. Text that
					// does not convert throws and is not caught here, so no list comes back for
					// that notice. Amount="1.25" gives 1.25m whatever the machine culture.
					property.SetValue(reply, type.IsEnum ? Enum.Parse(type, attribute.Value, true) : Convert.ChangeType(attribute.Value, type, CultureInfo.InvariantCulture));
				}
				replies.Add(reply);
			}
			return replies;
		}

		public string DebugString()
		{
			StringBuilder sb = new StringBuilder();
			foreach (PropertyInfo property in typeof(ServerReplyMessage).GetProperties())
				sb.Append(property.Name).Append('=').Append(property.GetValue(this)).Append(';');
			return sb.ToString();
		}
	}
}
