using System.Security.Cryptography;
using System.Net.NetworkInformation;
using mCrypto;
using System.Collections.Generic;
using static mCrypto.Cryptography;
using System.Runtime.CompilerServices;

namespace FxServerAdapter
{
    /// <summary>
    /// A request to the FXServer whose service and function codes are supplied by the caller
    /// and whose parameters are added through the Parameters list.
    /// </summary>
    public class FxServerCustomMsg : FxServerProtocolRequest
    {
        /// <summary>
        /// Sets no parameters of its own; the message is empty until the caller fills Parameters.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FxServerCustomMsg(string privatekey, byte ServiceCode, byte FunctionCode, MessageProtocolVersion messageProtocolVersion)
            : base(privatekey, messageProtocolVersion)
        {
            // The parameter names hide the inherited properties, so this is required to assign the
            // base members instead of the arguments.
            this.ServiceCode = ServiceCode;
            this.FunctionCode = FunctionCode;
        }

        /// <summary>
        /// Returns the base list itself, not a copy, so additions made through it go straight into
        /// the message.
        /// </summary>
        public List<ProtocolParameter> Parameters
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return parameters; }
        }
    }
}
