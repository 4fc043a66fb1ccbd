using System;
using System.IO;

namespace AppFramework.Collections
{
    /// <summary>
    /// A loader class for loading files that described in the XML language, containing
    /// the string resources used in the application.
    /// </summary>
    public sealed class XmlStringResourceLoader : StringResourceLoaderBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="XmlStringResourceLoader"/> class.
        /// </summary>
        public XmlStringResourceLoader()
        {
        }

        /// <summary>
        /// Invokes when the locale list loading started.
        /// </summary>
        /// <param name="stream">A <see cref="Stream"/> of XML file for loading.</param>
        /// <param name="table">A <see cref="StringResourceLocaleTable"/> to be loaded.</param>
        /// <exception cref="StringResourceContainerException">
        /// Thrown when a string resource container exception error.
        /// </exception>
        protected override void OnLoadLocaleTable(Stream stream, StringResourceLocaleTable table)
        {
            // This always throws. The base Load wraps NotImplementedException in
            // StringResourceContainerException, so callers never see NotImplementedException
            // directly.
            throw new NotImplementedException("Not implemented.");
        }

        /// <summary>
        /// Invokes when the string resource container loading started.
        /// </summary>
        /// <param name="stream">A <see cref="Stream"/> of XML file for loading.</param>
        /// <param name="container">A <see cref="IStringResourceContainer"/> to be loaded.</param>
        /// <exception cref="StringResourceContainerException">
        /// Thrown when a string resource container exception error.
        /// </exception>
        protected override void OnLoadContainer(Stream stream, IStringResourceContainer container)
        {
            // This always throws as well, so any Load through this loader fails before the
            // container is touched.
            throw new NotImplementedException("Not implemented.");
        }
    }
}
