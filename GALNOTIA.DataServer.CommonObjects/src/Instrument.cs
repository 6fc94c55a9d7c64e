namespace GALNOTIA.DataServer.CommonObjects
{
    /// <summary>
    /// Instrument's type of a SymbolItem.
    /// </summary>
    public enum Instrument
    {
        Fx
    }
}
