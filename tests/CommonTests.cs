using System;
using System.Collections.Generic;
using System.IO;
using Ixdara.Common;
using Ixdara.Common.Testing;
using Xunit;

namespace Tests {
  public class CommonTests : IDisposable {
    readonly string dir_ = Path.Combine(Path.GetTempPath(), "store-" + Guid.NewGuid().ToString("N"));

    public CommonTests() {
      Directory.CreateDirectory(dir_);
    }

    public void Dispose() {
      Directory.Delete(dir_, true);
    }

    PersistentStore<List<string>> Open() {
      return new PersistentStore<List<string>>("Journal", dir_);
    }

    static List<string> Read(PersistentStore<List<string>> store) {
      using (IPersistentStoreTransaction<List<string>> txn = store.CreateTransaction(true)) {
        return txn.Root;
      }
    }

    // A committed change is seen by a new store on the same folder; a change disposed without
    // Commit, or "committed" on a read-only transaction, is rolled back.
    [Fact]
    public void CommitPersistsAndUncommittedChangesRollBack() {
      using (PersistentStore<List<string>> store = Open()) {
        using (IPersistentStoreTransaction<List<string>> txn = store.CreateTransaction()) {
          txn.Root.Add("kept");
          txn.Commit();
        }
        using (IPersistentStoreTransaction<List<string>> txn = store.CreateTransaction()) {
          txn.Root.Add("dropped");
        }
        using (IPersistentStoreTransaction<List<string>> ro = store.CreateTransaction(true)) {
          ro.Root.Add("read-only");
          ro.Commit();
        }
        Assert.Equal(new[] { "kept" }, Read(store));
      }
      using (PersistentStore<List<string>> store = Open()) {
        Assert.Equal(new[] { "kept" }, Read(store));
      }
    }

    // Any number of read-only transactions, or one read/write transaction, but never both.
    [Fact]
    public void ReadOnlyAndReadWriteTransactionsExcludeEachOther() {
      using (PersistentStore<List<string>> store = Open()) {
        using (store.CreateTransaction(true))
        using (store.CreateTransaction(true)) {
          Assert.Throws<InvalidOperationException>(() => store.CreateTransaction(false));
        }
        using (store.CreateTransaction(false)) {
          Assert.Throws<InvalidOperationException>(() => store.CreateTransaction(false));
          Assert.Throws<InvalidOperationException>(() => store.CreateTransaction(true));
        }
        store.CreateTransaction(false).Dispose();
      }
    }

    // A save that fails before the old file is deleted leaves the old data, in memory too; one
    // that fails after leaves only the new temporary file, which the next open takes as the data.
    [Fact]
    public void InterruptedSaveIsRepairedOnNextOpen() {
      try {
        using (PersistentStore<List<string>> store = Open()) {
          Exceptions.PersistentStoreSavePoint2.Enabled = true;
          Commit(store, "lost");
          Exceptions.PersistentStoreSavePoint2.Enabled = false;
          Assert.Empty(Read(store));
        }
        using (PersistentStore<List<string>> store = Open()) {
          Assert.Empty(Read(store));
          Exceptions.PersistentStoreSavePoint3.Enabled = true;
          Commit(store, "saved");
        }
        Assert.False(File.Exists(Path.Combine(dir_, "Journal.dat")));
        Exceptions.PersistentStoreSavePoint3.Enabled = false;
        using (PersistentStore<List<string>> store = Open()) {
          Assert.Equal(new[] { "saved" }, Read(store));
        }
        Assert.False(File.Exists(Path.Combine(dir_, "Journal.tmp")));
      } finally {
        Exceptions.PersistentStoreSavePoint2.Enabled = false;
        Exceptions.PersistentStoreSavePoint3.Enabled = false;
      }
    }

    static void Commit(PersistentStore<List<string>> store, string item) {
      using (IPersistentStoreTransaction<List<string>> txn = store.CreateTransaction()) {
        txn.Root.Add(item);
        Assert.Throws<UnauthorizedAccessException>(() => txn.Commit());
      }
    }
  }
}
