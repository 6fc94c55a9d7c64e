/*
 * Carries a go-to-position request, made of a file name and a cursor position, from a sender to
 * any messenger recipient registered for this type.
 */
using System;
using GalaSoft.MvvmLight.Messaging;
using GALNOTIA.Chart.Properties;
using GALNOTIA.ViewModelInterfaces.Classes; 

namespace GALNOTIA.ViewModels
{
    internal sealed class TextEditorGoToPositionMessage : MessageBase
    {
        /// <summary>
        /// A null sender or fileName throws ArgumentNullException; the sender is stored in
        /// MessageBase's Sender.
        /// </summary>
        public TextEditorGoToPositionMessage([NotNull] Object sender, [NotNull] string fileName, CursorPosition c)
        {
            if (sender == null)
                throw new ArgumentNullException("sender");
            if (fileName == null)
                throw new ArgumentNullException("fileName");

            FileName = fileName;
            Position = c;
            Sender = sender;
        }

        public string FileName { get; private set; }
        public CursorPosition Position { get; private set; }
    }
}
