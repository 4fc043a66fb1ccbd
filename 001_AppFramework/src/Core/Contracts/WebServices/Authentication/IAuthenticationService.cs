/*
 * Gets an access token from credentials, user type, school and base URL, lists linked school ids
 * for an email, and hashes a password.
 */
using AppFramework.Core.Models.WebServices.Authentication;

namespace AppFramework.Core.Contracts.WebServices.Authentication;

public interface IAuthenticationService
{
    Task<AccessToken> GetAccessTokenAsync(string username, string password, bool isPasswordHashed,
        UserType userType, int schoolId, string baseUrl);

    Task<IEnumerable<int>> GetLinkedSchoolsAsync(string email);

    Task<string> GetHashedPasswordAsync(string password);
}
