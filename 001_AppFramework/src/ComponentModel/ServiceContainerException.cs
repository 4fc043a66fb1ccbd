/*
 * Carries an HRESULT alongside the message. Constructors without a code set it to 0, and only the
 * constructor taking both a code and an inner exception appends the code to the message.
 */
namespace AppFramework.ComponentModel
{
    using System;

    /// <summary>
    /// 서비스 저장소 예외 클래스
    /// </summary>
    public class ServiceContainerException : Exception
    {
        public ServiceContainerException()
        {
            base.HResult = 0;
        }

        public ServiceContainerException(string message) : base(message)
        {
            base.HResult = 0;
        }

        public ServiceContainerException(string message, Exception innerException) : base(message, innerException)
        {
            base.HResult = 0;
        }

        public ServiceContainerException(string message, int hr) : base(message)
        {
            base.HResult = hr;
        }

        public ServiceContainerException(string message, int hr, Exception innerException) : base(FormatMessage(message, hr), innerException)
        {
            base.HResult = hr;
        }

        /// <summary>
        /// Hides the base HResult behind a getter only, so through this type the code is set only
        /// at construction.
        /// </summary>
        public new int HResult
        {
            get => base.HResult;
        }

        private static string FormatMessage(string message, int hr)
        {
            // Example: "Load failed" with hr -2147467259 gives "Load failed(0x80004005)".
            return string.Format("{0}(0x{1:X8})", message, hr);
        }
    }
}
