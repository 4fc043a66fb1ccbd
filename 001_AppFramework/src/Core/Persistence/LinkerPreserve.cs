/*
 * Holds compile-time references to the two Akavache SQLite blob cache types by reading their type
 * names and discarding the results.
 */
using Akavache;
using Akavache.Sqlite3;

namespace AppFramework.Core.Persistence
{
    public static class LinkerPreserve
    {
        // See https://github.com/mono/linker/blob/master/src/linker/Linker.Steps/PreserveDependencyLookupStep.cs#L165:L209
        static LinkerPreserve()
        {
            _ = typeof(SQLitePersistentBlobCache).FullName;
            _ = typeof(SQLiteEncryptedBlobCache).FullName;
        }
    }
}
