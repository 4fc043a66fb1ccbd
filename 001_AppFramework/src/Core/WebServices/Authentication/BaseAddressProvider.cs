/*
 * Resolves the API base address for a school and user type. When proxy lookup is off, it returns
 * the configured address. Otherwise it builds a proxy URL for the user type, with the MCAS host
 * chosen by GetMCASBaseAddress from the school id, and appends the school id. It then fetches the
 * address anonymously through the service executor and checks that the reply is an absolute URI. A
 * reply that points back at the proxy is logged and turned into an empty string.
 */
using System;
using System.Threading.Tasks;
using AppFramework.Core.Contracts.WebServices.Authentication;
using AppFramework.Core.Contracts.WebServices.ServiceExecutor;
using AppFramework.Core.Extensions;
using AppFramework.Core.Models.WebServices.Authentication;
using Microsoft.Extensions.Options;
using Serilog;

namespace AppFramework.Core.WebServices.Authentication
{
    public class BaseAddressProvider : IBaseAddressProvider
    {
        private readonly IServiceExecutor _serviceExecutor;
        private readonly AppFrameworkOptions _appFrameworkOptions;

        public BaseAddressProvider(IServiceExecutor serviceExecutor, IOptions<AppFrameworkOptions> appFrameworkOptions)
        {
            _serviceExecutor = serviceExecutor;
            _appFrameworkOptions = appFrameworkOptions.Value;
        }

        public async Task<string> GetBaseAddressAsync(int schoolId, UserType userType)
        {
            // With proxy lookup disabled, no request is made and schoolId and userType are never
            // checked, so even an undefined userType returns the configured address.
            if (!_appFrameworkOptions.ApiOptions.UseProxyForApiBaseAddress)
            {
                return _appFrameworkOptions.ApiOptions.ApiBaseAddress;
            }
            string requestUri = "";
            switch (userType)
            {
                case UserType.MIS:
                    requestUri = "https://www.parentportal.example";
                    requestUri += "/proxy/baseurl/mis";
                    break;

                case UserType.MCAS:
                    // The host depends on the school id; for example, 812345 gives the env-a host,
                    // then "/proxy/baseurl/mcas".
                    requestUri = GetMCASBaseAddress(schoolId);
                    requestUri += "/proxy/baseurl/mcas";
                    break;

                case UserType.VLE:
                    requestUri = "https://www.parentportal.example";
                    requestUri += "/proxy/baseurl/vle";
                    break;

                default:
                    throw new ArgumentException("Invalid userType");
            }
            // The school id is always the last path segment; for example, MIS with 1234 gives
            // ".../proxy/baseurl/mis/1234".
            requestUri = $"{requestUri}/{schoolId}";
            var content = await _serviceExecutor.GetAnonymousAsync(requestUri);
            if (string.IsNullOrEmpty(content))
            {
                // The school id and user type go into Data so that logs can show which lookup
                // failed.
                throw new Exception("Web service returned null or empty content")
                {
                    Data = { { "SchoolId", schoolId }, { "UserType", userType } }
                };
            }

            if (!Uri.TryCreate(content, UriKind.Absolute, out _))
            {
                throw new Exception("Web service returned invalid URI")
                {
                    Data = { { "SchoolId", schoolId }, { "UserType", userType } }
                };
            }

            // The comparison ignores case. A reply naming the proxy host is treated as a bad
            // entry, and callers receive "" rather than an exception, so they must handle an empty
            // address.
            if (content.ToLower().Contains("parentportal.example/proxy".ToLower()))
            {
                Log.Logger.Warning("{SchoolId} has invalid hosted solutions entry {BaseUrl}", schoolId, content);
                return "";
            }
            return content;
        }

        public string GetMCASBaseAddress(int schoolId)
        {
            string baseUrl = "https://www.parentportal.example";
            // The length counts the decimal string, including any minus sign. For example, -12345
            // has six characters and starts with "-", so it falls to the default host, while 12345
            // has only five characters and keeps the www host.
            if (schoolId.ToString().Length == 6)
            {
                // Only the first digit picks the host: 4 through 8 map to env-e through env-a, and
                // any other digit, such as 9 in 912345, gives the www host.
                switch (schoolId.ToString().Substring(0, 1))
                {
                    case "8":
                        baseUrl = "https://env-a.parentportal.example";
                        break;

                    case "7":
                        baseUrl = "https://env-b.parentportal.example";
                        break;

                    case "6":
                        baseUrl = "https://env-c.parentportal.example";
                        break;

                    case "5":
                        baseUrl = "https://env-d.parentportal.example";
                        break;

                    case "4":
                        baseUrl = "https://env-e.parentportal.example";
                        break;

                    default:
                        baseUrl = "https://www.parentportal.example";
                        break;
                }
            }
            return baseUrl;
        }
    }
}
