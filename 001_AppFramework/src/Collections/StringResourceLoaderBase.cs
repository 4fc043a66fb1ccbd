using System;
using System.IO;
using System.Reflection;

namespace AppFramework.Collections
{
    /// <summary>
    /// A base class for the string resource loader.
    /// </summary>
    public abstract class StringResourceLoaderBase : IStringResourceLoader
    {
        /// <summary>
        /// Invokes when the locale list loading started.
        /// </summary>
        /// <param name="stream">The <see cref="Stream"/> for loading.</param>
        /// <param name="table">A <see cref="StringResourceLocaleTable"/> to be loaded.</param>
        /// <exception cref="StringResourceContainerException">
        /// Thrown when a string resource container exception error.
        /// </exception>
        protected abstract void OnLoadLocaleTable(Stream stream, StringResourceLocaleTable table);

        /// <summary>
        /// Invokes when the string resource container loading started.
        /// </summary>
        /// <param name="stream">The <see cref="Stream"/> for loading.</param>
        /// <param name="container">A <see cref="IStringResourceContainer"/> to be loaded.</param>
        /// <exception cref="StringResourceContainerException">
        /// Thrown when a string resource container exception error.
        /// </exception>
        protected abstract void OnLoadContainer(Stream stream, IStringResourceContainer container);

        /// <summary>
        /// Initializes a new instance of the <see cref="StringResourceLoaderBase"/> class.
        /// </summary>
        protected StringResourceLoaderBase()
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

            // Argument checks stay outside the try so they reach the caller unwrapped. Everything
            // after them comes out as StringResourceContainerException.
            try
            {
                StringResourceLocaleTable table = LoadLocaleTable(fileName);
                // lcid is updated to the LCID that was actually chosen, which is the current
                // culture or the table default. That value is what gets stored in LocaleID.
                string containerPath = GetContainerFileName(table, ref lcid);
                // Container file names in the table are relative to the table's directory. For
                // example, "res/locales.json" with entry "ja.json" gives "res/ja.json". A bare
                // "locales.json" has an empty directory, so the result is relative to the working
                // directory.
                fileName = Path.Combine(Path.GetDirectoryName(fileName), containerPath);

                // FileShare.Read lets other readers open the file at the same time but refuses
                // writers while it is open.
                using (var fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    OnLoadContainer(fs, container);
                }

                // LocaleID is set only after a full load. If OnLoadContainer fails partway, the
                // container keeps the entries already added and its old LocaleID.
                container.LocaleID = lcid;
            }
            catch (StringResourceContainerException)
            {
                // Rethrowing unchanged avoids wrapping twice, so the message still names the file
                // that actually failed.
                throw;
            }
            catch (Exception e)
            {
                // By this point fileName may already be the combined container path rather than
                // the table path the caller passed.
                throw new StringResourceContainerException($"Failed to load file. >> {fileName}", e);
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
                throw new ArgumentNullException(nameof(container), "Value cannot be null.");
            }

            try
            {
                // Manifest resource names are dot-separated. For example, "App.Resources" plus
                // "locales.json" gives "App.Resources.locales.json".
                if (!string.IsNullOrEmpty(resourcePath))
                {
                    fileName = resourcePath + "." + fileName;
                }

                StringResourceLocaleTable table = LoadLocaleTable(asm, fileName);
                string containerPath = GetContainerFileName(table, ref lcid);
                // Container names from the table get the same prefix, so they are relative to
                // resourcePath just like the table.
                if (!string.IsNullOrEmpty(resourcePath))
                {
                    containerPath = resourcePath + "." + containerPath;
                }

                // GetManifestResourceStream returns null for an unknown name instead of throwing,
                // so the null check turns that into an exception.
                Stream stream = asm.GetManifestResourceStream(containerPath);
                if (stream == null)
                {
                    throw new FileNotFoundException($"Not found manifest resource file. >> {containerPath}");
                }

                using (stream)
                {
                    OnLoadContainer(stream, container);
                }

                container.LocaleID = lcid;
            }
            catch (StringResourceContainerException)
            {
                throw;
            }
            catch (Exception e)
            {
                // fileName here already includes the resourcePath prefix.
                throw new StringResourceContainerException($"Failed to load manifest resource file. >> {fileName}", e);
            }
        }

        // Loads the string resource that specified by the fileName parameter, and Local ID table.
        private StringResourceLocaleTable LoadLocaleTable(string fileName)
        {
            // This wraps its own failures so the message names the locale table. Load's catch
            // passes that exception through unchanged.
            try
            {
                using (var fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    var table = new StringResourceLocaleTable();
                    OnLoadLocaleTable(fs, table);
                    return table;
                }
            }
            catch (StringResourceContainerException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new StringResourceContainerException($"Failed to load locale table. >> {fileName}", e);
            }
        }

        // Loads the string resource that specified by the fileName parameter, and Local ID table.
        private StringResourceLocaleTable LoadLocaleTable(Assembly asm, string fileName)
        {
            try
            {
                // A missing resource gives null here, not an exception.
                Stream stream = asm.GetManifestResourceStream(fileName);
                if (stream == null)
                {
                    throw new FileNotFoundException($"Not found manifest resource file. >> {fileName}");
                }

                using (stream)
                {
                    var table = new StringResourceLocaleTable();
                    OnLoadLocaleTable(stream, table);
                    return table;
                }
            }
            catch (StringResourceContainerException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new StringResourceContainerException($"Failed to load manifest resource file. >> {fileName}", e);
            }
        }

        // Gets the file name by the specified LCID, and containing the locale table.
        private string GetContainerFileName(StringResourceLocaleTable table, ref int lcid)
        {
            // Zero means "use the current thread's culture". A culture with no specific LCID still
            // gives some nonzero value, which then goes through the fallback below.
            if (lcid == 0)
            {
                var thread = System.Threading.Thread.CurrentThread;
                lcid = thread.CurrentCulture.LCID;
            }

            // Any failure on the requested LCID falls back to DefaultLCID. For example, if 1041 is
            // requested, the table lacks it and the default is 1033, then lcid becomes 1033. If
            // the default is missing too, that KeyNotFoundException escapes to Load and is wrapped
            // there.
            try
            {
                return table.GetFileName(lcid);
            }
            catch (Exception)
            {
                lcid = table.DefaultLCID;
                return table.GetFileName(lcid);
            }
        }
    }
}
