namespace GALNOTIA.Interfaces
{
    /// <summary>
    /// Marks a connector to the trading and chart servers. FxBroker is the only implementer and
    /// every caller uses FxBroker itself, so no member is called through this interface.
    /// </summary>
    public interface IConnector
    {
    }
}
