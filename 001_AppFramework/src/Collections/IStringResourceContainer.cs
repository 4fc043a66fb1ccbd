using System.Collections;
using System.Collections.Generic;

namespace AppFramework.Collections
{
    /// <summary>
    /// Represents a container that contains the string resources used in the application.
    /// </summary>
    public interface IStringResourceContainer : IEnumerable<string>
    {
        /// <summary>
        /// Gets or sets the Locale ID of the contained string resources.
        /// </summary>
        /// <value>
        /// A 32-bit signed integer value that identifies the locale.
        /// The default value is zero (culture-insensite).
        /// </value>
        int LocaleID { get; set; }

        /// <summary>
        /// Gets the number of the contained string resources.
        /// </summary>
        /// <value>
        /// The number of pairs contained in the container.
        /// </value>
        int Count { get; }

        /// <summary>
        /// Gets the value associated with the specified resource ID.
        /// </summary>
        /// <value>
        /// The value of the specified resource ID.
        /// </value>
        /// <param name="id">The resource ID that are the key of the string resource. The value cannot be null or empty.</param>
        /// <returns>The value of the specified resource ID.</returns>
        string this[string id] { get; }

        /// <summary>
        /// Determines whether the <see cref="IStringResourceContainer"/> contains the specified resource ID.
        /// </summary>
        /// <param name="id">
        /// The resource ID that are the key of the string resource.
        /// The value cannot be null or empty.
        /// </param>
        /// <returns><c>true</c> if the resource ID is found in the <see cref="IStringResourceContainer"/>; otherwise, false.</returns>
        bool Contains(string id);

        /// <summary>
        /// Gets the value associated with the specified resource ID.
        /// </summary>
        /// <param name="id">
        /// The resource ID that are the key of the string resource. The value cannot be null or empty.
        /// </param>
        /// <param name="value">
        /// When this method returns, contains the value associated with
        /// the specified resource ID, if the resource ID is found; otherwise, null.
        /// </param>
        /// <returns><c>true</c> if the container contains a string resource with the specified resource ID; otherwise, false.</returns>
        bool TryGet(string id, out string value);

        /// <summary>
        /// Adds the specified resource ID and value to the <see cref="IStringResourceContainer"/>.
        /// </summary>
        /// <param name="id">
        /// The resource ID that will be used as key of the string resource.
        /// The value cannot be null or empty.
        /// </param>
        /// <param name="value">
        /// The resource value to add.
        /// This value cannot be null.
        /// </param>
        /// <returns><c>true</c> if the string resource was successfully added; false if the resource ID is already present.</returns>
        bool Add(string id, string value);

        /// <summary>
        /// Removes the string resource with the specified ID.
        /// </summary>
        /// <param name="id">
        /// The resource ID that are the key of the string resource.
        /// The value cannot be null or empty.
        /// </param>
        /// <returns><c>true</c> if the resource is successfully removed; otherwise, false.</returns>
        bool Remove(string id);

        /// <summary>
        /// Removes all but the specified string resources from the <see cref="IStringResourceContainer"/>.
        /// </summary>
        void Clear();
    }
}
