/*
 * Plugs into ConfigurationLoaderBase as a file loader whose two hooks throw
 * NotImplementedException; when either hook is reached, the base wraps that exception in a
 * ConfigurationException naming the file.
 */
namespace AppFramework.Configuration
{
    using System;
    using System.IO;

    public sealed class XmlConfigurationLoader : ConfigurationLoaderBase
    {
        public XmlConfigurationLoader() { }

        protected override void OnLoad(Stream stream, IConfiguration config, IConfigurationPropertyValueConverter valueConverter)
        {
            throw new NotImplementedException("Not implemented.");
        }

        protected override void OnSave(Stream stream, IConfiguration config, IConfigurationPropertyValueConverter valueConverter)
        {
            throw new NotImplementedException("Not implemented.");
        }
    }
}
