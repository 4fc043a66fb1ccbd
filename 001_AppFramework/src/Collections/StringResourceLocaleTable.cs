using System;
using System.Collections.Generic;
using System.Linq;

namespace AppFramework.Collections
{
    /// <summary>
    /// A class that contains a collection of the file name to be associated with Locale ID (LCID).
    /// </summary>
    public sealed class StringResourceLocaleTable
    {
        // The dictionary that contains file names.
        private readonly Dictionary<int, string> _dict = new Dictionary<int, string>();

        /// <summary>
        /// Initializes a new instance of the <see cref="StringResourceLocaleTable"/> class.
        /// </summary>
        public StringResourceLocaleTable()
        {
        }

        /// <summary>
        /// Gets Locale ID (LCID) s that registered with the <see cref="StringResourceLocaleTable"/>.
        /// </summary>
        /// <value>
        /// A 32-bit signed integer value array that identifies the locale.
        /// </value>
        public int[] LCIDs => _dict.Keys.ToArray();

        /// <summary>
        /// Gets or sets the default Locale ID (LCID).
        /// </summary>
        /// <value>
        /// A 32-bit signed integer value that identifies the locale.
        /// </value>
        public int DefaultLCID { get; set; }

        /// <summary>
        /// Gets the file name by the specified Locale ID (LCID).
        /// </summary>
        /// <param name="lcid">The Locale ID to get.</param>
        /// <returns>The file name associated with the specified Locale ID.</returns>
        /// <exception cref="KeyNotFoundException">Thrown when Locale ID is not exist in the <see cref="StringResourceLocaleTable"/>.</exception>
        public string GetFileName(int lcid)
        {
            // A missing LCID throws rather than returning null. The loader's fallback to
            // DefaultLCID depends on this throw.
            if (!_dict.TryGetValue(lcid, out string fileName))
            {
                throw new KeyNotFoundException($"Locale ID not found. >> {lcid}");
            }

            return fileName;
        }

        /// <summary>
        /// Registers the specified Locale ID (LCID) and file name with the <see cref="StringResourceLocaleTable"/>.
        /// </summary>
        /// <param name="lcid">The Locale ID to register.</param>
        /// <param name="fileName">The file name that contains string resource corresponding to the Locale ID.</param>
        /// <returns><c>true</c> if Locale ID and file name are successfully added to the <see cref="StringResourceLocaleTable"/>;
        /// <c>false</c> if the specified Locale ID is already registered.</returns>
        public bool AddFileName(int lcid, string fileName)
        {
            // Null file names are rejected, but an empty name is accepted and only fails later
            // when it is opened.
            if (fileName == null)
            {
                throw new ArgumentNullException(nameof(fileName), "Value cannot be null.");
            }

            // The first registration for an LCID wins. Returning false instead of throwing lets
            // the loader report the duplicate key from the source file.
            if (_dict.ContainsKey(lcid))
            {
                return false;
            }

            // Any integer is accepted as an LCID, including 0 and negative values.
            _dict.Add(lcid, fileName);
            return true;
        }

        /// <summary>
        /// Deletes a registered the specified Locale ID (LCID) and the associated file name from the <see cref="StringResourceLocaleTable"/>.
        /// </summary>
        /// <param name="lcid">The Locale ID to delete.</param>
        /// <returns><c>true</c> if Locale ID and the associated file name are successfully removed from the <see cref="StringResourceLocaleTable"/>;
        /// <c>false</c> if the Locale ID was not found in the <see cref="StringResourceLocaleTable"/>.</returns>
        public bool RemoveFileName(int lcid) => _dict.Remove(lcid);

        /// <summary>
        /// Deletes all the Locale IDs (LCIDs) and registered file names from the <see cref="StringResourceLocaleTable"/>.
        /// </summary>
        public void RemoveAllFileNames() => _dict.Clear();
    }
}
