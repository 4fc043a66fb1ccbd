/*
 * Shortcuts over IMessageBoxService.Show. ShowInformation fixes the buttons to OK and the default
 * result to None and discards the answer. ShowConfirmation passes every argument through and
 * returns the user's choice.
 */
using System.Windows;

namespace AppFramework.Wpf.Mvvm.Service
{
    public static class IMessageBoxServiceExtensions
    {
        #region Public Methods

        /// <summary>
        /// 情報ダイアログのメッセージボックスを表示
        /// </summary>
        public static void ShowInformation(this IMessageBoxService service, string text, string caption, MessageBoxImage icon)
        {
            // The Show result is dropped, since a single OK button gives no choice to report.
            service.Show(text, caption, MessageBoxButton.OK, icon, MessageBoxResult.None);
        }

        /// <summary>
        /// 確認ダイアログのメッセージボックスを表示
        /// </summary>
        public static MessageBoxResult ShowConfirmation(this IMessageBoxService service, string text, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult)
        {
            return service.Show(text, caption, button, icon, defaultResult);
        }

        #endregion
    }
}
