using System;
using System.Security.Cryptography;
using System.Net.NetworkInformation;
using mCrypto;
using static mCrypto.Cryptography;
using System.Runtime.CompilerServices;

namespace FxServerAdapter
{
    /// <summary>
    /// This message allows a user to change and/or initialise a password. Initial passwords may only be set by super-users.
    /// </summary>
    public class ChangePasswordRequest : FxServerProtocolRequest
    {
        // Request Parameters
        /// <summary>
        /// The User Name that will be setting the password 
        /// </summary>
        public ProtocolParameter UserID;

        /// <summary>
        /// The password type 
        /// </summary>
        public ProtocolParameter PasswordType; //'DEALER', 'MANAGE', 'GATEWAY', 'API'

        /// <summary>
        ///  The Old Password
        /// </summary>
        public ProtocolParameter OldPassword;

        /// <summary>
        /// The New Password
        /// </summary>
        public ProtocolParameter NewPassword;

        /// <summary>
        /// AccountID
        /// </summary>
        public ProtocolParameter AccountID;

        /// <summary>
        /// Initializes a new instance of the ChangePasswordRequest class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ChangePasswordRequest(string privatekey, MessageProtocolVersion messageProtocolVersion)
            : base(privatekey, messageProtocolVersion)
        {
            UserID = new ProtocolParameter(Tags.UserID, Tags.IsoUserID, false, false, ProtocolParameter.DataType.String);
            // PasswordType reuses the generic Type tag with its own ISO tag, so its meaning
            // depends on this message's function code.
            PasswordType = new ProtocolParameter(Tags.Type, Tags.IsoPasswordType, false, false, ProtocolParameter.DataType.String);
            // Both password fields pass the trailing true flag, as UserPW does in
            // CancelOrderRequest.
            OldPassword = new ProtocolParameter(Tags.OldPassword, Tags.IsoOldPassword, false, false, ProtocolParameter.DataType.String, true); //OldPW
            NewPassword = new ProtocolParameter(Tags.NewPassword, Tags.IsoNewPassword, false, false, ProtocolParameter.DataType.String, true); //NewPW
            AccountID = new ProtocolParameter(Tags.AccountID, Tags.IsoAccountID, false, false, ProtocolParameter.DataType.String);

            // The user and password type come before the old and new passwords, and AccountID is
            // last.
            parameters.Add(UserID);
            parameters.Add(PasswordType);
            parameters.Add(OldPassword);
            parameters.Add(NewPassword);
            parameters.Add(AccountID);

            // Password changes go through the UserMgmt service rather than the Order service.
            ServiceCode = Services.UserMgmt;
            FunctionCode = Functions.ChangePasswordRequest;
        }
    }
}
