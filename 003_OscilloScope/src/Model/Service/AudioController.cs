/*
 * Holds a logger taken from the supplied log manager at construction. Beyond that it keeps no
 * state, and IAudioController adds no members.
 */
using AppFramework;
using AppFramework.Logging;

namespace OscilloScope.Model.Service
{
    /// <summary>
    /// オーディオ機器と相互作用するサービス機能を提供する。
    /// </summary>
    public class AudioController : DisposableObject, IAudioController
    {
        #region Field
        /// <summary>
        /// ロガー。
        /// </summary>
        /// <date>2023/02/23</date>
        private readonly ILogger _logger;
        #endregion

        #region Constructor
        /// <summary>
        /// オーディオコントローラのインスタンスを生成する。
        /// </summary>
        /// <param name="logManager">ログマネージャ。</param>
        /// <date>2023/02/23</date>

        public AudioController(ILogManager logManager)
        {
            // A null logManager throws here.
            _logger = logManager.GetLogger(this, 0);
        }
        #endregion
    }
}
