/*
 * Shows a bottom sheet bound to a property-notifying view model, either through a presenting
 * callback or a registered name, and can later dismiss or resize it.
 */
using System.ComponentModel;

namespace AppFramework.Core.Contracts.AppServices;

public interface IBottomSheetService
{
    public Task ShowBottomSheetAsync<TViewModel>(Func<TViewModel, Task> onPresenting)
        where TViewModel : INotifyPropertyChanged;

    public Task ShowBottomSheetAsync<TViewModel>(string registeredName, TViewModel viewModel)
        where TViewModel : INotifyPropertyChanged;

    Task DismissAsync();

    void Resize();
}
