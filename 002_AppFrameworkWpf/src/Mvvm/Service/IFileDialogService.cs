/*
 * Declares a service that takes a FileDialogSetting and returns a string array.
 */
namespace AppFramework.Wpf.Mvvm.Service
{
    public interface IFileDialogService
    {
        string[] ShowDialog(FileDialogSetting setting);
    }
}
