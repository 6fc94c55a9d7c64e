/*
 * Holds per-symbol order settings (lot size, slippage, take-profit and stop-loss pips) and a
 * string-keyed dictionary of them, both serialized with protobuf-net. Only properties tagged with
 * ProtoMember are written, so display, lot-limit and text fields are lost after a round trip.
 */
using ProtoBuf;

namespace zaldeMex.Settings
{
    [ProtoContract]
    public class ContractSetting
    {
        [ProtoMember(1)]
        public string Symbol { get; set; }

        /// <summary>
        /// Has no ProtoMember tag, so it is not serialized.
        /// </summary>
        public string DisplayName { get; set; }

        [ProtoMember(2)]
        public decimal LotSize { get; set; }
        [ProtoMember(3)]
        public int Slippage { get; set; }
        [ProtoMember(4)]
        public int TPOrderPips { get; set; }
        [ProtoMember(5)]
        public int SLOrderPips { get; set; }
        [ProtoMember(6)]
        public bool TPOrderPipsApplied { get; set; }
        [ProtoMember(7)]
        public bool SLOrderPipsApplied { get; set; }

        /// <summary>
        /// These lot and pip limits are not serialized and come back as defaults after
        /// deserializing.
        /// </summary>
        public string LotStringFormat { get; set; }
        public decimal MinLot { get; set; }
        public decimal StepLot { get; set; }
        public int MinOrderPips { get; set; }

        public string LotSizeText { get; set; }
        public string SlippageText { get; set; }
        public string TPOrderPipsText { get; set; }
        public string SLOrderPipsText { get; set; }
    }

    [ProtoContract]
    public class ContractDefaultSettings
    {
        public ContractDefaultSettings()
        {
            // Starts empty so that lookups on a new instance never meet a null dictionary.
            MappingDictionary = new System.Collections.Generic.Dictionary<string, ContractSetting>();
        }
        [ProtoMember(1)]
        public System.Collections.Generic.Dictionary<string, ContractSetting> MappingDictionary { get; set; }

        /// <summary>
        /// The order quantity used where a symbol has no setting of its own.
        /// </summary>
        public decimal DefaultOrderQuantity { get { return FxConstants.InitLotSize; } }
    }
}
