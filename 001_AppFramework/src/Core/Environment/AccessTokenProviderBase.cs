/*
 * Supplies access tokens for an account through a cache in the persistent object store.
 * GetAccessTokenAsync asks the subclass for a per-account cache key and reuses a stored token if
 * one exists. If none exists, the stored one is too old, or a refresh is forced, it calls the
 * subclass's ExecuteGetAccessTokenAsync and stores the result under that key.
 */
using AppFramework.Core.Contracts.Environment;
using AppFramework.Core.Contracts.Persistence;
using AppFramework.Core.Models.Environment;
using AppFramework.Core.Models.WebServices.Authentication;

namespace AppFramework.Core.Environment;

public abstract class AccessTokenProviderBase : IAccessTokenProviderBase
{
    private readonly IPersistentObjectStore _persistentObjectStore;
    
    protected AccessTokenProviderBase(IPersistentObjectStore persistentObjectStore)
    {
        _persistentObjectStore = persistentObjectStore;
    }
    
    public async Task<AccessToken> GetAccessTokenAsync(Account account, bool invalidateCache = false)
    {
        if (account == null)
        {
            throw new ArgumentNullException("account");
        }
        var accessTokenTokenCacheKey = await GetAccessTokenCacheKeyAsync(account);
        AccessToken? currentAccessToken = null;
        if (_persistentObjectStore.HasObject<AccessToken>(accessTokenTokenCacheKey))
        {
            currentAccessToken =
                _persistentObjectStore.GetObject<AccessToken>(accessTokenTokenCacheKey);
        }
        // A cached token is reused for ten minutes after its Instant: fetched at 9:00, it is
        // refetched by a call at 9:10:01. The token's own lifetime is not checked here.
        if (currentAccessToken == null || invalidateCache ||
            DateTimeOffset.Now > currentAccessToken.Instant.AddMinutes(10))
        {
            // The new token replaces any cached one. If the fetch throws, nothing is stored and
            // the exception reaches the caller.
            currentAccessToken = await ExecuteGetAccessTokenAsync(account);
            _persistentObjectStore.InsertObject(accessTokenTokenCacheKey, currentAccessToken);
            return currentAccessToken;
        }
        return currentAccessToken;
    }

    protected abstract Task<AccessToken> ExecuteGetAccessTokenAsync(Account account);

    protected abstract Task<string> GetAccessTokenCacheKeyAsync(Account account);
}
