/*
 * Obtains bearer tokens by posting form-urlencoded credentials to a /token endpoint, with fields
 * that depend on the user type, and calls two anonymous JSON endpoints: one finds the school ids
 * linked to an email, the other hashes a password. Every network call goes through the injected
 * executor's PostAnonymousAsync. GetAccessTokenAsync picks the IP address and hands off to
 * ExecuteGetTokenAsync, which builds the form, checks the reply in a fixed order and wraps the
 * token in an AccessToken. The options read at construction decide whether the two JSON calls use
 * the fixed proxy address or the configured ApiBaseAddress.
 */
using System.Net.Http.Headers;
using System.Security.Authentication;
using AppFramework.Core.Contracts.WebServices.Authentication;
using AppFramework.Core.Contracts.WebServices.ServiceExecutor;
using AppFramework.Core.Extensions;
using AppFramework.Core.Models.WebServices.Authentication;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;

namespace AppFramework.Core.WebServices.Authentication;

public class AuthenticationService : IAuthenticationService
{
    private readonly IServiceExecutor _serviceExecutor;
    private readonly IIPAddressProvider _ipAddressProvider;
    /// <summary>
    /// Read once through IOptions&lt;T&gt;.Value, so configuration changes after construction are
    /// not seen.
    /// </summary>
    private readonly AppFrameworkOptions _appFrameworkOptions;

    public AuthenticationService(IServiceExecutor serviceExecutor, IIPAddressProvider ipAddressProvider, IOptions<AppFrameworkOptions> appFrameworkOptions)
    {
        _serviceExecutor = serviceExecutor;
        _ipAddressProvider = ipAddressProvider;
        _appFrameworkOptions = appFrameworkOptions.Value;
    }

    public async Task<AccessToken> GetAccessTokenAsync(string username, string password, bool isPasswordHashed, UserType userType, int schoolId, string baseUrl)
    {
        // Only UserType.MCAS sends an IP address, because only the MCAS form has an ipAddress
        // field. Other types pass an empty string, which their forms never read.
        var isMcasParent = (userType == UserType.MCAS);

        // Need to find and use public IP address
        var ipAddress = isMcasParent ? _ipAddressProvider.GetIPAddress() : "";

        var accessToken = await ExecuteGetTokenAsync(username, password, isPasswordHashed, userType, schoolId, baseUrl, ipAddress);
        
        return accessToken;
    }

    public async Task<IEnumerable<int>> GetLinkedSchoolsAsync(string email)
    {
        if (string.IsNullOrEmpty(email))
        {
            throw new ArgumentException("email parameter is NULL or empty");
        }

        // Default address, used when UseProxyForApiBaseAddress is true. ApiOptions must be
        // non-null, or the next line throws NullReferenceException.
        var baseAddress = "https://mis-api.example/service/api/";

        //  when running without the proxy, just use the raw API address
        if (!_appFrameworkOptions.ApiOptions!.UseProxyForApiBaseAddress)
        {
            baseAddress = _appFrameworkOptions.ApiOptions.ApiBaseAddress;
        }

        // you have to pass in this context object, as the API expects these fields.
        var context = new
        {
            ApplicationId = "<MCAS_APPLICATION_ID>",
            ApplicationSecret = "<MCAS_APPLICATION_SECRET>",
            ApiSource = "app",
            ContactEmail = email
        };

        // Plain string concatenation, so the base address and path are joined exactly as written.
        var requestUri = baseAddress + "/api/v1/mcas/user/schoolcontactinfoV2";
        var json = await _serviceExecutor.PostAnonymousAsync(requestUri, context);
        // Keeps only distinct school ids. For example, linked users at schools 12, 12 and 40
        // return {12, 40}.
        return JsonConvert.DeserializeObject<IEnumerable<LinkedUser>>(json).Select(u => u.SchoolId).Distinct();
    }

    public async Task<string> GetHashedPasswordAsync(string password)
    {
        if (string.IsNullOrEmpty(password))
        {
            throw new ArgumentException("password parameter is NULL or empty!");
        }

        var baseAddress = "https://mis-api.example/service/api/";

        //  when running without the proxy, just use the raw API address
        if (!_appFrameworkOptions.ApiOptions!.UseProxyForApiBaseAddress)
        {
            baseAddress = _appFrameworkOptions.ApiOptions.ApiBaseAddress;
        }

        var requestBody = new
        {
            ApplicationId = "<MCAS_APPLICATION_ID>",
            ApplicationSecret = "<MCAS_APPLICATION_SECRET>",
            ApiSource = "app",
            Password = password
        };

        var requestUri = baseAddress + "/api/v1/mcas/user/hashpasswordV2";
        var response = await _serviceExecutor.PostAnonymousAsync(requestUri, requestBody);
        // Strips every double-quote character, so a JSON-quoted reply such as "abc" comes back as
        // abc.
        return response.Replace("\"", "");
    }

