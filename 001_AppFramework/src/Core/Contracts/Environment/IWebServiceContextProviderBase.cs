/*
 * Produces a web service context for an optional account and linked user, both defaulting to null.
 */
using AppFramework.Core.Models.Environment;
using AppFramework.Core.Models.WebServices.Authentication;

namespace AppFramework.Core.Contracts.Environment;

public interface IWebServiceContextProviderBase
{
    Task<WebServiceContextBase> GetWebServiceContextAsync(Account account = null, LinkedUser linkedUser = null);
}
