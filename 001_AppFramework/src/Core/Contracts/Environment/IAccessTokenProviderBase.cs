/*
 * Returns an access token for an account; the flag asks for the cached result to be invalidated.
 */
using AppFramework.Core.Models.Environment;
using AppFramework.Core.Models.WebServices.Authentication;

namespace AppFramework.Core.Contracts.Environment;

public interface IAccessTokenProviderBase
{
    Task<AccessToken> GetAccessTokenAsync(Account account, bool invalidateCache = false);
}
