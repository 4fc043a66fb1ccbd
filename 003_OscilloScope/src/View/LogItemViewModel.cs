using AppFramework.Logging;
using AppFramework.Wpf.Mvvm;
using System;

namespace OscilloScope.View
{
    /// <summary>
    /// ログタブの行追加用クラス
    /// </summary>
    public class LogItemViewModel : ViewModelBase
    {
        /// <summary>
        /// 選択状態
        /// </summary>
        private bool _isSelected;

        /// <summary>
        /// ログ番号
        /// </summary>
        private int _number;

        /// <summary>
        /// ログレベル
        /// </summary>
        private LogLevel _level;

        /// <summary>
        /// タイムスタンプ
        /// </summary>
        private DateTimeOffset _timestamp;

        /// <summary>
        /// ソース
        /// </summary>
        private string _source;

        /// <summary>
        /// ログコンテンツ
        /// </summary>
        private string _content;

        /// <summary>
        /// 初期化
        /// </summary>
        public LogItemViewModel()
        {
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="num">ログ番号</param>
        /// <param name="level">ログレベル</param>
        /// <param name="timestamp">タイムスタンプ</param>
        /// <param name="source">ソース</param>
        /// <param name="content">コンテンツ</param>
        public LogItemViewModel(int num, LogLevel level, DateTimeOffset timestamp, string source, string content)
        {
            // Each assignment goes through SetProperty and raises a change notification, although
            // no view can be bound yet.
            Number = num;
            Level = level;
            Timestamp = timestamp;
            Source = source;
            Content = content;
        }

        /// <summary>
        /// 選択状態
        /// </summary>
        public bool IsSelected
        {
            // Selection state is held per row so the list can bind to it.
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        /// <summary>
        /// ログ番号
        /// </summary>
        public int Number
        {
            // The panel shows this number padded to three digits, so 7 appears as 007.
            get => _number;
            set => SetProperty(ref _number, value);
        }

        /// <summary>
        /// ログレベル
        /// </summary>
        public LogLevel Level
        {
            // The level drives both the text and the colour converters in the log panel.
            get => _level;
            set => SetProperty(ref _level, value);
        }

        /// <summary>
        /// タイムスタンプ
        /// </summary>
        public DateTimeOffset Timestamp
        {
            // The value is shown by the timestamp converter at millisecond precision.
            get => _timestamp;
            set => SetProperty(ref _timestamp, value);
        }

        /// <summary>
        /// ソース
        /// </summary>
        public string Source
        {
            // A null source is stored as given and shown as empty text.
            get => _source;
            set => SetProperty(ref _source, value);
        }

        /// <summary>
        /// ログコンテンツ
        /// </summary>
        public string Content
        {
            // The content is shown unformatted in the widest column.
            get => _content;
            set => SetProperty(ref _content, value);
        }
    }
}
