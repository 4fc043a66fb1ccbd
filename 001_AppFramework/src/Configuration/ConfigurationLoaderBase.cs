/*
 * Wraps file access around format-specific hooks: Load opens the file read-only and hands the
 * stream to OnLoad, while Save creates or truncates the file and hands it to OnSave. Both replace
 * a null converter with ConfigurationPropertyValueConverter, let ConfigurationException pass
 * through unchanged, and wrap any other failure in a ConfigurationException that names the file.
 * Argument checks run before the try block, so their exceptions reach the caller unwrapped.
 */
namespace AppFramework.Configuration
{
    using System;
    using System.IO;
    using System.Linq;

    public abstract class ConfigurationLoaderBase : IConfigurationLoader
    {
        protected ConfigurationLoaderBase() { }

        public void Load(string fileName, IConfiguration config, IConfigurationPropertyValueConverter valueConverter = null)
        {
            // 파라메터 체크 
            if (fileName == null)
                throw new ArgumentNullException(paramName: nameof(fileName), message: "Value cannot be null.");

            if (fileName.Length == 0)
                throw new ArgumentException(message: "Value is invalid.", paramName: nameof(fileName));

            if (config == null)
                throw new ArgumentNullException(paramName: nameof(config), message: "Value cannot be null.");

            // A new converter is made on each call, so its type cache does not carry over between
            // calls.
            if (valueConverter == null)
                valueConverter = new ConfigurationPropertyValueConverter();

            try
            {
                // 스트림 생성 
                using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read/*Read Only*/))
                {
                    // 파일 내용을 지정된 형식으로 읽은 후 Config 개체에 적용 
                    OnLoad(stream, config, valueConverter);
                }
            }
            catch (ConfigurationException)
            {
                // Rethrown as is, so messages raised by OnLoad are not wrapped a second time.
                throw; // rethrow 
            }
            catch (Exception e)
            {
                throw new ConfigurationException(message: $@"Failed to load file. >> {fileName}", innerException: e);
            }
        }

        public void Save(string fileName, IConfiguration config, IConfigurationPropertyValueConverter valueConverter = null)
        {
            // 파라메터 체크 
            if (fileName == null)
                throw new ArgumentNullException(paramName: nameof(fileName), message: "Value cannot be null.");

            if (fileName.Length == 0)
                throw new ArgumentException(message: "Value is invalid.", paramName: nameof(fileName));

            if (config == null)
                throw new ArgumentNullException(paramName: nameof(config), message: "Value cannot be null.");

            // 설정 값 중 쓰기 가능한 설정이 존재하는가?
            if (!config.Any(prop => !prop.IsReadOnly))
                return;

            // Reached only when at least one property is writable; an empty or all-read-only
            // configuration returns before the file is created or touched.
            if (valueConverter == null)
                valueConverter = new ConfigurationPropertyValueConverter();

            try
            {
                // 대상 디렉토리 생성 
                string dir = Path.GetDirectoryName(fileName);
                // A bare file name has an empty directory part, so nothing is created and the file
                // goes to the current directory.
                if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                    Directory.CreateDirectory(dir);

                // 스트림 생성 
                using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.Read/*Read Only*/))
                {
                    // 쓰기 가능한 설정을 파일에 기록 
                    OnSave(stream, config, valueConverter);
                }
            }
            catch (ConfigurationException)
            {
                throw; // rethrow 
            }
            catch (Exception e)
            {
                // Example: an UnauthorizedAccessException from creating the file is rethrown as a
                // ConfigurationException with it as innerException.
                throw new ConfigurationException(message: $@"Failed to save file. >> {fileName}", innerException: e);
            }
        }

        protected abstract void OnLoad(Stream stream, IConfiguration config, IConfigurationPropertyValueConverter valueConverter);

        protected abstract void OnSave(Stream stream, IConfiguration config, IConfigurationPropertyValueConverter valueConverter);
    }
}
