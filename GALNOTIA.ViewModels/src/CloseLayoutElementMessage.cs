/*
 * Messenger message that carries the layout element view model to close; the element is set in the
 * constructor and cannot be changed afterwards.
 */
using GalaSoft.MvvmLight.Messaging;
using GALNOTIA.ViewModelInterfaces;

namespace GALNOTIA.ViewModels
{
    public class CloseLayoutElementMessage : MessageBase
    {
        public CloseLayoutElementMessage(ILayoutElementViewModel model)
        {
            ModelToClose = model;
        }

        public ILayoutElementViewModel ModelToClose
        {
            get;
            private set;
        }
    }
}
