using System;
namespace GALNOTIA.Interfaces.UserCode
{
    /// <summary>
    /// Represents property of a user code
    /// </summary>
    public class Property
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Property"/> class.
        /// </summary>
        public Property()
        {
            this.Type = String.Empty;
            this.Name = String.Empty;
            this.Value = String.Empty;
            this.Description = String.Empty;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Property"/> class.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        public Property(string type, string name, string value)
        {
            // Description is not assigned here, so it stays null, unlike the other constructors,
            // which leave it as empty text.
            this.Type = type;
            this.Name = name;
            this.Value = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Property"/> class.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        /// <param name="description">The description.</param>
        public Property(string type, string name, string value, string description)
        {
            this.Type = type;
            this.Name = name;
            this.Value = value;
            this.Description = description;
        }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description;

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name;

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>The type.</value>
        public string Type;

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public string Value;
    }
}
