/*
 * User kinds that key tokens, PINs and base addresses in the other contracts.
 */
namespace AppFramework.Core.Models.WebServices.Authentication;

public enum UserType
{
    MIS,
    MCAS,
    VLE,
}
