/*
 * Backs the log tab. As a log sink it receives each written entry, numbers it, and appends it to
 * Logs on the UI dispatcher. When auto-scroll is on, it then asks the list view service to show
 * the newest row. Logs are cleared by a command that is enabled only while the list has entries.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using AppFramework.Logging;
using AppFramework.Wpf.Mvvm;
using AppFramework.Wpf.Threading;

namespace OscilloScope.View
{
    /// <summary>
    /// ログタブのView Model
    /// </summary>
    public class LogPanelViewModel : ViewModelBase, ILogSink
    {
        /// <summary>
        /// 最後に追加したログの番号
        /// </summary>
        private int _lastLogNumber;

        /// <summary>
        /// ログ一覧
        /// </summary>
        public ObservableCollection<LogItemViewModel> Logs { get; } = new();

        /// <summary>
        /// 選択中のインデックス
        /// </summary>
        private int _selectedLogIndex = -1;

        /// <summary>
        /// 新規ログ出力時の自動スクロール状態
        /// </summary>
        private bool _isLogAutoScrollEnabled = true;

        /// <summary>
        /// 初期化
        /// </summary>
        public LogPanelViewModel()
        {
        }

        /// <summary>
        /// Visible/Hidden状態
        /// </summary>
        public bool IsVisible { get; set; }

        /// <summary>
        /// 選択中のインデックス
        /// </summary>
        public int SelectedLogIndex
        {
            // Starts at -1, meaning no row is selected.
            get => _selectedLogIndex;
            set => SetProperty(ref _selectedLogIndex, value);
        }

        /// <summary>
        /// 新規ログ出力時の自動スクロール状態
        /// </summary>
        public bool IsLogAutoScrollEnabled
        {
            get => _isLogAutoScrollEnabled;
            set => SetProperty(ref _isLogAutoScrollEnabled, value);
        }

        /// <summary>
        /// ログを番号付きで一覧に追加し、自動スクロールが有効なら末尾を表示する
        /// </summary>
        public void Write(LogLevel level, DateTimeOffset timestamp, string source, string content)
        {
            // 一覧はUIスレッドでのみ変更する
            Dispatcher.InvokeOn(() =>
            {
                // The counter is pre-incremented inside the dispatched action, so the first entry
                // is number 1. Clearing does not reset it, so numbering continues after a clear.
                Logs.Add(new LogItemViewModel(++_lastLogNumber, level, timestamp, source, content));
                if (IsLogAutoScrollEnabled)
                {
                    // If no list view service is found, the call is skipped and the entry is still
                    // added.
                    GetService<ILogListViewService>()?.ScrollLastItem();
                }
            });
        }

        /// <summary>
        /// ログをクリアするコマンド
        /// </summary>
        public ICommand LogClearCommand
        {
            // A new command object is built on every read of this property.
            get => new DelegateCommand(
                () =>
                {
                    Logs.Clear();
                },
                () =>
                {
                    // ログを持たない時に実行しても意味なし
                    if (Logs.Count == 0) { return false; }
                    return true;
                });
        }
    }
}
