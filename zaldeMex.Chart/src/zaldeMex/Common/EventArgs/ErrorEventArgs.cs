namespace zaldeMex.Common.EventArgs
{
    /// <summary>
    /// Adds no members to System.EventArgs, so handlers receive no error details.
    /// </summary>
    public class ErrorEventArgs : System.EventArgs
    {
    }
}
