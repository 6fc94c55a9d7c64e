namespace GALNOTIA.Interfaces
{
    /// <summary>
    /// State of the dealing connection as the broker reports it. The first three values are also
    /// the codes the price agent raises (0 connected, 1 disconnected, 2 error), which the broker
    /// casts to this type.
    /// </summary>
    public enum ConnectionStatus
    {
        Connected = 0,
        Disconnected = 1,
        Error = 2,
        Reconnecting,
        ManualDisconnect
    }
}
