/*
 * Runs a WPF application's startup and shutdown around hooks that a derived class overrides. The
 * instance constructor builds named mutexes from the MultipleStartupPreventionAttribute entries on
 * the concrete class. OnStartup tries to take those mutexes and may stop with exit code -1 if
 * another process holds one. Otherwise Startup lets the derived OnConfigure fill a
 * StartupConfiguration and copies its values into static properties. It then loads configuration,
 * string and image resources and logging into that configuration's service container, calls
 * OnConfigureService, publishes the container, shows the main window and finally calls the derived
 * OnStartup. OnExit lets the derived class adjust the exit code, saves the configuration on code
 * 0, and disposes the container and the mutexes.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.IO;
using System.Windows;
using AppFramework.ComponentModel;
using AppFramework.Configuration;
using AppFramework.Collections;
using AppFramework.Logging;
using AppFramework.Wpf.Collections;
using AppFramework.Wpf.UI.Markup;
using AppFramework.Wpf.Mvvm.Service;

namespace AppFramework.Wpf.Application
{
    /// <summary>
    /// アプリケーションの基本クラスです。
    /// </summary>
    public abstract class ApplicationBase : System.Windows.Application
    {
        /// <summary>
        /// Named mutexes built in the constructor; IsMultipleStartup takes ownership of them, and
        /// OnExit disposes them and sets the field to null.
        /// </summary>
        private Mutex[] _mutexs; // 複数起動チェック用Mutex
        /// <summary>
        /// Copied from StartupConfiguration.OutputConfigurationFile. When it is non-empty, the
        /// configuration is written at startup if the file does not exist yet, and again at exit
        /// when the exit code is 0.
        /// </summary>
        private string _outAppConfigFile; // アプリケーション設定ファイル出力先

        /// <summary>
        /// サービスコンテナを取得します。
        /// </summary>
        public static IServiceContainer ServiceContainer { get; private set; }

        /// <summary>
        /// アプリケーション ID を取得します。
        /// </summary>
        /// <seealso cref="StartupConfiguration.SetAppID"/>
        public static string AppID { get; private set; }

        /// <summary>
        /// アプリケーション名を取得します。
        /// </summary>
        /// <seealso cref="StartupConfiguration.SetAppName"/>
        public static string AppName { get; private set; }

        /// <summary>
        /// アプリケーションバージョンを取得します。
        /// </summary>
        /// <seealso cref="StartupConfiguration.SetAppVersion"/>
        public static string AppVersion { get; private set; }

        /// <summary>
        /// アプリケーションタイトルを取得します。
        /// </summary>
        /// <seealso cref="StartupConfiguration.SetAppTitle"/>
        public static string AppTitle { get; private set; }

        /// <summary>
        /// アプリケーションベンダー名を取得します。
        /// </summary>
        /// <seealso cref="StartupConfiguration.SetAppVendorName"/>
        public static string AppVendorName { get; private set; }

        /// <summary>
        /// アプリケーション製品名を取得します。
        /// </summary>
        /// <seealso cref="StartupConfiguration.SetAppProductName"/>
        public static string AppProductName { get; private set; }

        /// <summary>
        /// アプリケーションデータ ディレクトリ名を取得します。
        /// </summary>
        /// <seealso cref="StartupConfiguration.SetAppDataDirectoryName"/>
        public static string AppDataDirectoryName { get; private set; }

        /// <summary>
        /// アプリケーションのディレクトリパスを取得します。
        /// </summary>
        public static string AppDirectory { get; }

        /// <summary>
        /// アプリケーションのローカルデータ ディレクトリパスを取得します。
        /// </summary>
        public static string AppLocalDataDirectory { get; private set; }

        /// <summary>
        /// アプリケーションのローミングデータ ディレクトリパスを取得します。
        /// </summary>
        public static string AppRoamingDataDirectory { get; private set; }

        /// <summary>
        /// アプリケーションの共有ディレクトリパスを取得します。
        /// </summary>
        public static string AppCommonDataDirectory { get; private set; }

        // 静的コンストラクタ
        static ApplicationBase()
        {
            // AppDirectory has only a getter, so this static constructor is the one place it can
            // be set, and it is fixed before any instance exists.
            AppDirectory = AppContext.BaseDirectory;
            // Registered in the static constructor so the handler is in place before any instance
            // or derived startup code needs an assembly that must come from embedded resources.
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
        }

        // コンストラクタ
        public ApplicationBase()
        {
            // Created in the constructor so the mutexes exist before OnStartup checks them; an
            // empty array means no prevention ID was configured.
            _mutexs = CreateMultipleStartupCheckMutex();
        }

        /// <summary>
        /// アプリケーションの起動設定を構成します。
        /// </summary>
        /// <param name="config">起動設定</param>
        protected abstract void OnConfigure(StartupConfiguration config);

        // アセンブリ解決
        // ※外部リソースに dll が含まれてるため。
        private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            // Resources are searched in the assembly that contains this class, not in the entry
            // assembly.
            Assembly targetAssembly = Assembly.GetExecutingAssembly();
            AssemblyName assemblyName = new AssemblyName(args.Name);

            try
            {
                string resourceName = targetAssembly.GetName().Name + ".Resource." + assemblyName.Name + ".dll";
                using (var stream = targetAssembly.GetManifestResourceStream(resourceName))
                {
                    // Returning null tells the runtime that this handler cannot supply the
                    // assembly, so the normal resolution failure follows.
                    if (stream == null) { return null; }

                    byte[] rawAssembly = new byte[stream.Length];
                    stream.Read(rawAssembly, 0, rawAssembly.Length);

                    // The assembly is loaded from a byte array, so it has no file location on
                    // disk.
                    return Assembly.Load(rawAssembly);
                }
            }
            catch (Exception)
            {
                // リソースのバグか何かで伏せるため例外を潰しnullを返す
            }

            // Reached when no stream was found or when loading threw; either way the request is
            // reported as unresolved instead of raising an exception.
            return null;
        }

        // 起動イベントハンドラ
        protected sealed override void OnStartup(StartupEventArgs e)
        {
            // 未ハンドルの例外発生イベントハンドラ登録
            AppDomain.CurrentDomain.UnhandledException +=
                (sender, ex) => HandleException(ex.ExceptionObject as Exception);

            // Catches failures in the duplicate-start check and in OnMultipleStartupPrevented.
            // Startup catches its own exceptions and reports them only through its return value
            // and exitCode.
            try
            {
                // 多重起動チェック
                bool? isMultipleStartup = IsMultipleStartup();
                // A null result (no mutexes) and a false result both continue. Only true asks the
                // derived class, and a false answer from it lets startup go ahead while the other
                // instance is still running.
                if (isMultipleStartup == true && OnMultipleStartupPrevented())
                {
                    // A prevented duplicate start always ends with exit code -1, and Startup is
                    // never reached.
                    Shutdown(-1);
                    return;
                }

                // 起動処理実行
                int exitCode = 0;
                // exitCode stays 0 unless Startup sets it. On success the application keeps
                // running with the main window that Startup has shown.
                bool succeeded = Startup(new CommandLine(e.Args), ref exitCode);
                if (!succeeded)
                {
                    // The code comes from an AppStartupException, is -1 for any other exception,
                    // or is whatever the derived OnStartup set before it returned false.
                    Shutdown(exitCode);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        // 終了イベントハンドラ
        protected sealed override void OnExit(ExitEventArgs e)
        {
            // The derived OnExit runs first, because the code it returns decides whether the
            // configuration is saved below.
            e.ApplicationExitCode = OnExit(e.ApplicationExitCode);

            // アプリケーション設定ファイルを出力する
            if (e.ApplicationExitCode == 0 && !string.IsNullOrEmpty(_outAppConfigFile))
            {
                // Saved only when the final code is 0, so a failed or prevented start does not
                // write the file unless the derived OnExit returned 0.
                SaveConfiguration(_outAppConfigFile);
            }

            // サービスコンテナを破棄する
            (ServiceContainer as IDisposable)?.Dispose();

            // MutexResourceを破棄する
            if (_mutexs != null)
            {
                // Disposes each mutex this instance created, whether or not ownership was taken.
                foreach (Mutex m in _mutexs)
                {
                    m.Dispose();
                }
                // Setting the field to null makes any later pass through this block a no-op.
                _mutexs = null;
            }
        }

        /// <summary>
        /// 複数起動が防止された時の挙動を制御します。
        /// </summary>
        /// <returns>true の場合は、起動を行わず終了コード-1で終了します。
        /// false の場合は、起動処理を行います。</returns>
        protected virtual bool OnMultipleStartupPrevented()
        {
            // By default every duplicate start ends the new process with code -1.
            return true;
        }

        /// <summary>
        /// サービスコンテナにサービスを構成します。
        /// </summary>
        /// <param name="services">サービスコレクション</param>
        protected virtual void OnConfigureService(IServiceContainer services)
        {
        }

        /// <summary>
        /// アプリケーションの開始処理を行います。
        /// </summary>
        /// <param name="cmdLine">コマンドライン</param>
        /// <param name="exitCode">終了コード</param>
        /// <returns>起動に成功した場合は true、失敗した場合は false を返します。</returns>
        /// <remarks>
        /// 起動失敗時は「exitCode」に終了コードを設定し、falseを返します。
        /// </remarks>
        protected virtual bool OnStartup(CommandLine cmdLine, ref int exitCode)
        {
            // The default accepts every start and leaves exitCode unchanged.
            return true;
        }

        /// <summary>
        /// アプリケーションの終了処理を行います。
        /// </summary>
        /// <param name="exitCode">終了コード</param>
        /// <returns>終了コード</returns>
        protected virtual int OnExit(int exitCode)
        {
            // The default passes the exit code through unchanged.
            return exitCode;
        }

        // アプリケーションの起動処理
        private bool Startup(CommandLine cmdLine, ref int exitCode)
        {
            // Any exception in the steps below ends in a false return with an exit code, instead
            // of propagating to OnStartup.
            try
            {
                StartupConfiguration config;
                // Stays null unless input configuration files were given. In that case the
                // resource and logging callbacks receive null as their second argument.
                IConfiguration appConfig = null;
                IStringResourceContainer strContainer;
                IImageResourceContainer imgContainer;

                // 起動設定構成
                config = new StartupConfiguration(cmdLine);
                // The derived configuration runs before any value is read from config, so its Set
                // and Use calls decide everything used below.
                OnConfigure(config);

                // アプリケーションプロパティの登録
                AppID = config.AppID;
                // Copied once. AppTitle, AppDataDirectoryName and the three data paths are
                // computed by StartupConfiguration at this moment, so later changes to config do
                // not reach these statics.
                AppName = config.AppName;
                AppVersion = config.AppVersion;
                AppTitle = config.AppTitle;
                AppVendorName = config.AppVendorName;
                AppProductName = config.AppProductName;
                AppDataDirectoryName = config.AppDataDirectoryName;
                AppLocalDataDirectory = config.AppLocalDataDirectory;
                AppRoamingDataDirectory = config.AppRoamingDataDirectory;
                AppCommonDataDirectory = config.AppCommonDataDirectory;

                _outAppConfigFile = config.OutputConfigurationFile;

                // アプリケーション設定の読み込みと登録
                if (config.InputConfigurationFiles?.Count > 0)
                {
                    // Missing files are skipped inside LoadConfiguration, and any load error
                    // surfaces as an AppStartupException with code -1.
                    appConfig = LoadConfiguration(config.InputConfigurationFiles.ToArray());
                    config.ServiceContainer.Register<IConfiguration>(appConfig, overwrite: false);
                }

                // 文字列リソースの読み込みと登録
                if (config.StringResourceConfigAction != null)
                {
                    var resourceConfig = new StringResourceConfiguration();
                    // The callback sets LocaleID, IsEmbedded, DirectoryPath and FileName. Any
                    // property it leaves alone keeps its default: 0, false, null and null.
                    config.StringResourceConfigAction(resourceConfig, appConfig);

                    // A null or empty FileName throws before LoadStringResource's try block. The
                    // generic catch below still turns it into exit code -1.
                    strContainer = LoadStringResource(resourceConfig.DirectoryPath, resourceConfig.FileName, resourceConfig.LocaleID, resourceConfig.IsEmbedded);
                    if (strContainer != null)
                        config.ServiceContainer.Register<IStringResourceContainer>(strContainer, overwrite: false);
                }

                // 画像リソースの読み込みと登録
                if (config.ImageResourceConfigAction != null)
                {
                    var resourceConfig = new ImageResourceConfiguration();
                    // Same pattern as the string resources: the callback fills DirectoryPath and
                    // IsEmbedded, with null and false as defaults.
                    config.ImageResourceConfigAction(resourceConfig, appConfig);

                    // A null path, or a missing directory when the images are not embedded, throws
                    // and ends startup with code -1.
                    imgContainer = InitializeImageResource(resourceConfig.DirectoryPath, resourceConfig.IsEmbedded);
                    if (imgContainer != null)
                        config.ServiceContainer.Register<IImageResourceContainer>(imgContainer, overwrite: false);
                }

                // ログ管理の読み込みと登録
                ILogManager logManager = new LogManager();
                // A LogManager is created and registered even when no logging callback was given;
                // it simply stays unconfigured in that case.
                if (config.LoggingConfigAction != null)
                {
                    config.LoggingConfigAction(logManager, appConfig);
                }
                config.ServiceContainer.Register<ILogManager>(logManager, overwrite: false);

                // サービスの構成
                OnConfigureService(config.ServiceContainer);
                // Published only after OnConfigureService. SaveConfiguration reads this static, so
                // it must not run before this line.
                ServiceContainer = config.ServiceContainer;

                // アプリケーション設定ファイルを出力するか
                if (!string.IsNullOrEmpty(_outAppConfigFile) && !File.Exists(_outAppConfigFile))
                {
                    // Writes an initial file only when none exists; an existing file is rewritten
                    // at exit instead.
                    SaveConfiguration(_outAppConfigFile);
                }

                // メイン ウィンドウの初期化と表示
                if (config.MainWindowType != null)
                {
                    object viewModel = null;
                    // Without a view model type, the window gets a null data context.
                    if (config.MainWindowViewModelType != null)
                    {
                        // The view model is created through the container after every registration
                        // above, including those from OnConfigureService.
                        viewModel = config.ServiceContainer.CreateInstance<object>(config.MainWindowViewModelType);
                    }

                    // The main window is created with no owner and shown immediately, before the
                    // derived OnStartup runs.
                    var window = WindowService.CreateWindow(config.MainWindowType, owner: null, dataContext: viewModel);
                    window.Show();
                }

                // 派生クラスのアプリケーション開始処理を行う 
                return OnStartup(cmdLine, ref exitCode);
            }
            catch (AppStartupException ex)
            {
                // The exception's own ExitCode becomes the process exit code, for example -1 from
                // the resource and configuration loaders.
                exitCode = ex.ExitCode;
                return false;
            }
            catch (Exception)
            {
                // Any other failure, such as an ArgumentException thrown by a Set method in
                // OnConfigure, gives exit code -1.
                exitCode = -1;
                return false;
            }
        }

        // 複数起動チェック用Mutexの作成
        private Mutex[] CreateMultipleStartupCheckMutex()
        {
            var mutexs = new List<Mutex>();

            // Because inherit is false, only attributes declared directly on the concrete class
            // count. Each attribute with a usable ID adds one mutex.
            foreach (MultipleStartupPreventionAttribute attribute
                in this.GetType().GetCustomAttributes<MultipleStartupPreventionAttribute>(false))
            {
                // 起動防止IDが設定されていない 属性は無視
                if (string.IsNullOrWhiteSpace(attribute.PreventionID))
                {
                    continue;
                }

                // Mutex 作成
                mutexs.Add(new Mutex(false, attribute.PreventionID));
            }

            // The result is an empty array, never null, when no attribute qualifies.
            return mutexs.ToArray();
        }

        // 複数起動か判定する
        // ※2つ以上のプロセスが一致したMutexを保持していたら複数起動とする
        private bool? IsMultipleStartup()
        {
            // Mutexが1つも作成されていない場合はnullを返す
            if (_mutexs == null || _mutexs.Length == 0)
            {
                // null means "no check configured" and is kept distinct from false, which means
                // "checked and not a duplicate".
                return null;
            }

            foreach (Mutex m in _mutexs)
            {
                // A zero timeout tries to take ownership without waiting, and failure means
                // another process already owns that name. Mutexes taken before a failure stay
                // owned until OnExit disposes them.
                if (!m.WaitOne(0, false))
                {
                    // One held name is enough. With IDs A and B, another process owning only B
                    // still makes this start a duplicate.
                    return true;
                }
            }

            // This process now owns every mutex, so a later start with the same IDs finds them
            // taken.
            return false;
        }

        // 例外をハンドリングする
        private void HandleException(Exception e)
        {
            // e is null when the unhandled exception object is not an Exception, and then only the
            // fixed text is shown.
            string message = "An unhandled exception occurred, and the application is terminating.";
            if (e != null)
            {
                message += "\n\n(" + e.Message + ")";
            }

            MessageBox.Show(message, "Exception", MessageBoxButton.OK, MessageBoxImage.Error);
            // Ends the process with code 1 right after the dialog, whatever exit code was set
            // before.
            Environment.Exit(1);
        }

        // アプリケーション設定の読み込み
        private IConfiguration LoadConfiguration(string[] fileNames)
        {
            try
            {
                var appConfig = new AppFramework.Configuration.Configuration();                

                var loader = new JsonConfigurationLoader();
                foreach (var fileName in fileNames)
                {
                    // Files that do not exist are skipped without an error, so if no listed file
                    // exists the result is an empty configuration.
                    if (File.Exists(fileName))
                    {
                        // Files are loaded in array order into the same Configuration object.
                        loader.Load(fileName, appConfig);
                    }
                }

                return appConfig;
            }
            catch (Exception ex)
            {
                // Wraps any loader failure so that Startup reports exit code -1, with the original
                // kept as the inner exception.
                throw new AppStartupException(-1, "Failed to load configuration file.", ex);
            }
        }

        // アプリケーション設定の保存
        private bool SaveConfiguration(string fileName)
        {
            try
            {
                var loader = new JsonConfigurationLoader();
                var configs = ServiceContainer.GetInstance<IConfiguration>();
                // Nothing is written when the container gives no configuration.
                if (configs == null) return false;
                // 保存
                loader.Save(fileName, configs);
                return true;
            }
            catch (Exception e)
            {
                // A save error is logged rather than thrown. Without a log manager or logger, the
                // error is dropped and false is returned.
                ILogManager logManager = ServiceContainer.GetInstance<ILogManager>();
                if (logManager == null) return false;
                ILogger logger = logManager.GetLogger(this);
                if (logger == null) return false;
                logger.Error("Failed to save configuration file.(" + e.Message + ") -> " + fileName);
                return false;
            }
        }

        // 文字列リソースの読み込み
        private IStringResourceContainer LoadStringResource(string dirPath, string fileName, int lcid, bool isEmbedded)
        {
            // Null is checked first and gives ArgumentNullException; empty gives
            // ArgumentException. Both are thrown outside the try block, so they are not wrapped in
            // AppStartupException.
            if (fileName == null)
                throw new ArgumentNullException(nameof(fileName), "File name cannot be null.");
            if (string.IsNullOrEmpty(fileName))
                throw new ArgumentException("File name is invalid.", nameof(fileName));

            try
            {
                // ロケール文字列リソースを文字列リソースコンテナに作成
                var container = new StringResourceContainer();
                var loader = new JsonStringResourceLoader();
                if (isEmbedded)
                {
                    // Embedded resources are read from the entry assembly, unlike the
                    // AssemblyResolve handler, which reads from this class's assembly.
                    loader.Load(Assembly.GetEntryAssembly(), dirPath, fileName, container, lcid);
                }
                else
                {
                    // Path.Combine throws on a null DirectoryPath, and the catch below turns that
                    // into an AppStartupException with code -1.
                    loader.Load(Path.Combine(dirPath, fileName), container, lcid);
                }

                // ローカリゼーションキャッシュを登録
                StringResourceExtension.Container = container;

                // The same container instance has been stored in the static
                // StringResourceExtension.Container and is what Startup registers, so a second
                // load would replace the static reference.
                return container;
            }
            catch (Exception ex)
            {
                throw new AppStartupException(-1, "Failed to load string resource.", ex);
            }
        }

        private IImageResourceContainer InitializeImageResource(string resourcePath, bool isEmbedded)
        {
            if (resourcePath == null)
            {
                throw new ArgumentNullException(nameof(resourcePath), "File name cannot be null.");
            }
            // The directory is checked only for file-based images. Embedded images skip the check,
            // so a path that does not exist is accepted when IsEmbedded is true.
            if (!isEmbedded && !Directory.Exists(resourcePath))
            {
                throw new DirectoryNotFoundException("Directory not found. -> " + resourcePath);
            }

            try
            {
                // 画像初期化
                var container = new ImageResourceContainer
                {
                    RootPath = resourcePath,
                    IsEmbedded = isEmbedded
                };
                // The static property is set to the same instance that Startup registers in the
                // service container.
                ImageResourceExtension.Container = container;

                return container;
            }
            catch (Exception ex)
            {
                throw new AppStartupException(-1, "Failed to load image resource.", ex);
            }
        }

        // アプリケーション ローカルデータ ディレクトリを作成する
        public static string CreateAppLocalDataDirectory()
        {
            // AppLocalDataDirectory is null until Startup has run. In that case Directory.Exists
            // returns false and CreateDirectory throws ArgumentNullException.
            string dirPath = AppLocalDataDirectory;
            if (!Directory.Exists(dirPath))
            {
                // CreateDirectory also creates missing parent folders, so with the default name it
                // can create both the vendor folder and the product folder inside it.
                Directory.CreateDirectory(dirPath);
            }
            return dirPath;
        }

        // アプリケーション ローミングデータ ディレクトリを作成する
        public static string CreateAppRoamingDataDirectory()
        {
            // Same rule as the local directory: the path is null until Startup has set it.
            string dirPath = AppRoamingDataDirectory;
            if (!Directory.Exists(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }
            return dirPath;
        }

        // アプリケーション 共有データディレクトリを作成する
        public static string CreateAppCommonDataDirectory()
        {
            // Same rule as the local directory; under the common data folder the caller may also
            // need write permission.
            string dirPath = AppCommonDataDirectory;
            if (!Directory.Exists(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }
            return dirPath;
        }
    }
}
