using System;
using GalaSoft.MvvmLight.Messaging;

namespace GALNOTIA.ViewModels
{
    /// <summary>
    /// Sent by a code editor tab that asks to be closed; the editor window decides.
    /// </summary>
    internal sealed class DocumentPanelCloseMessage : MessageBase
    {
        public DocumentPanelCloseMessage(Object sender)
            : base(sender)
        {
        }
    }
}
