/*
 * Holds one AppModel, created with the controller, and Initialize copies the configured locale
 * into it by casting the integer setting to LocaleID.
 */
using OscilloScope.Configuration;
using OscilloScope.Model;

namespace OscilloScope
{
    /// <summary>
    /// アプリケーションのコントローラです。アプリケーションのモデルを1つ保持します。
    /// </summary>
    public class AppController : IAppController
    {
        /// <summary>
        /// アプリケーションのモデルを参照取得する。
        /// </summary>
        public AppModel Model { get; } = new AppModel();

        /// <summary>
        /// 設定のロケールIDをモデルに反映します。
        /// </summary>
        public void Initialize()
        {
            Model.LocaleID = (LocaleID)Config.LocaleID;
        }
    }
}
