using System.Collections;
using System.Collections.Generic;

namespace AppFramework.Collections
{
    /// <summary>
    /// Mock implementation class of the <see cref="IStringResourceContainer"/> interface.
    /// </summary>
    public sealed class StringResourceContainerMock : IStringResourceContainer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StringResourceContainerMock"/> class.
        /// </summary>
        public StringResourceContainerMock()
        {
        }

        /// <summary>
        /// Gets or sets the Locale ID of the contained string resources.
        /// </summary>
        /// <value>
        /// A 32-bit signed integer value that identifies the locale.
        /// The default value is zero (culture-insensite).
        /// </value>
        public int LocaleID { get; set; }

        /// <summary>
        /// Gets the number of the contained string resources.
        /// </summary>
        /// <value>
        /// The number of pairs contained in the container.
        /// </value>
        public int Count => 0;

        /// <summary>
        /// Gets the value associated with the specified resource ID.
        /// </summary>
        /// <value>
        /// The value of the specified resource ID.
        /// </value>
        /// <param name="id">The resource ID that are the key of the string resource. The value cannot be null or empty.</param>
        /// <returns>The value of the specified resource ID.</returns>
        public string this[string id] => id;

        /// <summary>
        /// Determines whether the <see cref="IStringResourceContainer"/> contains the specified resource ID.
        /// </summary>
        /// <param name="id">
        /// The resource ID that are the key of the string resource.
        /// The value cannot be null or empty.
        /// </param>
        /// <returns><c>true</c> if the resource ID is found in the <see cref="IStringResourceContainer"/>; otherwise, false.</returns>
        public bool Contains(string id) => true;

        /// <summary>
        /// Gets the value associated with the specified resource ID.
        /// </summary>
        /// <param name="id">
        /// The resource ID that are the key of the string resource.
        /// The value cannot be null or empty.
        /// </param>
        /// <param name="value">
        /// When this method returns, contains the value associated with
        /// the specified resource ID, if the resource ID is found; otherwise, null.
        /// </param>
        /// <returns><c>true</c> if the container contains a string resource with the specified resource ID; otherwise, false.</returns>
        public bool TryGet(string id, out string value)
        {
            // Lookups echo the resource ID as its own text and always report success, so screens
            // show IDs instead of translations.
            value = id;
            return true;
        }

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
        public bool Add(string id, string value) => true;

        /// <summary>
        /// Removes the string resource with the specified ID.
        /// </summary>
        /// <param name="id">
        /// The resource ID that are the key of the string resource.
        /// The value cannot be null or empty.
        /// </param>
        /// <returns><c>true</c> if the resource is successfully removed; otherwise, false.</returns>
        public bool Remove(string id) => true;

        /// <summary>
        /// Removes all but the specified string resources from the <see cref="IStringResourceContainer"/>.
        /// </summary>
        public void Clear() { }

        /// <summary>
        /// Returns an enumerator that iterates through the <see cref="IStringResourceContainer"/>.
        /// </summary>
        /// <returns>An <see cref="IEnumerator{string}"/> that can be used to iterate through the <see cref="IStringResourceContainer"/>.</returns>
        public IEnumerator<string> GetEnumerator() => new EnumeratorMock();

        /// <summary>
        /// Returns an enumerator that iterates through the <see cref="IStringResourceContainer"/>.
        /// </summary>
        /// <returns>An <see cref="IEnumerator"/> that can be used to iterate through the <see cref="IStringResourceContainer"/>.</returns>
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>
        /// An enumerator class for the <see cref="StringResourceContainerMock"/> class.
        /// </summary>
        private class EnumeratorMock : IEnumerator<string>
        {
            /// <summary>
            /// Releases all resources used by the <see cref="StringResourceContainerMock.EnumeratorMock"/>.
            /// </summary>
            public void Dispose()
            {
            }

            /// <summary>
            /// Gets the element in the collection at the current position of the enumerator.
            /// </summary>
            /// <value>The element in the collection at the current position of the enumerator.</value>
            public object Current => string.Empty;

            /// <summary>
            /// Both Current properties return an empty string, but MoveNext is always false, so
            /// enumeration yields nothing. That matches Count being 0, while Contains, TryGet and
            /// the indexer still succeed for every ID. Tests should not expect lookup results and
            /// enumeration to agree. Add, Remove and Clear store nothing, so a later lookup still
            /// returns the ID itself.
            /// </summary>
            string IEnumerator<string>.Current => string.Empty;

            /// <summary>
            /// Advances the enumerator to the next element of the collection.
            /// </summary>
            /// <returns><c>true</c> if the enumerator was successfully advanced to the next element; <c>false</c> if the enumerator has passed the end of the collection.</returns>
            public bool MoveNext() => false;

            /// <summary>
            /// Sets the enumerator to its initial position, which is before the first element in the collection.
            /// </summary>
            public void Reset()
            {
            }
        }
    }
}
