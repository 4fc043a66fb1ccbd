/*
 * Shows an open or save file dialog, depending on the runtime type of the setting object. The
 * setting values are copied onto the dialog, and the dialog is shown with the window that contains
 * AssociatedObject as its owner. The selected file names come back as an array. Null is returned
 * when the user cancels or when the setting is neither kind.
 */
namespace AppFramework.Wpf.Mvvm.Service
{
    /// <summary>
    /// ファイルダイアログのサービス
    /// </summary>
    public sealed class FileDialogService : ServiceBase<System.Windows.FrameworkElement, IFileDialogService>, IFileDialogService
    {
        public FileDialogService()
        {
        }

        #region IFileDialogService Members

        /// <summary>
        /// ダイアログを表示します。
        /// </summary>
        /// <param name="setting">ダイアログ表示の際に必要となるデータ。</param>
        /// <returns>ファイル名を含んだ文字列のコレクション。</returns>
        public string[] ShowDialog(FileDialogSetting setting)
        {
            // FileOpenDialogSetting is tested first. A setting type that matched both tests would
            // therefore always get an open dialog.
            if (setting is FileOpenDialogSetting fileOpenDialogSetting)
            {
                // RestoreDirectory is fixed to false, whatever the setting holds. MultiSelect,
                // ReadOnlyChecked and ShowReadOnly exist only on the open path.
                var dialog = new UI.OpenFileDialog
                {
                    Title = fileOpenDialogSetting.Title,
                    Filter = fileOpenDialogSetting.Filter,
                    AddExtension = fileOpenDialogSetting.AddExtension,
                    CheckFileExists = fileOpenDialogSetting.CheckFileExists,
                    CheckPathExists = fileOpenDialogSetting.CheckPathExists,
                    DefaultExtension = fileOpenDialogSetting.DefaultExtension,
                    FilterIndex = fileOpenDialogSetting.FilterIndex,
                    InitialDirectory = fileOpenDialogSetting.InitialDirectory,
                    RestoreDirectory = false,
                    MultiSelect = fileOpenDialogSetting.MultiSelect,
                    ReadOnlyChecked = fileOpenDialogSetting.ReadOnlyChecked,
                    ShowReadOnly = fileOpenDialogSetting.ShowReadOnly,
                };

                // Only an explicit true counts as success; false or null falls through to the null
                // return.
                if (dialog.ShowDialog(System.Windows.Window.GetWindow(AssociatedObject)) == true)
                {
                    return dialog.FileNames;
                }
            }
            else if (setting is FileSaveDialogSetting fileSaveDialogSetting)
            {
                // CreatePrompt and OverwritePrompt exist only on the save path. The remaining
                // fields mirror the open dialog.
                var dialog = new UI.SaveFileDialog
                {
                    Title = fileSaveDialogSetting.Title,
                    Filter = fileSaveDialogSetting.Filter,
                    AddExtension = fileSaveDialogSetting.AddExtension,
                    CheckFileExists = fileSaveDialogSetting.CheckFileExists,
                    CheckPathExists = fileSaveDialogSetting.CheckPathExists,
                    DefaultExtension = fileSaveDialogSetting.DefaultExtension,
                    FilterIndex = fileSaveDialogSetting.FilterIndex,
                    InitialDirectory = fileSaveDialogSetting.InitialDirectory,
                    RestoreDirectory = false,
                    CreatePrompt = fileSaveDialogSetting.CreatePrompt,
                    OverwritePrompt = fileSaveDialogSetting.OverwritePrompt
                };

                if (dialog.ShowDialog(System.Windows.Window.GetWindow(AssociatedObject)) == true)
                {
                    // The save path also returns the whole FileNames array rather than a single
                    // name.
                    return dialog.FileNames;
                }
            }

            // Callers must treat null as "nothing chosen". It is returned both for a cancelled
            // dialog and for an unrecognised setting type.
            return null;
        }

        #endregion
    }
}
