/*
 * Collects the settings that a derived application supplies in OnConfigure, before ApplicationBase
 * reads them during startup. The constructor fills ID, name, vendor and product from the entry
 * assembly's attributes, and the version from the executable's file version. The Set methods
 * override these values after rejecting null or empty input. The title, the data directory name
 * and the data paths are computed on each read from the current values. The Use methods store file
 * names and callbacks that ApplicationBase invokes later with the loaded configuration. The
 * internal service container is the one ApplicationBase fills and publishes.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Diagnostics;
using System.IO;
using System.Windows;
using AppFramework.ComponentModel;
using AppFramework.Configuration;
using AppFramework.Logging;

namespace AppFramework.Wpf.Application
{
    /// <summary>
    /// アプリケーションの起動設定を構成するメソッドを公開します。
    /// </summary>
    public class StartupConfiguration
    {
        /// <summary>
        /// null means the title is derived from the name and version.
        /// </summary>
        private string _appTitle;
        /// <summary>
        /// null means the name is derived from the vendor and product names.
        /// </summary>
        private string _appDataDirName;

        /// <summary>
        /// A new container is created for each configuration; ApplicationBase registers services
        /// into it and then exposes it as its static ServiceContainer.
        /// </summary>
        internal IServiceContainer ServiceContainer { get; } = new ServiceContainer();
        /// <summary>
        /// Grows with each UseAppConfiguration call, whereas OutputConfigurationFile is replaced by
        /// the last call.
        /// </summary>
        internal List<string> InputConfigurationFiles { get; } = new List<string>();

        /// <summary>
        /// The defaults are read here, so they can be null when the entry assembly lacks the
        /// matching attribute.
        /// </summary>
        internal StartupConfiguration(CommandLine cmdLine)
        {
            CommandLine = cmdLine;
            AppID = GetDefaultAppID();
            AppName = GetDefaultAppName();
            AppVersion = GetDefaultAppVersion();
            AppVendorName = GetDefaultAppVendorName();
            AppProductName = GetDefaultAppProductName();
        }

        /// <summary>
        /// コマンドラインを取得します。
        /// </summary>
        public CommandLine CommandLine { get; }

        /// <summary>
        /// アプリケーション ID を取得します。
        /// </summary>
        public string AppID { get; private set; }

        /// <summary>
        /// アプリケーション名を取得します。
        /// </summary>
        public string AppName { get; private set; }

        /// <summary>
        /// アプリケーションバージョンを取得します。
        /// </summary>
        public string AppVersion { get; private set; }

        /// <summary>
        /// アプリケーションタイトルを取得します。
        /// </summary>
        public string AppTitle {
            // For example, name "Viewer" and version "1.2.3" give "Viewer Ver.1.2.3". A null name
            // gives " Ver.1.2.3".
            get { return _appTitle ?? (AppName + " Ver." + AppVersion); }
        }

        /// <summary>
        /// アプリケーションベンダー名を取得します。
        /// </summary>
        public string AppVendorName { get; private set; }

        /// <summary>
        /// アプリケーション製品名を取得します。
        /// </summary>
        public string AppProductName { get; private set; }

        /// <summary>
        /// アプリケーションデータ ディレクトリ名を取得します。
        /// </summary>
        public string AppDataDirectoryName {
            // For example, vendor "V" and product "P" give "V\P" on Windows. If either name is
            // null and no directory name was set, Path.Combine throws, which fails startup with
            // code -1.
            get { return _appDataDirName ?? Path.Combine(AppVendorName, AppProductName); }
        }

        /// <summary>
        /// アプリケーションのディレクトリパスを取得します。
        /// </summary>
        public string AppDirectory {
            // Reads the same base directory that ApplicationBase.AppDirectory holds.
            get { return AppContext.BaseDirectory; }
        }

        /// <summary>
        /// アプリケーションのローカルデータ ディレクトリパスを取得します。
        /// </summary>
        public string AppLocalDataDirectory {
            get {
                // The per-user local application data folder joined with AppDataDirectoryName.
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), AppDataDirectoryName);
            }
        }

        /// <summary>
        /// アプリケーションのローミングデータ ディレクトリパスを取得します。
        /// </summary>
        public string AppRoamingDataDirectory {
            get {
                // The per-user roaming application data folder joined with AppDataDirectoryName.
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), AppDataDirectoryName);
            }
        }

        /// <summary>
        /// アプリケーションの共有ディレクトリパスを取得します。
        /// </summary>
        public string AppCommonDataDirectory {
            get {
                // The all-users application data folder joined with AppDataDirectoryName.
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), AppDataDirectoryName);
            }
        }        

        // アプリケーション構成ファイル出力先
        internal string OutputConfigurationFile { get; private set; } = null;

        // アプリケーション文字列リソース構成メソッド
        internal Action<StringResourceConfiguration, IConfiguration> StringResourceConfigAction { get; private set; } = null;

        // アプリケーション画像リソース構成メソッド
        internal Action<ImageResourceConfiguration, IConfiguration> ImageResourceConfigAction { get; private set; } = null;

        // アプリケーション ログ 構成メソッド
        internal Action<ILogManager, IConfiguration> LoggingConfigAction { get; private set; } = null;

        // アプリケーション メインウィンドウ
        internal Type MainWindowType { get; private set; } = null;
        /// <summary>
        /// May be null even when MainWindowType is set, in which case the window gets no data
        /// context.
        /// </summary>
        internal Type MainWindowViewModelType { get; private set; } = null;


        /// <summary>
        /// アプリケーション ID を設定します。
        /// </summary>
        /// <param name="id">アプリケーション ID</param>
        public void SetAppID(string id)
        {
            // The default may be null, but an explicit ID must be non-null and non-empty; the same
            // rule applies to name, version, vendor and product.
            if (id == null) throw new ArgumentNullException(nameof(id), "Application ID cannot be null.");
            if (id.Length == 0) throw new ArgumentException("Application ID is invalid.", nameof(id));
            AppID = id;
        }

        /// <summary>
        /// アプリケーション名を設定します。
        /// </summary>
        /// <param name="name">アプリケーション名</param>
        public void SetAppName(string name)
        {
            if (name == null) throw new ArgumentNullException(nameof(name), "Application name cannot be null.");
            if (name.Length == 0) throw new ArgumentException("Application name is invalid.", nameof(name));
            AppName = name;
        }

        /// <summary>
        /// アプリケーションバージョンを設定します。
        /// </summary>
        /// <param name="version">アプリケーションバージョン</param>
        public void SetAppVersion(string version)
        {
            if (version == null) throw new ArgumentNullException(nameof(version), "Application version cannot be null.");
            if (version.Length == 0) throw new ArgumentException("Application version is invalid.", nameof(version));
            AppVersion = version;
        }

        /// <summary>
        /// アプリケーションタイトルを設定します。
        /// </summary>
        /// <param name="title">アプリケーションタイトル</param>
        public void SetAppTitle(string title)
        {
            // Unlike the other setters, null is allowed here and restores the derived title; only
            // an empty string is rejected.
            if (title != null && title.Length == 0) throw new ArgumentException("Application title is invalid.", nameof(title));
            _appTitle = title;
        }

        /// <summary>
        /// アプリケーションベンダー名を設定します。
        /// </summary>
        /// <param name="name">アプリケーションベンダー名</param>
        public void SetAppVendorName(string name)
        {
            if (name == null) throw new ArgumentNullException(nameof(name), "Application vendor name cannot be null.");
            if (name.Length == 0) throw new ArgumentException("Application vendor name is invalid.", nameof(name));
            AppVendorName = name;
        }

        /// <summary>
        /// アプリケーション製品名を設定します。
        /// </summary>
        /// <param name="name">アプリケーション製品名</param>
        public void SetAppProductName(string name)
        {
            if (name == null) throw new ArgumentNullException(nameof(name), "Application product name cannot be null.");
            if (name.Length == 0) throw new ArgumentException("Application product name is invalid.", nameof(name));
            AppProductName = name;
        }

        /// <summary>
        /// アプリケーションデータ ディレクトリ名を設定します。
        /// </summary>
        /// <param name="name">アプリケーションデータ ディレクトリ名</param>
        public void SetAppDataDirectoryName(string name)
        {
            // null restores the vendor and product default; an empty string is rejected.
            if (name != null && name.Length == 0) throw new ArgumentException("Application data directory name is invalid.", nameof(name));
            _appDataDirName = name;
        }

        /// <summary>
        /// アプリケーションメインウィンドウを設定します。
        /// </summary>
        /// <param name="windowType">Window型</param>
        /// <param name="viewModelType">DataContextの型が設定されるviewModel</param>
        public void SetMainWindow(Type windowType, Type viewModelType)
        {
            if (windowType == null) throw new ArgumentNullException(nameof(windowType), "Main window type cannot be null.");
            // Accepts Window itself or any subclass. viewModelType is not checked and may be null.
            if (!typeof(Window).IsAssignableFrom(windowType))
                throw new ArgumentException("Main window type is not a subclass of System.Windows.Window.", nameof(windowType));

            MainWindowType = windowType;
            MainWindowViewModelType = viewModelType;
        }

        /// <summary>
        /// アプリケーション構成を使用します。
        /// </summary>
        /// <param name="inputFileNames">入力ファイル名</param>
        /// <param name="outputFileName">出力ファイル名 (nullの場合は、出力しない)</param>
        public void UseAppConfiguration(string[] inputFileNames, string outputFileName)
        {
            if (inputFileNames == null) throw new ArgumentNullException(nameof(inputFileNames), "Input application configuration file names cannot be null.");
            foreach (var fileName in inputFileNames)
            {
                // Every name is validated before any is added, so a bad entry leaves the list
                // unchanged.
                if (fileName == null) throw new ArgumentNullException("inputFileName", "Input application configuration file name cannot be null.");
                if (fileName.Length == 0) throw new ArgumentException("Input application configuration file name is invalid.", "inputFileName");
            }
            // null disables writing the file; an empty string is rejected.
            if (outputFileName != null && outputFileName.Length == 0) throw new ArgumentException("Output application configuration file name is invalid.", nameof(outputFileName));

            // Appended, so the files from repeated calls are all loaded, in call order.
            InputConfigurationFiles.AddRange(inputFileNames);
            OutputConfigurationFile = outputFileName;
        }

        /// <summary>
        /// アプリケーション文字列リソースの構成を行います。
        /// </summary>
        /// <param name="configure">文字列リソース構成で使用するメソッド</param>
        public void UseStringResource(Action<StringResourceConfiguration, IConfiguration> configure)
        {
            // The last call wins, and passing null turns string resources off; the same holds for
            // the image and logging callbacks.
            StringResourceConfigAction = configure;
        }

        /// <summary>
        /// アプリケーション画像リソースの構成を行います。
        /// </summary>
        /// <param name="configure">画像リソース構成で使用するメソッド</param>
        public void UseImageResource(Action<ImageResourceConfiguration, IConfiguration> configure)
        {
            ImageResourceConfigAction = configure;
        }

        /// <summary>
        /// ロギングを使用します。
        /// </summary>
        /// <param name="configure">ロギング構成で使用するメソッド</param>
        public void UseLogging(Action<ILogManager, IConfiguration> configure)
        {
            LoggingConfigAction = configure;
        }

        // アセンブリからアプリケーションIDを取得
        private string GetDefaultAppID()
        {
            // Only the first attribute found is used. A missing attribute gives null, which
            // SetAppID can replace.
            var attributes = new List<AssemblyTitleAttribute>(Assembly.GetEntryAssembly().GetCustomAttributes<AssemblyTitleAttribute>());
            if (attributes.Count == 0)
            {
                return null;
            }
            else
            {
                return attributes[0].Title;
            }
        }

        // アセンブリからアプリケーション名を取得
        private string GetDefaultAppName()
        {
            // The assembly description serves as the default application name.
            var attributes = new List<AssemblyDescriptionAttribute>(Assembly.GetEntryAssembly().GetCustomAttributes<AssemblyDescriptionAttribute>());
            if (attributes.Count == 0)
            {
                return null;
            }
            else
            {
                return attributes[0].Description;
            }
        }

        // アセンブリからアプリケーションバージョンを取得
        private string GetDefaultAppVersion()
        {
            try
            {
                FileVersionInfo assemblyVersion = FileVersionInfo.GetVersionInfo(Environment.GetCommandLineArgs()[0]);
                // ビルドバージョンのみ取得
                return string.Format("{0}.{1}.{2}", assemblyVersion.FileMajorPart, assemblyVersion.FileMinorPart, assemblyVersion.FileBuildPart);
            }
            catch (Exception)
            {
                // Any failure leaves the version null, so the default title then ends in " Ver.".
                return null;
            }

        }

        // アセンブリからアプリケーションベンダー名を取得
        private string GetDefaultAppVendorName()
        {
            // The company attribute supplies the default vendor, which is part of the default data
            // directory name.
            var attributes = new List<AssemblyCompanyAttribute>(Assembly.GetEntryAssembly().GetCustomAttributes<AssemblyCompanyAttribute>());
            if (attributes.Count == 0)
            {
                return null;
            }
            else
            {
                return attributes[0].Company;
            }
        }

        // アセンブリからアプリケーション製品名を取得
        private string GetDefaultAppProductName()
        {
            // The product attribute supplies the default product name, which is part of the
            // default data directory name.
            var attributes = new List<AssemblyProductAttribute>(Assembly.GetEntryAssembly().GetCustomAttributes<AssemblyProductAttribute>());
            if (attributes.Count == 0)
            {
                return null;
            }
            else
            {
                return attributes[0].Product;
            }
        }
    }
}
