/*
 * Wraps WPF's Microsoft.Win32 file dialogs behind properties of their own. The base class holds
 * the dialog and forwards each shared option to it. Each sealed subclass creates its own kind of
 * dialog, passes it to the base and keeps a typed reference for its extra options. Reading an
 * option back therefore gives the dialog's current value, and FileNames gives what the dialog
 * holds after ShowDialog.
 */
using System.Windows;

namespace AppFramework.Wpf.UI
{
    /// <summary>
    /// Options shared by the file dialogs, handed on to WPF's dialog.
    /// </summary>
    public abstract class FileDialog
    {
        /// <summary>
        /// The only store of the option values; no property here has a backing field of its own.
        /// </summary>
        private readonly Microsoft.Win32.FileDialog _dialog;

        protected FileDialog(Microsoft.Win32.FileDialog dialog)
        {
            _dialog = dialog;
        }

        public string Title { get => _dialog.Title; set => _dialog.Title = value; }
        public string Filter { get => _dialog.Filter; set => _dialog.Filter = value; }
        public int FilterIndex { get => _dialog.FilterIndex; set => _dialog.FilterIndex = value; }
        /// <summary>
        /// This name maps onto the dialog's DefaultExt property.
        /// </summary>
        public string DefaultExtension { get => _dialog.DefaultExt; set => _dialog.DefaultExt = value; }
        public string InitialDirectory { get => _dialog.InitialDirectory; set => _dialog.InitialDirectory = value; }
        public bool AddExtension { get => _dialog.AddExtension; set => _dialog.AddExtension = value; }
        public bool CheckFileExists { get => _dialog.CheckFileExists; set => _dialog.CheckFileExists = value; }
        public bool CheckPathExists { get => _dialog.CheckPathExists; set => _dialog.CheckPathExists = value; }
        public bool RestoreDirectory { get => _dialog.RestoreDirectory; set => _dialog.RestoreDirectory = value; }

        public string[] FileNames => _dialog.FileNames;

        /// <summary>
        /// Blocks until the dialog closes, with the given window as its owner.
        /// </summary>
        public bool? ShowDialog(Window owner) => _dialog.ShowDialog(owner);
    }

    /// <summary>
    /// Opens WPF's open-file dialog with the given options.
    /// </summary>
    public sealed class OpenFileDialog : FileDialog
    {
        private readonly Microsoft.Win32.OpenFileDialog _dialog;

        public OpenFileDialog() : this(new Microsoft.Win32.OpenFileDialog()) { }

        /// <summary>
        /// The public constructor creates the dialog once; this one hands the same instance to the
        /// base and to the typed field, so both edit the same options.
        /// </summary>
        private OpenFileDialog(Microsoft.Win32.OpenFileDialog dialog) : base(dialog)
        {
            _dialog = dialog;
        }

        public bool MultiSelect { get => _dialog.Multiselect; set => _dialog.Multiselect = value; }
        public bool ReadOnlyChecked { get => _dialog.ReadOnlyChecked; set => _dialog.ReadOnlyChecked = value; }
        public bool ShowReadOnly { get => _dialog.ShowReadOnly; set => _dialog.ShowReadOnly = value; }
    }

    /// <summary>
    /// Opens WPF's save-file dialog with the given options.
    /// </summary>
    public sealed class SaveFileDialog : FileDialog
    {
        private readonly Microsoft.Win32.SaveFileDialog _dialog;

        public SaveFileDialog() : this(new Microsoft.Win32.SaveFileDialog()) { }

        /// <summary>
        /// Same pattern as the open dialog: one instance is shared by the base and the typed field.
        /// </summary>
        private SaveFileDialog(Microsoft.Win32.SaveFileDialog dialog) : base(dialog)
        {
            _dialog = dialog;
        }

        public bool CreatePrompt { get => _dialog.CreatePrompt; set => _dialog.CreatePrompt = value; }
        public bool OverwritePrompt { get => _dialog.OverwritePrompt; set => _dialog.OverwritePrompt = value; }
    }
}
