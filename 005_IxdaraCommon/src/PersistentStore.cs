using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.Reflection;

using GardaZo.POD;
using GardaZo.POD.Logging;
using Ixdara.Common.Testing;

namespace Ixdara.Common
{
    /// <summary>
    /// Stores one root object of type T in "&lt;name&gt;.dat". Each save writes "&lt;name&gt;.tmp"
    /// first and then swaps it in, so a crash leaves a state that RecoverFiles can repair on the
    /// next open. It allows either one read/write transaction or any number of read-only ones, but
    /// not both at once.
    /// </summary>
    public class PersistentStore<T> : DisposableObject where T : new()
    {
        public PersistentStore(string name, string directory)
        {
            try
            {
                name_ = name;
                directory_ = directory;

                // Recovery must run before loading, because an interrupted save can leave only the
                // .tmp file, and LoadRoot opens just the .dat file.
                RecoverFiles();
                LoadRoot();

                logger_.LogDebug("PersistentStore '{0}' opened", name_);
                
            }
            catch
            {
                HandleConstructorException();
                throw;
            }
        }

        protected override void OnDispose()
        {
            lock (lockObject_)
            {
                if (transactionCount_ > 0)
                {
                    logger_.LogWarning("PersistentStore '{0}' closed with active transactions", name_);
                }
                else
                {
                    logger_.LogDebug("PersistentStore '{0}' closed", name_);
                }
            }
        }

        /// <summary>
        /// Check if a persistent store is present on the local filesystem.
        /// </summary>
        /// <param name="name">Name of the persistent store.</param>
        /// <param name="directory">Directory in which the store is stored.</param>
        /// <returns>True if the store is present.</returns>
        public static bool IsPresent(string name, string directory)
        {
            bool present = false;

            string primaryFile = Path.Combine(directory, name + ".dat");
            if (!File.Exists(primaryFile))
            {
                primaryFile = Path.Combine(directory, name + ".tmp");
            }
            present = File.Exists(primaryFile);

            return present;
        }

        public IPersistentStoreTransaction<T> CreateTransaction()
        {
            return CreateTransaction(false);
        }

        /// <summary>
        /// The first transaction decides the mode. While read-only transactions are open, further
        /// read-only ones are allowed and a read/write one throws; while a read/write one is open,
        /// any further request throws.
        /// </summary>
        public IPersistentStoreTransaction<T> CreateTransaction(bool readOnly)
        {
            ThrowOnDisposed();

            lock (lockObject_)
            {
                if (!readOnly && (transactionCount_ == 0))
                {
                    readOnlyMode_ = false;
                }
                else if (readOnly && (transactionCount_ == 0))
                {
                    readOnlyMode_ = true;
                }
                if (readOnly && !readOnlyMode_)
                {
                    throw new InvalidOperationException("read/write transaction is active");
                }
                if (!readOnly && (transactionCount_ > 0))
                {
                    throw new InvalidOperationException("only one concurrent read/write transaction is permitted");
                }

                transactionCount_++;

                // The transaction receives the live root reference, not a copy, so changes a
                // caller makes to a mutable T are seen in the store before Commit is called.
                return new PersistentStoreTransaction(this, root_, readOnly);
            }
        }

        private void EndTransaction(PersistentStoreTransaction txn, bool keepChanges)
        {
            ThrowOnDisposed();

            lock (lockObject_)
            {
                // The count drops before saving, so a transaction whose save throws is still
                // counted as ended.
                transactionCount_--;

                if (keepChanges)
                {
                    //
                    // Save the root object.
                    //
                    root_ = txn.Root;

                    try
                    {
                        SaveRoot();
                    }
                    catch
                    {
                        //
                        // Roll back the in-memory object by reloading it. If the save
                        // got past deleting the primary file, the new root is kept, as
                        // the next open takes it from the temporary file.
                        //
                        if (File.Exists(PrimaryFile))
                        {
                            LoadRoot();
                        }
                        throw;
                    }
                }
                else
                {
                    //
                    // Roll back the in-memory object by reloading it.
                    //
                    LoadRoot();
                }
            }
        }

