using GalaSoft.MvvmLight.Messaging;

namespace GALNOTIA.ViewModels
{
    /// <summary>
    /// MVVM Light message sent by the market watch when a chart is asked for a symbol.
    /// </summary>
    public class SelectedSymbolChangedMessage : MessageBase
    {
        public SelectedSymbolChangedMessage(string symbol)
        {
            Symbol = symbol;
        }

        public string Symbol
        {
            get;
            private set;
        }
    }
}
