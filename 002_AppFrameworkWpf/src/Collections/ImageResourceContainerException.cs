/*
 * Exception raised by the ImageResourceContainer indexer when an id matches no image; it derives
 * from FrameworkException and offers the three usual constructors.
 */
using System;

namespace AppFramework.Wpf.Collections
{
    public class ImageResourceContainerException : FrameworkException
    {
        public ImageResourceContainerException()
        {
        }

        public ImageResourceContainerException(string message)
            : base(message)
        {
        }

        public ImageResourceContainerException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
