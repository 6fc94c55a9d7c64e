namespace GALNOTIA.Interfaces.UserCode
{
    /// <summary>
    /// Represents an object that the user manages by name on a chart (drawing, indicator, expert advisor)
    /// </summary>
    public interface IManageableObject
    {
        string Name { get; }

        /// <summary>
        /// True for objects built from the user's own code.
        /// </summary>
        bool IsCustomCode { get; }
    }
}
