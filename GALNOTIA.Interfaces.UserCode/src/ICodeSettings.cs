using System.Collections.Generic;

namespace GALNOTIA.Interfaces.UserCode
{
    /// <summary>
    /// Represents the settings a new user code is generated from
    /// </summary>
    public interface ICodeSettings
    {
        string Name { get; set; }

        string Description { get; set; }

        string Body { get; set; }

        List<Property> Properties { get; set; }

        List<DefaultProperty> DefaultProperties { get; set; }
    }
}
