namespace AppFramework
{
    using System;

    /// <summary>
    /// The base class of the exceptions that the framework throws.
    /// </summary>
    public class FrameworkException : Exception
    {
        public FrameworkException() { }

        public FrameworkException(string message) : base(message) { }

        public FrameworkException(string message, Exception innerException) : base(message, innerException) { }
    }
}
