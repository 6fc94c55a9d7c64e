namespace GALNOTIA.Common.Enums
{
    public enum InstrumentType
    {
        /// <summary>
        /// The only member, and the default of an Instrument whose Type is never set.
        /// </summary>
        Unknown
    }
}
