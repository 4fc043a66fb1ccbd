using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace AppFramework.Collections.ObjectModel
{
    /// <summary>
    /// Represents a collection-based dictionary of keys and values.
    /// </summary>
    /// <typeparam name="TKey">The type of keys in the dictionary.</typeparam>
    /// <typeparam name="TValue">The type of values in the dictionary.</typeparam>
    public class CollectionBasedDictionary<TKey, TValue> : KeyedCollection<TKey, KeyValuePair<TKey, TValue>>, IDictionary<TKey, TValue>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CollectionBasedDictionary{TKey, TValue}"/> class.
        /// </summary>
        public CollectionBasedDictionary() : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CollectionBasedDictionary{TKey, TValue}"/> class.
        /// </summary>
        /// <param name="dictionary">
        /// A <see cref="IDictionary{TKey, TValue}"/> of values that describes the contents of the new one.
        /// </param>
        public CollectionBasedDictionary(IDictionary<TKey, TValue> dictionary) : base()
        {
            // Add throws ArgumentException on a duplicate key. The source cannot hold duplicates
            // under its own comparer, so this does not happen here.
            foreach (var item in dictionary)
            {
                Add(item);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CollectionBasedDictionary{TKey, TValue}"/> class that uses
        /// the specified equality comparer.
        /// </summary>
        /// <param name="comparer">
        /// An <see cref="IEqualityComparer{TKey}"/> implementation of <typeparamref name="TKey"/> type,
        /// or null to use the default equality comparer.
        /// </param>
        public CollectionBasedDictionary(IEqualityComparer<TKey> comparer) : base(comparer)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CollectionBasedDictionary{TKey, TValue}"/> class that uses the
        /// specified equality comparer and contains the specified collection.
        /// </summary>
        /// <param name="dictionary">
        /// A <see cref="IDictionary{TKey, TValue}"/> of values that describes the contents of the new one.
        /// </param>
        /// <param name="comparer">
        /// An <see cref="IEqualityComparer{TKey}"/> implementation of <typeparamref name="TKey"/> type,
        /// or null to use the default equality comparer.
        /// </param>
        public CollectionBasedDictionary(IDictionary<TKey, TValue> dictionary, IEqualityComparer<TKey> comparer)
            : base(comparer)
        {
            // A different comparer can make source keys collide. With a case-insensitive comparer,
            // "A" and "a" both map to one key and the second Add throws.
            foreach (var item in dictionary)
            {
                Add(item);
            }
        }

        /// <summary>
        /// Extracts the key from the specified element.
        /// </summary>
        /// <param name="item">The element from which to extract the key.</param>
        /// <returns>The key for the specified element.</returns>
        protected override TKey GetKeyForItem(KeyValuePair<TKey, TValue> item)
        {
            // The pair's key is what the inherited lookup dictionary indexes by.
            return item.Key;
        }

        /// <summary>
        /// Gets a collection containing the keys in this <see cref="CollectionBasedDictionary{TKey, TValue}"/>.
        /// </summary>
        /// <value>
        /// A <see cref="ICollection{TKey}"/> value that contains the keys in this <see cref="CollectionBasedDictionary{TKey, TValue}"/>.
        /// </value>
        public ICollection<TKey> Keys
        {
            get
            {
                // The inherited lookup dictionary is null until the first item is added, so an
                // empty instance must not be dereferenced.
                if (Dictionary == null)
                {
                    // An empty array stands in for the key collection while nothing has been
                    // added.
                    return Enumerable.Empty<TKey>().ToArray();
                }

                // Once items exist, this is a live view of the lookup dictionary's keys, while
                // Values below is always a copy.
                return Dictionary.Keys;
            }
        }

        /// <summary>
        /// Gets a collection containing the values in this <see cref="CollectionBasedDictionary{TKey, TValue}"/>.
        /// </summary>
        /// <value>
        /// A <see cref="ICollection{TValue}"/> value that contains the values in this <see cref="CollectionBasedDictionary{TKey, TValue}"/>.
        /// </value>
        public ICollection<TValue> Values
        {
            get
            {
                if (Dictionary == null)
                {
                    return Enumerable.Empty<TValue>().ToArray();
                }

                // This is a snapshot. Its order follows the lookup dictionary, which is not
                // guaranteed to match the insertion order of Items.
                return Dictionary.Values.Select(x => x.Value).ToArray();
            }
        }

        /// <summary>
        /// Gets the value of the key/value pair within this <see cref="CollectionBasedDictionary{TKey, TValue}"/> with
        /// the specified key.
        /// </summary>
        /// <param name="key">A <typeparamref name="TKey"/> value that contains the key.</param>
        /// <value>A <typeparamref name="TValue"/> value that contains the value.</value>
        /// <exception cref="KeyNotFoundException">
        /// <c>key</c> does not exist in the <see cref="CollectionBasedDictionary{TKey, TValue}"/>.
        /// </exception>
        public new TValue this[TKey key]
        {
            get
            {
                if (Dictionary == null)
                {
                    throw new KeyNotFoundException("The specified key not exist in the dictionary.");
                }

                // A missing key throws KeyNotFoundException from the lookup dictionary.
                return Dictionary[key].Value;
            }

            set
            {
                var kvp = new KeyValuePair<TKey, TValue>(key, value);
                // Replacing in place keeps the element's position. IndexOf compares whole pairs by
                // key and value, which finds the stored pair because keys are unique. The search
                // is linear in Count.
                if (Dictionary != null && Dictionary.TryGetValue(key, out KeyValuePair<TKey, TValue> oldValue))
                {
                    int index = Items.IndexOf(oldValue);
                    // SetItem keeps Items and the lookup dictionary in step. Writing to Items
                    // directly would leave the lookup stale.
                    SetItem(index, kvp);
                }
                else
                {
                    // A new key is appended at the end. Unlike Add, the indexer never throws on an
                    // existing key.
                    InsertItem(Count, kvp);
                }
            }
        }

        /// <summary>
        /// Adds the specified key and value to the
        /// <see cref="CollectionBasedDictionary{TKey, TValue}"/>.
        /// </summary>
        /// <param name="key">The key to be added.</param>
        /// <param name="value">The value to be added.</param>
        public void Add(TKey key, TValue value)
        {
            // An existing key throws ArgumentException here, whereas the indexer setter overwrites
            // it.
            base.Add(new KeyValuePair<TKey, TValue>(key, value));
        }

        /// <summary>
        /// Determines whether the <see cref="CollectionBasedDictionary{TKey, TValue}"/> contains a key/value
        /// pair with the specified key.
        /// </summary>
        /// <param name="key">The key to locate in the <see cref="CollectionBasedDictionary{TKey, TValue}"/>.</param>
        /// <returns>
        /// <c>true</c> if the <see cref="CollectionBasedDictionary{TKey, TValue}"/>
        /// contains an element with the specified key; otherwise, <c>false</c>.
        /// </returns>
        public bool ContainsKey(TKey key)
        {
            if (Dictionary == null)
            {
                return false;
            }

            return Dictionary.ContainsKey(key);
        }

        /// <summary>
        /// Gets the value associated with the specified key.
        /// </summary>
        /// <param name="key">The key of the item.</param>
        /// <param name="value">
        /// When this method returns, contains the object from the
        /// <see cref="CollectionBasedDictionary{TKey, TValue}"/> that has the specified key,
        /// or the default value of the type parameter <typeparamref name="TValue"/>,
        /// if the key is not found.
        /// </param>
        /// <returns><c>true</c> if the <see cref="CollectionBasedDictionary{TKey, TValue}"/> contains an element
        /// with the specified key; otherwise, <c>false</c>.</returns>
        public bool TryGetValue(TKey key, out TValue value)
        {
            // value is reset first so it is default(TValue) on a miss, including when the
            // collection is empty.
            value = default(TValue);
            if (Dictionary != null && Dictionary.TryGetValue(key, out KeyValuePair<TKey, TValue> kvp))
            {
                value = kvp.Value;
                return true;
            }

            return false;
        }

#pragma warning disable CA1033
        /// <summary>
        /// The explicit implementation maps IDictionary.Remove(key) to the inherited Remove(TKey).
        /// Derived types can reach the same behavior through that public base method.
        /// </summary>
        bool IDictionary<TKey, TValue>.Remove(TKey key)
        {
            return base.Remove(key);
        }
#pragma warning restore CA1033
    }
}
