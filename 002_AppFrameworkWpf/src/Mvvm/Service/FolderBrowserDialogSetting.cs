/*
 * Plain settings holder for a folder browser dialog: a title and the selected path.
 */
using System.Windows;
using Microsoft.Win32;

namespace AppFramework.Wpf.Mvvm.Service
{
    public class FolderBrowserDialogSetting
    {
        public string Title { get; set; }
        public string SelectedPath { get; set; }
    }
}
