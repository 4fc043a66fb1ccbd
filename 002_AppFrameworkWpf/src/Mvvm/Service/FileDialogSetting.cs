/*
 * Holds the options for a file dialog as plain values, starting with filter index 1, the extension
 * added, and the path checked but not the file's existence.
 */
namespace AppFramework.Wpf.Mvvm.Service
{
    /// <summary>
    /// Options shared by the open-file and save-file dialogs.
    /// </summary>
    public abstract class FileDialogSetting
    {
        public string Title { get; set; }
        public string Filter { get; set; }
        public int FilterIndex { get; set; } = 1;
        public string DefaultExtension { get; set; }
        public string InitialDirectory { get; set; }
        public bool AddExtension { get; set; } = true;
        public bool CheckFileExists { get; set; } = false;
        public bool CheckPathExists { get; set; } = true;
    }
}
