/*
 * Configures the startup of the application. It names the files to read settings from, sets up the
 * string resources and the logging, and chooses the main window and its view model. In this file
 * Config is pointed at the loaded settings only inside the string-resource callback, so the
 * logging callback and AppController.Initialize read Config expecting that step to have run.
 */
using System.IO;
using AppFramework.Collections;
using AppFramework.ComponentModel;
using AppFramework.Logging;
using AppFramework.Wpf.Application;
using OscilloScope.Configuration;
using OscilloScope.View;
using OscilloScope.View.Resources;

namespace OscilloScope
{
    /// <summary>
    /// アプリケーションの開始処理を構成します。
    /// </summary>
    public partial class App : ApplicationBase
    {
        /// <summary>
        /// 設定ファイル名(既定値は実行ファイルの横の Settings フォルダ、利用者の値はローカルデータフォルダ)
        /// </summary>
        private const string ConfigFileName = "AppConfig.json";

        /// <summary>
        /// 文字列リソースのロケール表
        /// </summary>
        private const string StringResourceFileName = "Locales.json";

        protected override void OnConfigure(StartupConfiguration config)
        {
            // The user's file sits in the local data folder, apart from the defaults beside the
            // executable.
            string userConfigFile = Path.Combine(config.AppLocalDataDirectory, ConfigFileName);
            // The user's path appears twice: after the default file in the list of files to read,
            // and again as the second argument.
            config.UseAppConfiguration(new[] { Path.Combine(config.AppDirectory, "Settings", ConfigFileName), userConfigFile }, userConfigFile);

            config.UseStringResource((resource, appConfig) =>
            {
                // 最初に設定を読むのはここなので、設定の参照先をここで決める
                Config.Target = appConfig;
                resource.DirectoryPath = Path.Combine(config.AppDirectory, "Resources", "Strings");
                resource.FileName = StringResourceFileName;
                // The locale is read through Config only after its target was set just above.
                resource.LocaleID = Config.LocaleID;
            });

            config.UseLogging((logManager, appConfig) =>
            {
                logManager.IsOutputEnabled = Config.Log.IsOutput;
                // An integer cast to an enum is not range-checked, so a setting outside LogLevel's
                // members passes through as is.
                logManager.OutputLevel = (LogLevel)Config.Log.OutputLevel;
            });

            config.SetMainWindow(typeof(MainWindow), typeof(MainWindowViewModel));
        }

        protected override void OnConfigureService(IServiceContainer services)
        {
            // MainWindowViewModel のコンストラクタが文字列リソースを読むので、ここで設定する
            StringResource.Container = services.GetInstance<IStringResourceContainer>();

            // As a singleton, the factory runs once and the controller is initialized before it is
            // first handed out.
            services.Register<IAppController>(LifeTime.Singleton, () =>
            {
                var controller = new AppController();
                controller.Initialize();
                return controller;
            });
        }
    }
}
