using System;
using FxServerAdapter;

namespace ixroRo
{
	/// <summary>
	/// Data the LP bridge reports to the server (12/16, 12/17) and the trade it requests (12/20).
	/// </summary>
	public static class NonSTPEnabler
	{
		/// <summary>
		/// None of these nested classes is [Serializable], so mfUtility.DeepCloneBySerialization
		/// throws SerializationException on them.
		/// </summary>
		public class ConnectionStatus
		{
			public string BrokerSystem;
			public string ParticipantID;
			public string TraderID;
			/// <summary>
			/// Connection flags are kept as the ints reported; nothing here limits them to 0 or 1.
			/// </summary>
			public int DCConnected;
			public string DCConnectedLastUpdate;
			public int EnquiryConnectionIsConnected;
			public string EnquiryConnectionLastUpdate;
			public int BroadcastConnectionIsConnected;
			public string BroadcastConnectionLastUpdate;
		}

		public class NetPosition
		{
			public string BrokerSystem;
			public string ParticipantID;
			public string TradeID;
			public string BrokerSymbol;
			public double BrokerVolume;
			public string mFContract;
			public double TranslatedAmount;
			public string LastUpdate;
		}

		public class TradeRequest
		{
			public string ExchangeSystem;
			public string ParticipantID;
			public string mFAccount;
			public string ExchangeSymbol;
			public BuySellType BuySell;
			public double ExchangeVolume;
			public string ClientTradeReference;
		}
	}
}
