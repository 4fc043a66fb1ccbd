/*
 * Page model that raises property change events, accepts query attributes and exposes async
 * initialize and stop along with busy and initialized state.
 */
using CommunityToolkit.Mvvm.Input;
using System.ComponentModel;

namespace AppFramework.Core.Contracts.PageModels.Base;

public interface IPageModelBase: INotifyPropertyChanged
{
    void ApplyQueryAttributes(IDictionary<string, object> query);
    IAsyncRelayCommand InitializeAsyncCommand { get; }
    bool IsBusy { get; }
    bool IsInitialized { get; }
    Task InitializeAsync();
    Task StopAsync();
}
