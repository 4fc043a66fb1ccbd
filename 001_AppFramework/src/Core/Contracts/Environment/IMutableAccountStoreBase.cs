/*
 * Write side of the account store, contravariant in the account type: add, remove, force-remove,
 * update and select accounts.
 */
using AppFramework.Core.Models.Environment;

namespace AppFramework.Core.Contracts.Environment;

public interface IMutableAccountStoreBase<in T>
    where T : Account
{
    void AddAccount(T account);

    void RemoveAccount(T account);
    void ForceRemoveAccount(T account);

    void UpdateAccount(T account);

    void SetSelectedAccount(T account);
}
