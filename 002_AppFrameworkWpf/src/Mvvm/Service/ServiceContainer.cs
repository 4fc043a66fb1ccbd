/*
 * Registry of service instances keyed first by the requested type, then by a string name. Every
 * method turns a null name into the empty string, so GetService<T>() finds what
 * RegisterService<T>(x) stored. Registration never replaces an entry, and unregistering drops a
 * type's inner table once it becomes empty.
 */
using System;
using System.Collections.Generic;

namespace AppFramework.Wpf.Mvvm.Service
{
    public sealed class ServiceContainer
    {
        /// <summary>
        /// Type -&gt; (name -&gt; instance). T is only a lookup key; nothing checks that the
        /// instance implements T.
        /// </summary>
        private readonly Dictionary<Type, Dictionary<string, object>> _serviceDict = new Dictionary<Type, Dictionary<string, object>>();

        internal ServiceContainer()
        {
        }

        public T GetService<T>(string key = null) where T : class
        {
            if (!_serviceDict.TryGetValue(typeof(T), out Dictionary<string, object> dict))
            {
                return null;
            }
            if (!dict.TryGetValue(key ?? string.Empty, out object obj))
            {
                return null;
            }
            // Throws InvalidCastException if the stored instance does not implement T.
            return (T)obj;
        }

        public bool RegisterService<T>(object instance, string key = null) where T : class
        {
            if (instance == null)
            {
                throw new ArgumentNullException(nameof(instance), "Value cannot be null.");
            }

            if (key == null)
            {
                key = string.Empty;
            }

            if (!_serviceDict.TryGetValue(typeof(T), out Dictionary<string, object> dict))
            {
                dict = new Dictionary<string, object>();
                _serviceDict.Add(typeof(T), dict);
            }

            // Example: two unnamed registrations for IWindowService. The second returns false and
            // the first stays registered.
            if (dict.ContainsKey(key))
            {
                return false;
            }

            dict.Add(key, instance);
            return true;
        }

        public bool UnregisterService<T>(string key=null) where T: class
        {
            if (!_serviceDict.TryGetValue(typeof(T), out Dictionary<string, object> dict))
            {
                return false;
            }

            bool b = dict.Remove(key ?? string.Empty);
            if(dict.Count == 0)
            {
                _serviceDict.Remove(typeof(T));
            }
            return b;
        }
    }
}
