/*
 * Resets the chart's measurement lines by clearing the left and right horizontal and vertical
 * lines on the associated Chart control, then hides both difference displays so no stale
 * difference is shown.
 */
using AppFramework.Wpf.Mvvm.Service;
using OscilloScope.View.Controls;

namespace OscilloScope.View
{
    /// <summary>
    /// チャートコントロールサービス
    /// </summary>
    public sealed class ChartControlService : ServiceBase<Chart, IChartControlService>, IChartControlService
    {
        /// <summary>
        /// 初期化
        /// </summary>
        public ChartControlService()
        {
        }

        public void ClearLines()
        {
            AssociatedObject.ClearHLineLeft();
            AssociatedObject.ClearVLineLeft();
            AssociatedObject.ClearHLineRight();
            AssociatedObject.ClearVLineRight();
            AssociatedObject.HLineDiffVisible = false;
            AssociatedObject.VLineDiffVisible = false;
        }
    }
}
