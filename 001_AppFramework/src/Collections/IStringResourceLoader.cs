using System.Reflection;

namespace AppFramework.Collections
{
    /// <summary>
    /// Loader interface for loading string resource files.
    /// </summary>
    public interface IStringResourceLoader
    {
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
        void Load(string fileName, IStringResourceContainer container, int lcid = 0);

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
        void Load(Assembly asm, string resourcePath, string fileName, IStringResourceContainer container, int lcid = 0);
    }
}
