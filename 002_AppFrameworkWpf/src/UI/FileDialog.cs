using System.Windows;

namespace AppFramework.Wpf.UI
{
    /// <summary>
    /// Opens WPF's open-file dialog with the given options.
    /// </summary>
    public sealed class OpenFileDialog
    {
        private readonly Microsoft.Win32.OpenFileDialog _dialog = new Microsoft.Win32.OpenFileDialog();

        public string Title { get => _dialog.Title; set => _dialog.Title = value; }
        public string Filter { get => _dialog.Filter; set => _dialog.Filter = value; }
        public int FilterIndex { get => _dialog.FilterIndex; set => _dialog.FilterIndex = value; }
        public string DefaultExtension { get => _dialog.DefaultExt; set => _dialog.DefaultExt = value; }
        public string InitialDirectory { get => _dialog.InitialDirectory; set => _dialog.InitialDirectory = value; }
        public bool AddExtension { get => _dialog.AddExtension; set => _dialog.AddExtension = value; }
        public bool CheckFileExists { get => _dialog.CheckFileExists; set => _dialog.CheckFileExists = value; }
        public bool CheckPathExists { get => _dialog.CheckPathExists; set => _dialog.CheckPathExists = value; }
        public bool RestoreDirectory { get => _dialog.RestoreDirectory; set => _dialog.RestoreDirectory = value; }
        public bool MultiSelect { get => _dialog.Multiselect; set => _dialog.Multiselect = value; }
        public bool ReadOnlyChecked { get => _dialog.ReadOnlyChecked; set => _dialog.ReadOnlyChecked = value; }
        public bool ShowReadOnly { get => _dialog.ShowReadOnly; set => _dialog.ShowReadOnly = value; }

        public string[] FileNames => _dialog.FileNames;

        public bool? ShowDialog(Window owner) => _dialog.ShowDialog(owner);
    }

    /// <summary>
    /// Opens WPF's save-file dialog with the given options.
    /// </summary>
    public sealed class SaveFileDialog
    {
        private readonly Microsoft.Win32.SaveFileDialog _dialog = new Microsoft.Win32.SaveFileDialog();

        public string Title { get => _dialog.Title; set => _dialog.Title = value; }
        public string Filter { get => _dialog.Filter; set => _dialog.Filter = value; }
        public int FilterIndex { get => _dialog.FilterIndex; set => _dialog.FilterIndex = value; }
        public string DefaultExtension { get => _dialog.DefaultExt; set => _dialog.DefaultExt = value; }
        public string InitialDirectory { get => _dialog.InitialDirectory; set => _dialog.InitialDirectory = value; }
        public bool AddExtension { get => _dialog.AddExtension; set => _dialog.AddExtension = value; }
        public bool CheckFileExists { get => _dialog.CheckFileExists; set => _dialog.CheckFileExists = value; }
        public bool CheckPathExists { get => _dialog.CheckPathExists; set => _dialog.CheckPathExists = value; }
        public bool RestoreDirectory { get => _dialog.RestoreDirectory; set => _dialog.RestoreDirectory = value; }
        public bool CreatePrompt { get => _dialog.CreatePrompt; set => _dialog.CreatePrompt = value; }
        public bool OverwritePrompt { get => _dialog.OverwritePrompt; set => _dialog.OverwritePrompt = value; }

        public string[] FileNames => _dialog.FileNames;

        public bool? ShowDialog(Window owner) => _dialog.ShowDialog(owner);
    }
}
