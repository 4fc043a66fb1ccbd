/*
 * Declares a holder whose one method returns a ServiceContainer instance.
 */
namespace AppFramework.Wpf.Mvvm.Service
{
    public interface IServiceContainerHolder
    {
        ServiceContainer GetContainer();
    }
}
