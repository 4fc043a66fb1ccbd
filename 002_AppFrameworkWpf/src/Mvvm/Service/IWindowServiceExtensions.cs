/*
 * Shortcuts over IWindowService.Close. CloseWindow passes null, while CloseDialog passes the given
 * bool as the result.
 */
namespace AppFramework.Wpf.Mvvm.Service
{
    public static class IWindowServiceExtensions
    {
        #region Public Methods

        /// <summary>
        /// ウィンドウを閉じます
        /// </summary>
        public static void CloseWindow(this IWindowService service)
        {
            service.Close(null);
        }

        /// <summary>
        /// ダイアログを閉じます
        /// </summary>
        public static void CloseDialog(this IWindowService service, bool result)
        {
            service.Close(result);
        }

        #endregion
    }
}
