/*
 * Lets a view model scroll the associated ListView so that its last item is visible. The log panel
 * calls this after adding an entry.
 */
using AppFramework.Wpf.Mvvm.Service;
using System.Windows.Controls;


namespace OscilloScope.View
{
    /// <summary>
    /// スコープのListViewサービス
    /// </summary>
    public sealed class LogListViewService : ServiceBase<ListView, ILogListViewService>, ILogListViewService
    {
        /// <summary>
        /// 初期化
        /// </summary>
        public LogListViewService()
        {
        }

        /// <summary>
        /// 末尾にスクロール
        /// </summary>
        public void ScrollLastItem()
        {
            var listView = AssociatedObject;
            // An empty list has no last item, so nothing is scrolled.
            if (listView.Items.Count > 0)
            {
                listView.ScrollIntoView(listView.Items[listView.Items.Count - 1]);
            }
        }
    }
}
