/*
 * Resolves base addresses per school, asynchronously by user type or synchronously for MCAS.
 */
using AppFramework.Core.Models.WebServices.Authentication;

namespace AppFramework.Core.Contracts.WebServices.Authentication;

public interface IBaseAddressProvider
{
    Task<string> GetBaseAddressAsync(int schoolId, UserType userType);
    string GetMCASBaseAddress(int schoolId);
}
