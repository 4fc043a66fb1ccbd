/*
 * Services that let non-view code clear chart lines and scroll a log list.
 */
namespace OscilloScope.View
{
    public interface IChartControlService
    {
        void ClearLines();
    }

    public interface ILogListViewService
    {
        /// <summary>
        /// コレクションの最終項目まで一覧表示をスクロールします。
        /// </summary>
        void ScrollLastItem();
    }
}
