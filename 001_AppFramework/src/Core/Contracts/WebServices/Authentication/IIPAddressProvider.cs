/*
 * Returns the device IP address string, which may be null.
 */
namespace AppFramework.Core.Contracts.WebServices.Authentication;

#nullable enable
public interface IIPAddressProvider
{
    string? GetIPAddress();
}
