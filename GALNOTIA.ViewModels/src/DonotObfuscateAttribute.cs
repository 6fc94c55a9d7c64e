using System;

namespace GALNOTIA.ViewModels
{
    /// <summary>
    /// Marks a member whose name must stay as written (bindings read it by name).
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    internal sealed class DonotObfuscateAttribute : Attribute
    {
    }
}
