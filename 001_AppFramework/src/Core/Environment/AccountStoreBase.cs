/*
 * Keeps the list of accounts in a PersistentCollection under the "Accounts" key and keeps the
 * selected account as a separate object under "SelectedAccount" in the persistent object store.
 * Each add, remove and update opens a fresh collection on the same key, so all of them see the
 * same stored list. Each then adjusts the selection: the first account added becomes selected,
 * removing the last account clears the selection, and updating the selected account rewrites its
 * stored copy.
 */
using AppFramework.Core.Contracts.Environment;
using AppFramework.Core.Contracts.Persistence;
using AppFramework.Core.Models.Environment;
using AppFramework.Core.Persistence;

namespace AppFramework.Core.Environment;

public abstract class AccountStoreBase<T> : IAccountStoreBase<T>, IMutableAccountStoreBase<T> where T : Account
{
    private const string KeyAccounts = "Accounts";
    private const string KeySelectedAccount = "SelectedAccount";

    private readonly IPersistenceService _persistenceService;
    protected readonly IPersistentObjectStore PersistentObjectStore;

    protected AccountStoreBase(IPersistenceService persistenceService, IPersistentObjectStore persistentObjectStore)
    {
        this._persistenceService = persistenceService;
        this.PersistentObjectStore = persistentObjectStore;
    }


    public virtual void AddAccount(T account)
    {
        var accounts = new PersistentCollection<T>(_persistenceService, KeyAccounts);
        // Contains and Remove use the collection's equality, so an account equal to a stored one
        // replaces it instead of being added twice.
        if (accounts.Contains(account))
        {
            accounts.Remove(account);
        }

        accounts.Add(account);

        // An account becomes selected only when no selection exists; later additions leave the
        // current choice unchanged.
        if (!HasSelectedAccount())
        {
            this.SetSelectedAccount(account);
        }
    }

    public void RemoveAccount(T account)
    {
        var accounts = new PersistentCollection<T>(_persistenceService, KeyAccounts);
        
        if (!accounts.Contains(account))
        {
            throw new ArgumentException("AccountNotFoundException");
        }

        // With two or more accounts, the selected one cannot be removed here; callers must select
        // another account first or use ForceRemoveAccount. GetSelectedAccount runs before any
        // removal, so an exception from it stops the call.
        if (account.Equals(GetSelectedAccount()) && accounts.Count > 1)
        {
            throw new InvalidOperationException("RemoveCurrentAccountException");
        }

        accounts.Remove(account);

        // Removing the only account also clears the selection, so HasSelectedAccount then returns
        // false.
        if (accounts.Count == 0)
        {
            PersistentObjectStore.InvalidateObject<T>(KeySelectedAccount);
        }
    }

    /// <summary>
    /// Unlike RemoveAccount, this may remove the selected account while others remain, and it moves
    /// the selection instead of refusing.
    /// </summary>
    public void ForceRemoveAccount(T account)
    {
        var accounts = new PersistentCollection<T>(_persistenceService, KeyAccounts);
        if (!accounts.Contains(account))
        {
            throw new ArgumentException("AccountNotFoundException");
        }

        accounts.Remove(account);

        if (accounts.Count == 0)
        {
            PersistentObjectStore.InvalidateObject<T>(KeySelectedAccount);
        }
        else if (!HasSelectedAccount() || account.Equals(GetSelectedAccount()))
        {
            // When the selected account is removed and accounts remain, selection falls to the
            // first one in the collection.
            var firstAccount = accounts.First();
            PersistentObjectStore.InsertObject(KeySelectedAccount, firstAccount);
        }
    }

    public void UpdateAccount(T account)
    {
        var accounts = new PersistentCollection<T>(_persistenceService, KeyAccounts);
        if (!accounts.Contains(account))
        {
            throw new Exception("AccountNotFoundException");
        }

        // Remove followed by Add replaces the stored entry that compares equal with the passed
        // instance, so the new values are kept.
        accounts.Remove(account);
        accounts.Add(account);

        // The selected account is stored as a separate copy, so it is rewritten here; otherwise it
        // would keep the old values.
        if (GetSelectedAccount().Equals(account))
        {
            SetSelectedAccount(account);
        }
    }

    public void SetSelectedAccount(T account)
    {
        // The account is stored without checking that it is in the list.
        PersistentObjectStore.InsertObject(KeySelectedAccount, account);
    }

    public IEnumerable<T> GetAccounts()
    {
        return new PersistentCollection<T>(_persistenceService, KeyAccounts);
    }

    public bool HasSelectedAccount()
    {
        return PersistentObjectStore.HasObject<T>(KeySelectedAccount);
    }

    /// <summary>
    /// A KeyNotFoundException from the store is rethrown with a message that names the selected
    /// account; other exceptions pass through unchanged.
    /// </summary>
    public T GetSelectedAccount()
    {
        try
        {
            return PersistentObjectStore.GetObject<T>(KeySelectedAccount);
        }
        catch (KeyNotFoundException)
        {
            throw new KeyNotFoundException("SelectedAccountNotFoundException");
        }
    }
}
