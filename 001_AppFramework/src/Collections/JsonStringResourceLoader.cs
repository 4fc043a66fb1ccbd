using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace AppFramework.Collections
{
    /// <summary>
    /// A loader class for loading files that described in the JSON text format, 
    /// containing the string resources used in the application.
    /// </summary>
    public sealed class JsonStringResourceLoader : StringResourceLoaderBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JsonStringResourceLoader"/> class.
        /// </summary>
        public JsonStringResourceLoader()
        {
        }

        /// <summary>
        /// Invokes when the locale list loading started.
        /// </summary>
        /// <param name="stream">A <see cref="Stream"/> of JSON file for loading.</param>
        /// <param name="table">A <see cref="StringResourceLocaleTable"/> to be loaded.</param>
        /// <exception cref="StringResourceContainerException">
        /// Thrown when a string resource container exception error.
        /// </exception>
        protected override void OnLoadLocaleTable(Stream stream, StringResourceLocaleTable table)
        {
            // The simple dictionary format reads a JSON object such as {"1033": "en.json"}
            // straight into Dictionary<string, string>, instead of an array of Key/Value objects.
            var settings = new DataContractJsonSerializerSettings()
            {
                UseSimpleDictionaryFormat = true,
                EmitTypeInformation = EmitTypeInformation.Never,
            };

            var serializer = new DataContractJsonSerializer(typeof(LocaleTable), settings);
            var data = (LocaleTable)serializer.ReadObject(stream);

            // If "locales" is missing, Locales is null and this loop throws; the base loader wraps
            // that in StringResourceContainerException.
            foreach (var locale in data.Locales)
            {
                // Keys are parsed as decimal integers, so "1033" and "01033" both become 1033 and
                // the second one is reported as a duplicate. A non-numeric key throws
                // FormatException, which the base loader wraps.
                if (!table.AddFileName(int.Parse(locale.Key), locale.Value))
                {
                    throw new StringResourceContainerException($"Local ID is duplicated. >> {locale.Key}");
                }
            }

            // If "defaultLcid" is absent the default stays 0, and the fallback in the base loader
            // then looks up LCID 0.
            table.DefaultLCID = data.DefaultLcid;
        }

        /// <summary>
        /// Invokes when the string resource container loading started.
        /// </summary>
        /// <param name="stream">A <see cref="Stream"/> of JSON file for loading.</param>
        /// <param name="container">A <see cref="IStringResourceContainer"/> to be loaded.</param>
        /// <exception cref="StringResourceContainerException">
        /// Thrown when a string resource container exception error.
        /// </exception>
        protected override void OnLoadContainer(Stream stream, IStringResourceContainer container)
        {
            // No type-hint setting here because the target is a plain string dictionary.
            var settings = new DataContractJsonSerializerSettings()
            {
                UseSimpleDictionaryFormat = true,
            };

            var serializer = new DataContractJsonSerializer(typeof(Dictionary<string, string>), settings);
            var data = (Dictionary<string, string>)serializer.ReadObject(stream);

            foreach (var resource in data)
            {
                string value = resource.Value;
                // A JSON null value is stored as an empty string because the container does not
                // accept a null value.
                if (value == null)
                {
                    value = string.Empty;
                }

                // Whether a repeated ID counts as a duplicate depends on the container's Add.
                if (!container.Add(resource.Key, value))
                {
                    throw new StringResourceContainerException($"Resource ID is duplicated. >> {resource.Key}");
                }
            }
        }

        // The locale table class for JSON deserialization.
        [DataContract]
        private class LocaleTable
        {
            // Gets or sets the default Locale ID (LCID) for JSON deserialization.
            [DataMember(Name = "defaultLcid")]
            public int DefaultLcid { get; set; }

            // Gets or sets the Collection of Locale ID (LCID) for JSON deserialization.
            [DataMember(Name = "locales")]
            public Dictionary<string, string> Locales { get; set; }
        }
    }
}
