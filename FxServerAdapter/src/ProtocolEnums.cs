/*
 * Enumerated codes for trade side, participant roles, margin handling, protocol versions, orders
 * and processing results; the types hold no state.
 */
using System;
using System.Xml.Serialization;
using NLog;
using System.Net.Sockets;
using FxServerAdapter;
namespace FxServerAdapter{public enum BuySellType {
/// <summary>
/// B is 1 and S is 2, so an unset value of zero names neither side.
/// </summary>
B=1,
S=2
}
public enum ClientRole {
Trader=0,
Dealer=1,
Exchange=2
}
[Serializable]
public enum ConversionOperator {
D,
M
}
[Serializable]
public enum MarginType {
RatioNet,
RatioNoNet,
FixedNet,
FixedNoNet,
FixedOpenPriceA,
FixedOpenPriceB,
MaxAmountRatioNet,
MaxAmountRatioNoNet,
TalvitiaFixedNet,
TalvitiaFixedNoNet,
MarginBasicPlan
}
public enum MessageProtocolVersion {
VERSION_15=0,
VERSION_18=1,
VERSION_76=2,
V2_4=3,
V1_0=4,
V2_2=5,
Version1=6,
Version3=7
}
public enum OrderType {
Market=0,
Limit=1
}
public enum PIDActionType {
UNKNOWN=0,
NEW_POSITION=1,
CLOSE_POSITION=2,
MODIFY_POSITION=3,
NEW_ENTRY_ORDER=4,
CANCEL_ENTRY_ORDER=5,
MODIFY_ENTRY_ORDER=6
}
public enum ProcessingResultCode {
Unknonw=0,
Accepted=1,
Rejected=2
}
public enum TradeType {
NewOrder=0,
Liquidation=1
}
public enum UserTypeCode {
Trader=0,
Dealer=1,
Exchange=2
}
}
