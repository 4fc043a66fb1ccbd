using System;
using System.Reflection;

namespace AppFramework.Collections
{
    /// <summary>
    /// Mock implementation class of the <see cref="IStringResourceLoader"/> interface.
    /// </summary>
    public sealed class StringResourceLoaderMock : IStringResourceLoader
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StringResourceLoaderMock"/> class.
        /// </summary>
        public StringResourceLoaderMock()
        {
        }

        /// <summary>
        /// Fills a string resource container with the string resource in the file at the path specified.
        /// </summary>
        /// <param name="fileName">
        /// A string that contains the path and file name of the file to be read.
        /// </param>
        /// <param name="container">
        /// A <see cref="IStringResourceContainer"/> that will be loaded the string resources.
        /// The value cannot be null.
        /// </param>
        /// <param name="lcid">
        /// A 32-bit signed integer value that specifies the Locale ID (LCID) of the string resource.
        /// If this parameter is zero, the user default locate will be obtained from the system and used it.
        /// </param>
        public void Load(string fileName, IStringResourceContainer container, int lcid = 0)
        {
            // These are the same argument checks, in the same order, as
            // StringResourceLoaderBase.Load, so argument-validation tests behave alike. No file is
            // read, the container is never modified, and LocaleID is left as it was.
            if (fileName == null)
            {
                throw new ArgumentNullException(nameof(fileName), "Value cannot be null.");
            }

            if (fileName.Length == 0)
            {
                throw new ArgumentException("Value is invalid.", nameof(fileName));
            }

            if (container == null)
            {
                throw new ArgumentNullException(nameof(container), "Value cannot be null.");
            }
        }

        /// <summary>
        /// Fills a string resource container with the string resource in the manifest resource file at the path specified.
        /// </summary>
        /// <param name="asm">The <see cref="Assembly"/> to be loaded.</param>
        /// <param name="resourcePath">The path in the <paramref name="asm"/> that contains the resource file to be loaded.</param>
        /// <param name="fileName">
        /// A string that identifies the manifest resource file to be loaded.
        /// </param>
        /// <param name="container">
        /// A <see cref="IStringResourceContainer"/> that will be loaded the string resources.
        /// The value cannot be null.
        /// </param>
        /// <param name="lcid">
        /// A 32-bit signed integer value that specifies the Locale ID (LCID) of the string resource.
        /// If this parameter is zero, the user default locate will be obtained from the system and used it.
        /// </param>
        public void Load(Assembly asm, string resourcePath, string fileName, IStringResourceContainer container, int lcid = 0)
        {
            // asm is checked first, as in the base loader. resourcePath is not checked here or
            // there, so null or empty means no prefix.
            if (asm == null)
            {
                throw new ArgumentNullException(nameof(asm), "Value cannot be null.");
            }

            if (fileName == null)
            {
                throw new ArgumentNullException(nameof(fileName), "Value cannot be null.");
            }

            if (fileName.Length == 0)
            {
                throw new ArgumentException("Value is invalid.", nameof(fileName));
            }

            if (container == null)
            {
                // On valid arguments this returns without touching anything, so a container passed
                // in stays empty if it started empty.
                throw new ArgumentNullException(nameof(container), "Value cannot be null.");
            }
        }
    }
}
