/*
 * Holds one server reply: its service and function codes, body length, decrypted text, raw
 * encrypted bytes and a map of named fields. The constructor stores these values and then runs
 * ReadSimpleMessage. The Is* properties classify the reply by comparing the two codes. TradeDate
 * and ReturnMessageIfContain read their answers from ContentPairs.
 */
#define __DEMO__
#define __WATERMARK__
#define __LICENSE__
#define __FEATURES__
#define __FXCANDLESTICK__
#define __LOG_ERROR_ON__
#define __LOG_INFO_ON__
#define __LOG_DEBUG_ON__
#define NO_DISPATCHER
#define     FXSERVER_v7_8

using System;
using System.Collections.Generic;
using System.Text;
using FxServerAdapter.Messages;
using FxServerCryptoCS;
using Utility;
using System.Linq;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace FxServerAdapter
{
    [Serializable]
    public partial class FxResponse
    {
        private static readonly NLog.Logger _logInfo = AdapterUtility.Logger("AdapterLogInfo");
        private static readonly NLog.Logger _logError = AdapterUtility.Logger("AdapterLogError");

        // Set by the static constructor.
        private static readonly NLog.Logger _logger;
        private static readonly NLog.Logger _dataFlowLogger;

        /// <summary>
        /// Shared by all responses, so merges into an account's contract tables do not interleave.
        /// </summary>
        private static readonly object gun94wiop1 = new object();

        public const byte Delimiter = 0x13;

        public const string NoUpdate = "No Update";

        /// <summary>
        /// Set only by the constructor and never read in this part of the class.
        /// </summary>
        private MessageProtocolVersion _messageProtocolVersion;

        public CultureInfo ci;

        public byte ServiceCode;

        public byte FunctionCode;

        public int BodyLength;

        public string DecryptedBody = string.Empty;

        /// <summary>
        /// The source of the field values that TradeDate and ReturnMessageIfContain read.
        /// </summary>
        public Dictionary<string, string> ContentPairs = new Dictionary<string, string>();

        public bool bDealerMode;

        /// <summary>
        /// Serialization skips this field, so a deserialized copy has null here because field
        /// initializers do not run on that path.
        /// </summary>
        [NonSerialized]
        private object _responseSendLock = new object();

        public FxServerAccountInfo DealerAccount;

        public List<byte> EncryptedBody;

        /// <summary>
        /// True only when both codes match. The next three price checks follow the same pattern,
        /// each with its own function code.
        /// </summary>
        public bool IsPriceUpdate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return ServiceCode == (byte)ServiceCodes.Price && FunctionCode == (byte)PriceFunctionCodes.PriceUpdate; }
        }

        public bool IsPriceStream
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return ServiceCode == (byte)ServiceCodes.Price && FunctionCode == (byte)PriceFunctionCodes.PriceStreamData; }
        }

        public bool IsNewPriceStream
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return ServiceCode == (byte)ServiceCodes.Price && FunctionCode == (byte)PriceFunctionCodes.NewPriceStreamData; }
        }

        public bool IsPriceSettingUpdate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return ServiceCode == (byte)ServiceCodes.Price && FunctionCode == (byte)PriceFunctionCodes.PriceSettingsUpdate; }
        }

        public bool IsHeartBeatResponse
        {
            // Either the System or the Accounts service counts when the function code is 0. For
            // example, Accounts with function 0 is a heartbeat, but Price with function 0 is not.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return ((ServiceCode == (byte) ServiceCodes.System) || ((ServiceCode == (byte)ServiceCodes.Accounts))) && FunctionCode == 0; }
        }

        public bool bConnectToOXGateway = false;

        public string TradeDate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // A missing key gives null rather than an empty string, so callers must check for
                // null.
                if (ContentPairs.Keys.Contains("trade_date"))
                {
                    return ContentPairs["trade_date"];
                }
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FxResponse(byte servicecode, byte functioncode, int bodylength, string decryptedbody, List<byte> encryptedbody, MessageProtocolVersion messageProtocolVersion)
        {
            _messageProtocolVersion = messageProtocolVersion;
            ServiceCode = servicecode;
            FunctionCode = functioncode;
            BodyLength = bodylength;
            DecryptedBody = decryptedbody;
            EncryptedBody = encryptedbody; // do NOT parse encrypted body!
            // Runs last, so it sees every field the constructor has already assigned.
            ReadSimpleMessage();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dump(string function)
        {
            var builder = new StringBuilder();

            builder.AppendLine(function);
            builder.AppendFormat(" ServiceCode : {0} FunctionCode : {1}", ServiceCode, FunctionCode);
            // Sorting by key makes the output order stable whatever order the dictionary holds.
            foreach (var kv in ContentPairs.OrderBy(x => x.Key))
            {
                builder.AppendLine();
                builder.AppendFormat("         {0} : {1}", kv.Key, kv.Value);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DumpPriceUpdate(string function)
        {
            var builder = new StringBuilder();

            builder.AppendLine(function);
            builder.AppendFormat(" ServiceCode : {0} FunctionCode : {1}", ServiceCode, FunctionCode);
            foreach (var kv in ContentPairs.OrderBy(x => x.Key))
            {
                builder.AppendLine();
                builder.AppendFormat("         {0} : {1}", kv.Key, kv.Value);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string ReturnMessageIfContain(string o)
        {
            // A missing key gives an empty string.
            if (ContentPairs.ContainsKey(o))
            {
                // The value is trimmed only for lookup. For example, " 12 " matches a map entry
                // "12", and the mapped text is returned.
                if (FxServerError.MessagesMap2.ContainsKey(ContentPairs[o].Trim()))
                {
                    return FxServerError.MessagesMap2[ContentPairs[o].Trim()];
                }
                else if (o == "message")
                {
                    return (ContentPairs[o]);
                }
                else
                {
                    // For any other key with an unmapped value, the "0" map entry is put in front
                    // of the raw value. For example, value "abc" gives MessagesMap2["0"] + "abc".
                    return FxServerError.MessagesMap2["0"] + ContentPairs[o];
                }
            }
            return string.Empty;
        }
    }
}
