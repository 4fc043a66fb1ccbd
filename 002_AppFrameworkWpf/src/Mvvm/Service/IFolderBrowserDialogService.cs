/*
 * Declares a service that takes a FolderBrowserDialogSetting and returns one string.
 */
namespace AppFramework.Wpf.Mvvm.Service
{
    public interface IFolderBrowserDialogService
    {
        string ShowDialog(FolderBrowserDialogSetting setting);
    }
}
