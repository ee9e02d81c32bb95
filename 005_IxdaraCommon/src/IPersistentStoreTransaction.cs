using System;

namespace Ixdara.Common
{
    /// <summary>
    /// A transaction on a PersistentStore: changes to Root are kept by Commit, and Dispose without
    /// Commit rolls them back.
    /// </summary>
    public interface IPersistentStoreTransaction<T> : IDisposable
    {
        T Root { get; set; }

        void Commit();
    }
}
