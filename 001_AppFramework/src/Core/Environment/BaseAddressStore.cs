/*
 * Caches base addresses per school and user type in the persistence service. It asks
 * IBaseAddressProvider only on a cache miss or when the caller forces a refresh, and the fresh
 * value then replaces the stored one.
 */
using AppFramework.Core.Contracts.Environment;
using AppFramework.Core.Contracts.Persistence;
using AppFramework.Core.Contracts.WebServices.Authentication;
using AppFramework.Core.Models.WebServices.Authentication;

namespace AppFramework.Core.Environment;

public class BaseAddressStore : IBaseAddressStore
{
    private readonly IBaseAddressProvider _baseAddressProvider;
    private readonly IPersistenceService _persistenceService;


    public BaseAddressStore(IBaseAddressProvider baseAddressProvider, IPersistenceService persistenceService)
    {
        this._baseAddressProvider = baseAddressProvider;
        this._persistenceService = persistenceService;
    }

    public async Task<string> GetBaseAddressAsync(int schoolId, UserType userType, bool invalidateCache = false)
    {
        // The key uses the school id and the user type, so each user type caches its own address.
        var key = $"base_address_{schoolId}_{userType}";
        // For schoolId 12 the key is "base_address_12_" followed by the user type's ToString text.
        // Passing invalidateCache as true skips the stored value even if that key exists.
        if (_persistenceService.ContainsKey(key) && !invalidateCache)
        {
            var baseAddres = _persistenceService.Get(key, string.Empty);
            return baseAddres;
        }
        else
        {
            // If the provider throws, the exception propagates and any address already stored
            // stays in place.
            var baseAddres = await _baseAddressProvider.GetBaseAddressAsync(schoolId, userType);
            _persistenceService.Set(key, baseAddres);
            return baseAddres;
        }
    }

}