    private async Task<AccessToken> ExecuteGetTokenAsync(string username, string password, bool isPasswordHashed, UserType userType, int schoolId, string baseUrl, string ipAddress = "")
    {
        //  Parse into x-www-form-urlencoded ("FormURLEncodedContent"), as the endpoint at /token expects
        FormUrlEncodedContent formUrlEncodedContent;

        // All three forms share schoolid, username, password, grant_type, apiSource,
        // application_id, application_secret and isPasswordHash. MCAS also adds userType,
        // ipAddress and mcasParentLoginFromMIS, and VLE adds userType. isPasswordHashed.ToString()
        // sends "True" or "False", and schoolId 42 is sent as "42".
        switch (userType)
        {
            case UserType.MIS:
                formUrlEncodedContent = new FormUrlEncodedContent(new[]
                {
                new KeyValuePair<string, string>("schoolid", schoolId.ToString()),
                new KeyValuePair<string, string>("username", username),
                new KeyValuePair<string, string>("password", password),
                new KeyValuePair<string, string>("grant_type", "password"),
                new KeyValuePair<string, string>("apiSource", "app"),
                new KeyValuePair<string, string>("application_id", "<MIS_APPLICATION_ID>"),
                new KeyValuePair<string, string>("application_secret", "<MIS_APPLICATION_SECRET>"),
                new KeyValuePair<string, string>("isPasswordHash", isPasswordHashed.ToString())
                });
                break;
            case UserType.MCAS:
                formUrlEncodedContent = new FormUrlEncodedContent(new[]
                {
                new KeyValuePair<string, string>("schoolid", schoolId.ToString()),
                new KeyValuePair<string, string>("username", username),
                new KeyValuePair<string, string>("password", password),
                new KeyValuePair<string, string>("grant_type", "password"),
                new KeyValuePair<string, string>("apiSource", "app"),
                new KeyValuePair<string, string>("userType", "mcas"),
                new KeyValuePair<string, string>("application_id", "<MCAS_APPLICATION_ID>"),
                new KeyValuePair<string, string>("application_secret", "<MCAS_APPLICATION_SECRET>"),
                new KeyValuePair<string, string>("ipAddress", ipAddress),
                new KeyValuePair<string, string>("mcasParentLoginFromMIS", "false"),
                new KeyValuePair<string, string>("isPasswordHash", isPasswordHashed.ToString())
            });
                break;
            case UserType.VLE:
                formUrlEncodedContent = new FormUrlEncodedContent(new[]
                {
                new KeyValuePair<string, string>("schoolid", schoolId.ToString()),
                new KeyValuePair<string, string>("username", username),
                new KeyValuePair<string, string>("password", password),
                new KeyValuePair<string, string>("grant_type", "password"),
                new KeyValuePair<string, string>("apiSource", "app"),
                new KeyValuePair<string, string>("userType", "VLE"),
                new KeyValuePair<string, string>("application_id", "<VLE_APPLICATION_ID>"),
                new KeyValuePair<string, string>("application_secret", "<VLE_APPLICATION_SECRET>"),
                new KeyValuePair<string, string>("isPasswordHash", isPasswordHashed.ToString())
            });
                break;
            default:
                // Any other enum value fails here, before any request is sent.
                throw new ArgumentException("Invalid UserType");
        }

        var response = await _serviceExecutor.PostAnonymousAsync(baseUrl + "/token", formUrlEncodedContent);

        if (string.IsNullOrEmpty(response))
        {
            throw new Exception("");
        }

        // A body of JSON null deserializes to null, which the next check rejects.
        var tokenResponse = JsonConvert.DeserializeObject<AccessTokenDTO>(response);

        if (tokenResponse == null)
        {
            throw new Exception("");
        }

        // Error is checked before Token, so a reply that has both an error and a token still
        // throws.
        if (!string.IsNullOrEmpty(tokenResponse.Error))
        {
            // Message has the form "Error - ErrorDescription", even when the description is empty.
            var error = tokenResponse.Error + " - " + tokenResponse.ErrorDescription;
            // An Error of exactly "Authentication Error", whatever its description, becomes an
            // InvalidCredentialException.
            if (tokenResponse.Error.Equals("Authentication Error"))
            {
                throw new InvalidCredentialException(error);
            }
            else
            {
                throw new Exception(error);
            }
        }
        else if (string.IsNullOrEmpty(tokenResponse.Token))
        {
            throw new Exception("");
        }

        // For MCAS, LinkedUsers holds a JSON array encoded as a string inside the token reply, so
        // it is deserialized a second time. A missing value, a null value or an empty array each
        // reject the login.
        if (userType == UserType.MCAS)
        {
            if (string.IsNullOrEmpty(tokenResponse.LinkedUsers))
            {
                throw new Exception("");
            }

            var linkedUsers = JsonConvert.DeserializeObject<IEnumerable<LinkedUser>>(tokenResponse.LinkedUsers);

            if (linkedUsers == null)
            {
                throw new Exception("");

            }
            else if (!linkedUsers.ToList().Any())
            {
                throw new Exception("");
            }

            // Only MCAS tokens carry linked users; MIS and VLE tokens get null.
            return new AccessToken(tokenResponse.Token, baseUrl, username, userType, linkedUsers);
        }

        return new AccessToken(tokenResponse.Token, baseUrl, username, userType, null);
    }
}
