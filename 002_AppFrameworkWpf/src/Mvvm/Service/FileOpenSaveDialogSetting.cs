/*
 * Settings for open and save file dialogs, each adding its own flags to FileDialogSetting.
 * Defaults: no multi-select, overwrite prompt on, create prompt off.
 */
using System.Windows;

namespace AppFramework.Wpf.Mvvm.Service
{
    public sealed class FileOpenDialogSetting : FileDialogSetting
    {
        public bool MultiSelect { get; set; } = false;
        public bool ReadOnlyChecked { get; set; } = false;
        public bool ShowReadOnly { get; set; } = false;
    }

    public sealed class FileSaveDialogSetting : FileDialogSetting
    {
        public bool OverwritePrompt { get; set; } = true;
        public bool CreatePrompt { get; set; } = false;
    }
}
