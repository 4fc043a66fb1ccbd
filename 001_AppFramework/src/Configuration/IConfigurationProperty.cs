using System;

namespace AppFramework.Configuration
{
    /// <summary>
    /// Represents a configuration property.
    /// </summary>
    public interface IConfigurationProperty
    {
        /// <summary>
        /// Gets the configuration identifier of this property.
        /// </summary>
        /// <value>
        /// The configuration identifier of the configuration property.
        /// The value cannot be null or empty.
        /// </value>
        string ID { get; }

        /// <summary>
        /// Gets a value indicating that the property is read-only.
        /// </summary>
        /// <value>
        /// <c>true</c> is read-only; otherwise, <c>false</c>.
        /// </value>
        bool IsReadOnly { get; }

        /// <summary>
        /// Gets the <see cref="Type"/> of the value of this property.
        /// </summary>
        /// <value>
        /// A <see cref="Type"/> of the value of this property.
        /// </value>
        /// <remarks>
        /// A property getter may return null when this property is readonly.
        /// </remarks>
        Type ValueType { get; }

        /// <summary>
        ///  Gets or sets the value of this property for the object.
        /// </summary>
        /// <value>
        /// The value of this property.
        /// </value>
        object Value { get; set; }
    }
}
