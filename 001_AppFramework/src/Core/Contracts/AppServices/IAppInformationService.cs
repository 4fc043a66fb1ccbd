/*
 * Contract for one asynchronous yes-or-no check of the minimum app version.
 */
using System.Threading.Tasks;

namespace AppFramework.Core.Contracts.AppServices;

public interface IAppInformationService
{
    Task<bool> ValidateMinimumAppVersion();
}