        private void LoadRoot()
        {
            BinaryFormatter f = new BinaryFormatter();
            // Simple assembly style together with TypeNameBinder lets a saved file be read back
            // even when assembly versions change.
            f.AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple;
            f.Binder = new TypeNameBinder();

            using (Stream s = new FileStream(PrimaryFile, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                root_ = (T)f.Deserialize(s);

                s.Close();
            }
        }

        private void SaveRoot()
        {
            BinaryFormatter f = new BinaryFormatter();
            f.AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple;
            f.Binder = new TypeNameBinder();


            // WriteThrough plus Flush helps the new content reach the disk before the old primary
            // file is deleted.
            using (Stream s = new FileStream(TemporaryFile, FileMode.Create, FileAccess.Write, FileShare.None, 8192, FileOptions.WriteThrough))
            {
                Exceptions.PersistentStoreSavePoint1.Simulate();
                f.Serialize(s, root_);
                s.Flush();
                s.Close();
            }

            Exceptions.PersistentStoreSavePoint2.Simulate();
            // Between this delete and the Move below, only .tmp exists; RecoverFiles treats that
            // state as a completed write and promotes the .tmp file.
            File.Delete(PrimaryFile);

            Exceptions.PersistentStoreSavePoint3.Simulate();
            File.Move(TemporaryFile, PrimaryFile);
        }

        private void RecoverFiles()
        {
            // A .tmp file together with a .dat file means the write never reached the delete step,
            // so the old .dat is kept and the .tmp is discarded.
            if (File.Exists(TemporaryFile))
            {
                if (File.Exists(PrimaryFile))
                {
                    //
                    // Failure while writing changes.
                    //
                    File.Delete(TemporaryFile);
                    logger_.LogWarning("PersistentStore '{0}' has rolled back after write failure", name_);
                }
                else
                {
                    //
                    // Failure while replacing primary file.
                    //
                    File.Move(TemporaryFile, PrimaryFile);
                    logger_.LogWarning("PersistentStore '{0}' has recovered from incomplete write", name_);
                }
            }
            else
            {
                if (!File.Exists(PrimaryFile))
                {
                    //
                    // Need to create a new store.
                    //
                    logger_.LogDebug("PersistentStore '{0}' created", name_);
                    root_ = new T();
                    // Writes a new default T at once, so LoadRoot in the constructor always finds
                    // a primary file.
                    SaveRoot();
                }
            }
        }

        private string PrimaryFile
        {
            get
            {
                return Path.Combine(directory_, name_ + ".dat");
            }
        }

        private string TemporaryFile
        {
            get
            {
                return Path.Combine(directory_, name_ + ".tmp");
            }
        }

        private class PersistentStoreTransaction : DisposableObject, IPersistentStoreTransaction<T>
        {
            public PersistentStoreTransaction(PersistentStore<T> store, T root, bool readOnly)
            {
                store_ = store;
                root_ = root;
                readOnly_ = readOnly;
            }

            protected override void OnDispose()
            {
                if (!commit_)
                {
                    store_.EndTransaction(this, false);
                }
            }

            public void Commit()
            {
                ThrowOnDisposed();

                // On a read-only transaction Commit does nothing, so commit_ stays false and
                // Dispose still ends the transaction with a reload.
                if (!readOnly_)
                {
                    //
                    // Set the commit flag so Dispose
                    // doesn't try to roll back.
                    //
                    commit_ = true;
                    store_.EndTransaction(this, true);
                }
            }

            public T Root
            {
                get
                {
                    ThrowOnDisposed();
                    return root_;
                }
                set
                {
                    ThrowOnDisposed();
                    root_ = value;
                }
            }

            private bool commit_ = false;
            private T root_;
            private bool readOnly_;
            private PersistentStore<T> store_;
        }

        private object lockObject_ = new object();
        private int transactionCount_ = 0;
        private bool readOnlyMode_;

        private T root_;
        private string name_;
        private string directory_;

        private static ClassLogger logger_ = new ClassLogger();
    }

    /// <summary>
    /// Resolves serialized type names by searching every loaded assembly while ignoring the
    /// assembly name, and caches each hit.
    /// </summary>
    internal sealed class TypeNameBinder : System.Runtime.Serialization.SerializationBinder
    {
        static TypeNameBinder()
        {
            types_ = new Dictionary<string, Type>();
            //
            // Cache a list of assemblies.
            //
            assemblies_ = AppDomain.CurrentDomain.GetAssemblies();
        }

        public override Type BindToType(string assemblyName, string typeName)
        {
			//
			// HACK HACK HACK
			//
			// This routine maps a build type name from the general maintenance
			// controllers (essentially Zalledex.*) to the future ixdara targeted
			// style by replacing 'Zalledex' with 'Ixdara'.
			// 
			
			if (typeName.StartsWith("Zalledex."))
			{
				// Replace acts on every occurrence of the prefix, including one inside nested
				// generic arguments.
				typeName = typeName.Replace("Zalledex.", "Ixdara.");
			}
			
            //
            // Check for the type name in the cache.
            // 
            if (types_.ContainsKey(typeName))
            {
                return types_[typeName];
            }

            //
            // Search for a match without using the assembly name.
            //
            foreach (Assembly assembly in assemblies_)
            {
                Type t = assembly.GetType(typeName);

                // We found it, return the Type reference.
                if (t != null)
                {
                    //
                    // Add it to our cache so we don't search the assemblies for it.
                    //
                    types_.Add(typeName, t);

                    return types_[typeName];
                }
            }

            //
            // If we make it here, we couldn't find a match.  Return a null
            // reference to indicate this.
            //
            return null;
        }

        //
        // A static cache of assemblies.
        //
        private static Assembly[] assemblies_;

        //
        // A static reference cache.
        // 
        private static Dictionary<string, Type> types_;
    }
}
