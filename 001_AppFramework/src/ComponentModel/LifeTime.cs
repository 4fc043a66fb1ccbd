namespace AppFramework.ComponentModel
{
    /// <summary>
    /// A enumerated type that indicates when is disposed of an instance of the servoce object.
    /// </summary>
    public enum LifeTime
    {
        /// <summary>
        /// Creates a new instance every time  the service object is requested.
        /// </summary>
        Transient = 0,

        /// <summary>
        /// Creates once the service object becomes requested for the first time,
        /// then returns this instance for every call.
        /// </summary>
        Singleton,
    }
}
