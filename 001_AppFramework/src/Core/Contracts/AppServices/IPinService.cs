/*
 * Checks, stores and reads one PIN string for each user type.
 */
using AppFramework.Core.Models.WebServices.Authentication;

namespace AppFramework.Core.Contracts.AppServices;

public interface IPinService
{
    bool HasPin(UserType userType);

    void SetPin(string pin, UserType userType);

    string GetPin(UserType userType);
}
