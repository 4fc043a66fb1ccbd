namespace AppFramework.Configuration
{
    using System;

    /// <summary>
    /// Holds one setting; the identifier, read-only flag and value type are fixed at construction,
    /// and only the value can change afterwards.
    /// </summary>
    public class ConfigurationProperty : IConfigurationProperty
    {
        /// <summary>
        /// The setter does not check the new value against ValueType, so after construction only
        /// the generic subclass keeps the value's type in line.
        /// </summary>
        private object _value; // 설정 값 

        public ConfigurationProperty(string id, bool isReadOnly, Type valueType) : this(id, isReadOnly, valueType, null) { }

        public ConfigurationProperty(string id, bool isReadOnly, Type valueType, object value)
        {
            // 매개 변수 유효성 검사 
            if (id == null)
                throw new ArgumentNullException(paramName: nameof(id), message: "Value cannot be null.");

            if (string.IsNullOrWhiteSpace(id))
                throw new ArgumentException(message: "Value is invalid.", paramName: nameof(id));

            if (valueType == null)
                throw new ArgumentNullException(paramName: nameof(valueType), message: "Value cannot be null.");

            // A null value is accepted for any value type, including value types, so a property
            // may start out with no value.
            if (value != null)
            {
                // Uses the runtime type of the value, so a derived type or an interface
                // implementation passes for a base or interface valueType.
                if (!valueType.IsAssignableFrom(value.GetType()))
                    throw new ArgumentException(message: $@"Value type is invalid. >> {id}: {value.GetType().FullName} != {valueType.FullName}", paramName: nameof(value));
            }
            // end of 매개 변수 유효성 검사 

            ID = id;
            IsReadOnly = isReadOnly;
            ValueType = valueType;
            _value = value;
        }

        /// <summary>
        /// Gets the identifier of the configuration property.
        /// This property is read only.
        /// </summary>
        public string ID { get; }

        /// <summary>
        /// Determines whether the value is read only.
        /// This property is read only.
        /// </summary>
        public bool IsReadOnly { get; }

        /// <summary>
        /// Gets a <see cref="Type"/> of the value.
        /// This property is read only.
        /// </summary>
        public Type ValueType { get; }

        /// <summary>
        /// Gets or sets the value associated with the property.
        /// </summary>
        public object Value
        {
            get => _value;
            set
            {
                // Read-only is enforced only through this setter; the constructor can still give a
                // read-only property its value.
                if (IsReadOnly)
                    throw new InvalidOperationException($"'{ID}' property is read only.");

                // 값이 다른가?
                if (!Equals(_value, value))
                {
                    _value = value;
                }
            }
        }
    }

    /// <summary>
    /// Represents a configuration property associated specified data type.
    /// </summary>
    /// <typeparam name="T">The type of the value associated with the property.</typeparam>
    public sealed class ConfigurationProperty<T> : ConfigurationProperty
    {
        public ConfigurationProperty(string id, bool isReadOnly) : base(id, isReadOnly, typeof(T), default(T)) { }

        public ConfigurationProperty(string id, bool isReadOnly, T value) : base(id, isReadOnly, typeof(T), value) { }

        /// <summary>
        /// Gets or sets the value associated with the property.
        /// </summary>
        public new T Value
        {
            // The constructor without a value stores default(T); the cast throws if null is set
            // later through the base property and T is a non-nullable value type.
            get => (T)base.Value;
            set => base.Value = value;
        }
    }
}
