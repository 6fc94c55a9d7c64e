using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using FxServerAdapter;
using System.Runtime.CompilerServices;

namespace FxServerAdapter
{
    /// <summary>
    /// Serializable so liquidation prices can be copied or stored as a whole; all state sits in the
    /// four backing fields.
    /// </summary>
    [Serializable]
    public class LiquidateContract
    {
        private string _Contract;
        /// <summary>
        /// The market session/contract name
        /// </summary>
        public string Contract { get { return _Contract; } set { _Contract = value; } }

        private double _Bid;
        /// <summary>
        /// The bid rate to liquidate this contract at
        /// </summary>
        public double Bid
        {
            get
            {
                return _Bid;
            }
            set
            {
                _Bid = value;
            }
        }
        private double _Ask;
        /// <summary>
        /// The ask rate to liquidate this contract at
        /// </summary>
        public double Ask
        {
            get
            {
                return _Ask;
            }
            set
            {
                _Ask = value;
            }
        }

        private string _Tag;
        public string Tag
        {
            get
            {
                return _Tag;
            }
            set
            {
                _Tag = value;
            }
        }

        /// <summary>
        /// Constructs the PPId by appending the liquidation reference to the pid
        /// </summary>
        /// <param name="liquidationReference"></param>
        /// <param name="pid"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ConvertPIDToPPId(string liquidationReference, string pid)
        {
            // The liquidation reference follows the pid with no separator, e.g. "P1" and "23" give
            // "P123".
            return pid + liquidationReference;
        }

        /// <summary>
        /// Extracts the numeric ID from the given PPId by stripping its 2 letter prefix
        /// </summary>
        /// <param name="pId"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int? ConvertPIdToID(string pId)
        {
            // Only IDs starting with the case-sensitive prefix "FS" can be converted; a null pId
            // throws here rather than returning null.
            if (!pId.StartsWith("FS"))
                return null;

            int retVal;
            // Strips the two-letter prefix, e.g. "FS1234" gives 1234; "FS" alone, non-digits or
            // values outside int range give null.
            if (int.TryParse(pId.Remove(0, 2), out retVal))
                return retVal;

            return null;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public LiquidateContract()
            : base()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LiquidateContract(string contract, double bid, double ask, string tag)
            : this()
        {
            // Assigns through the properties so any logic later put into the setters also applies
            // to constructed instances.
            Contract = contract;
            Bid = bid;
            Ask = ask;
            Tag = tag;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ToLogString()
        {
            StringBuilder sb = new StringBuilder();

            // A failure while building the text puts the exception message into the log string
            // instead of propagating the error.
            try
            {
                sb.AppendLine("Contract: " + Contract);
                sb.AppendLine("Bid: " + Bid);
                sb.AppendLine("Ask: " + Ask);
                sb.AppendLine("Tag: " + Tag);
            }
            catch (Exception ex)
            {
                sb.AppendLine(ex.Message);
            }

            return sb.ToString();
        }
    }
}
