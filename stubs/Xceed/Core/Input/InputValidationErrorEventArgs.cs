// Stand-in for Xceed Extended WPF Toolkit's InputValidationErrorEventArgs and its handler
// (Xceed.Wpf.Toolkit.Core.Input): what an up-down control raises when its text does not parse.
using System;

namespace Xceed.Wpf.Toolkit.Core.Input
{
    public delegate void InputValidationErrorEventHandler(object sender, InputValidationErrorEventArgs e);

    public class InputValidationErrorEventArgs : EventArgs
    {
        public InputValidationErrorEventArgs(Exception e)
        {
            Exception = e;
        }

        public Exception Exception { get; private set; }
    }
}
