/*
 * Message types for the MVVM Light Messenger: some derive from MessageBase and record a sender
 * with a payload, while the empty classes carry no data, so their type alone is the signal.
 */
using System;
using GalaSoft.MvvmLight.Messaging;
using System.Diagnostics;
using GALNOTIA.ViewModelInterfaces;

namespace GALNOTIA.ViewModelInterfaces.Classes
{
    public class ActivateChartMessage : MessageBase
    {
        public ActivateChartMessage(Object sender)
            : base(sender)
        {
        }
    }

    /// <summary>
    /// Has no members; it matters only which type is sent.
    /// </summary>
    public class CloseMainWindowMessage
    {
    }

    public class CloseSessionAlertMessage
    {
    }

    /// <summary>
    /// Makes the debugger show the line and column instead of the type name.
    /// </summary>
    [DebuggerDisplay("Line: '{Line}; Column: '{Column};'")]
    public struct CursorPosition
    {
        public int Line { get; set; }
        public int Column { get; set; }
    }

	public class LoginUserChangedMessage
	{

	}

	public class ChangeFontSizeMessage : MessageBase
    {
        public ChangeFontSizeMessage(Object sender)
            : base(sender)
        {
        }

        /// <summary>
        /// Defaults to 0 unless the sender sets it.
        /// </summary>
        public int NewFontSize { get; set; }
    }

    public class ResetSessionMessage
    {
    }

    public class SetOTPMessage : MessageBase
    {
        public SetOTPMessage(Object sender)
            : base(sender)
        {
        }

        public string OneTimePassword { get; set; }
    }

    public class SetPositionMessage : MessageBase
    {
        public SetPositionMessage(Object sender)
            : base(sender)
        {
        }

        /// <summary>
        /// CursorPosition is a struct, so reading this property returns a copy; to change Line or
        /// Column, assign a whole new CursorPosition.
        /// </summary>
        public CursorPosition Position { get; set; }
    }
}
