/*
 * Resolves a base address for a school id and user type, optionally invalidating cache.
 */
using AppFramework.Core.Models.WebServices.Authentication;

namespace AppFramework.Core.Contracts.Environment;

public interface IBaseAddressStore
{
    Task<string> GetBaseAddressAsync(int schoolId, UserType userType, bool invalidateCache = false);
}
