using System;

namespace AppFramework.Configuration
{
    /// <summary>
    /// Configuration property value converter by between value and string.
    /// </summary>
    public interface IConfigurationPropertyValueConverter
    {
        /// <summary>
        /// Converts the specified type string to a <see cref="Type"/>.
        /// </summary>
        /// <param name="valueTypeString">The type string to convert.</param>
        /// <param name="valueType">When this method returns, contains the value type deserialized from the <paramref name="valueTypeString"/> parameter.</param>
        /// <returns><c>true</c> if the value type deserialized from the valueTypeString parameter; otherwise, <c>false</c>.</returns>
        /// <exception cref="ArgumentNullException">Value of the <paramref name="valueTypeString"/> is null.</exception>
        /// <exception cref="ArgumentException">Value of the <paramref name="valueTypeString"/> is empty.</exception>
        bool ToValueType(string valueTypeString, out Type valueType);

        /// <summary>
        /// Converts the specified value type and value string to a <see cref="object"/>.
        /// </summary>
        /// <param name="valueType">The value type to use.</param>
        /// <param name="valueString">The value string to convert.</param>
        /// <param name="value">When this method returns, contains the value deserialized from the <paramref name="valueString"/> parameter.</param>
        /// <returns><c>true</c> if the value deserialized from the value string parameter; otherwise, <c>false</c>.</returns>
        /// <exception cref="ArgumentNullException">Value of the <paramref name="valueType"/> is null.</exception>
        bool ToValue(Type valueType, string valueString, out object value);

        /// <summary>
        /// Converts the specified value object to a string.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="valueString">When this method returns, contains the string serialized from the <paramref name="value"/> parameter.</param>
        /// <returns><c>true</c> if the string serialized from the value parameter; otherwise, <c>false</c>.</returns>
        bool ToString(object value, out string valueString);
    }
}
