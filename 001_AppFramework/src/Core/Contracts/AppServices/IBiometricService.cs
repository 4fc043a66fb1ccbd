/*
 * Pairs async device-support and authentication checks with synchronous getters and setters for
 * two stored boolean flags.
 */
namespace AppFramework.Core.Contracts.AppServices;

public interface IBiometricService
{
    Task<bool> IsDeviceSupportsBiometricAuthenticationAsync();
    bool IsUserAskedBiometricOption();
    void SetUserAskedBiometricOption(bool isAllowed);
    bool IsBiometricOptionEnabled();
    void SetBiometricOptionEnabled(bool isAllowed);
    Task<bool> TryBiometricAuthenticateAsync();
}
