/*
 * Read-only, covariant account store that lists accounts and queries or fetches the selected one.
 */
using AppFramework.Core.Models.Environment;

namespace AppFramework.Core.Contracts.Environment;

public interface IAccountStoreBase<out T>
    where T : Account
{
    IEnumerable<T> GetAccounts();

    bool HasSelectedAccount();

    T GetSelectedAccount();
}
