namespace AppFramework.Wpf.Mvvm.Service
{
    /// <summary>
    /// Window actions for a view model, so it need not reference the Window itself.
    /// </summary>
    public interface IWindowService
    {
        /// <summary>
        /// 指定したウィンドウを閉じます。
        /// </summary>
        /// <param name="dlgResult">ダイアログの結果</param>
        void Close(bool? dlgResult);

        /// <summary>
        /// このウィンドウをアクティブにします。
        /// </summary>
        void Activate();

        /// <summary>
        /// このウィンドウを表示します。
        /// </summary>
        void Show();

        /// <summary>
        /// このウィンドウを非表示にします。
        /// </summary>
        void Hide();

        /// <summary>
        /// このウィンドウを最大化します。
        /// </summary>
        void Maximize();

        /// <summary>
        /// このウィンドウを最小化します。
        /// </summary>
        void Minimize();

        /// <summary>
        /// このウィンドウのウィンドウ状態を元に戻します。（最小化・最大化を解除します。）
        /// </summary>
        void Restore();

        /// <summary>
        /// 指定した名前のウィンドウを取得し、必要に応じて新規作成し表示します。
        /// </summary>
        /// <param name="windowName">取得するウィンドウの名前</param>
        bool? OpenNew(string windowName, object dataContext = null);
    }
}
