/*
 * Records per-lane transaction and account history in a PersistentStore of TransactionJournal, so
 * it outlives the process. Every public method opens a store transaction and works on its Root.
 * Methods that change data commit before returning. Lookups open the transaction with true and
 * never commit. POS request IDs are linked to terminal request IDs, and those links are what let
 * duplicate receipts arriving by terminal ID be stored under the matching POS request. The POS
 * file is the exception: it is held only in memory fields and is not written to the store.
 */
using System;
using System.Collections.Generic;

using GardaZo.POD;
using GardaZo.POD.Encoders;
using GardaZo.POD.Logging;
using Ixdara.Common;

using Ixdara.Vault.Common;
using Ixdara.Vault.Common.Internal;

namespace Ixdara.Vault.AdapterLibrary
{
    internal class Journal : DisposableObject, IJournal
    {
        private PersistentStore<TransactionJournal> dataStore_;
        private ClassLogger logger_ = new ClassLogger();

        private DateTime posTimestamp_;
        private ByteArray posFile_;

        public Journal(string laneID, string posID)
        {
            try
            {
                // The store file name comes from the POS ID and the Version2 data-file version.
                // The directory comes from the lane ID, so each lane and POS pair gets its own
                // journal.
                dataStore_ = new PersistentStore<TransactionJournal>
                    (LaneServices.GetLaneJournalName(posID, DataFileVersion.Version2), 
                    LaneServices.GetLaneDataDirectory(laneID)
                    );
            }
            catch
            {
                // Runs the base class's constructor-failure handling and rethrows, so the caller
                // never receives a half-built journal.
                HandleConstructorException();
                throw;
            }
        }

        protected override void OnDispose()
        {
            // The null check covers a constructor that failed before the store was assigned.
            if (dataStore_ != null)
            {
                dataStore_.Dispose();
            }
        }

        public bool BeginTx(string posRequestID, string terminalRequestID, string accountID, bool isCardServiceRequest)
        {
            bool res = false;
            using (IPersistentStoreTransaction<TransactionJournal> tx = dataStore_.CreateTransaction())
            {
                // The Boolean result of RecordTxStart is passed straight back to the caller. It is
                // computed inside the same transaction that is committed.
                res = tx.Root.RecordTxStart(posRequestID, terminalRequestID, accountID, isCardServiceRequest);
                tx.Commit();
            }
            return res;
        }

        public void CompleteTx(string posRequestID, FieldCollection fields)
        {
            using (IPersistentStoreTransaction<TransactionJournal> tx = dataStore_.CreateTransaction())
            {
                tx.Root.RecordTxComplete(posRequestID, fields);
                tx.Commit();
            }
        }

        public void ForgetTx(string posRequestID, bool forgetAccount)
        {
            using (IPersistentStoreTransaction<TransactionJournal> tx = dataStore_.CreateTransaction())
            {
                tx.Root.ForgetTx(posRequestID, forgetAccount);
                tx.Commit();
            }
        }

        public bool IsPending(string posRequestID)
        {
            bool ret = false;
            // Opened with true and never committed, because this only reads.
            using (IPersistentStoreTransaction<TransactionJournal> tx = dataStore_.CreateTransaction(true))
            {
                ret = tx.Root.IsPending(posRequestID);
            }
            return ret;
        }

        public TransactionState GetTxState(string posRequestID)
        {
            TransactionState state = null;
            using (IPersistentStoreTransaction<TransactionJournal> tx = dataStore_.CreateTransaction(true))
            {
                if (tx.Root.Transactions.ContainsKey(posRequestID))
                    state = (TransactionState)tx.Root.Transactions[posRequestID];
                else
                {
                    // An unknown POS request ID is not an error. It yields a new state marked
                    // Complete with the Cancelled response, so a caller asking about a request the
                    // journal never saw treats it as finished and cancelled.
                    state = new TransactionState(posRequestID, null, null, true);
                    state.Complete = true;
                    state.Response = StandardResponse.Cancelled;
                }
            }
            return state;
        }
        public List<TransactionState> GetPendingPOSRequests()
        {
            List<TransactionState> states = new List<TransactionState>();
            using (IPersistentStoreTransaction<TransactionJournal> tx = dataStore_.CreateTransaction(true))
            {
                // Only entries whose Complete flag is false are returned.
                foreach (TransactionState state in tx.Root.Transactions.Values)
                {
                    if (!state.Complete)
                        states.Add(state);
                }
            }
            return states;
        }

        public string GetTerminalRequestID(string posRequestID)
        {
            using (IPersistentStoreTransaction<TransactionJournal> tx = dataStore_.CreateTransaction(true))
            {
                // Returns null when no terminal request has been linked to this POS request yet.
                // The transaction is disposed as the return leaves the using block.
                if (tx.Root.TerminalRequestIDs.ContainsKey(posRequestID))
                    return tx.Root.TerminalRequestIDs[posRequestID];
                else
                    return null;
            }
        }

        public void SetTerminalRequestID(string posRequestID, string requestID)
        {
            using (IPersistentStoreTransaction<TransactionJournal> tx = dataStore_.CreateTransaction(false))
            {
                // Removing first and then adding replaces any earlier link for the same POS
                // request ID instead of adding a second entry.
                tx.Root.TerminalRequestIDs.Remove(posRequestID);
                tx.Root.TerminalRequestIDs.Add(posRequestID, requestID);
                tx.Commit();
                logger_.LogDebug("Linked POS Request '{0}' to '{1}'", posRequestID, requestID);
            }
        }

        public void RecordReceipt(string terminalRequestID, string duplicateReceipt)
        {
            using (IPersistentStoreTransaction<TransactionJournal> tx = dataStore_.CreateTransaction())
            {
                // The POS request is found by searching the link table for this terminal ID, so
                // SetTerminalRequestID must have run first for the receipt to be kept.
                string posRequestID = GetPOSRequestID(tx, terminalRequestID);
                if (posRequestID != null)
                {
                    tx.Root.DuplicateReceipts.Remove(posRequestID);
                    // An earlier receipt for the same POS request is overwritten.
                    tx.Root.DuplicateReceipts.Add(posRequestID, duplicateReceipt);
                }
                else
                {
                    logger_.LogError("Unable to find POS request to match term request '{0}'", terminalRequestID);
                    // When no match is found, every current link is logged to help trace which
                    // terminal IDs were recorded. The transaction is still committed, but nothing
                    // in it was changed.
                    foreach (string key in tx.Root.TerminalRequestIDs.Keys)
                    {
                        logger_.LogDebug("POS Request '{0}' linked to '{1}'", key, tx.Root.TerminalRequestIDs[key]);
                    }
                }
                tx.Commit();
            }
        }

        private string GetPOSRequestID(IPersistentStoreTransaction<TransactionJournal> tx, string terminalRequestID)
        {
            string posRequestID = null;
            // A linear scan over all links with no early exit. If several POS requests point to
            // the same terminal ID, the last key enumerated wins; if none match, the result is
            // null.
            foreach (string key in tx.Root.TerminalRequestIDs.Keys)
            {
                if (terminalRequestID == tx.Root.TerminalRequestIDs[key])
                {
                    posRequestID = key;
                }
            }
            return posRequestID;
        }

        public string GetDuplicateReceipt(string posRequestID)
        {
            string duplicateReceipt = null;
            using (IPersistentStoreTransaction<TransactionJournal> tx = dataStore_.CreateTransaction(true))
            {
                // Returns null when no receipt was recorded for this POS request.
                if (tx.Root.DuplicateReceipts.ContainsKey(posRequestID))
                    duplicateReceipt = tx.Root.DuplicateReceipts[posRequestID];
            }
            return duplicateReceipt;
        }

        public List<string> GetDuplicateReceipts()
        {
            List<string> duplicateReceipts = new List<string>();
            using (IPersistentStoreTransaction<TransactionJournal> tx = dataStore_.CreateTransaction(true))
            {
                List<string> posRequestIDs = tx.Root.StoredPOSRequestIDs;
                // Results follow the order of StoredPOSRequestIDs. POS requests without a stored
                // receipt are skipped, so the list can be shorter than the ID list.
                foreach (string posRequestID in posRequestIDs)
                {
                    if (tx.Root.DuplicateReceipts.ContainsKey(posRequestID))
                        duplicateReceipts.Add(tx.Root.DuplicateReceipts[posRequestID]);
                }
            }
            return duplicateReceipts;
        }

        public void OpenAccount(
            string accountID,
            string stan,
            string terminalRequestID)
        {
            using (IPersistentStoreTransaction<TransactionJournal> tx = dataStore_.CreateTransaction())
            {
                // RemoveOldAccounts runs in the same transaction as the open, so both changes
                // commit together or not at all.
                tx.Root.RemoveOldAccounts();
                tx.Root.OpenAccount(accountID, stan, terminalRequestID);
                tx.Commit();
            }
        }

        public AccountState GetAccountState(string accountID)
        {
            using (IPersistentStoreTransaction<TransactionJournal> tx = dataStore_.CreateTransaction(true))
            {
                return tx.Root.GetAccountState(accountID);
            }
        }

        public void CloseAccount(string accountID, FieldCollection respFields)
        {
            using (IPersistentStoreTransaction<TransactionJournal> tx = dataStore_.CreateTransaction())
            {
                // As in OpenAccount, the cleanup and the close share one commit.
                tx.Root.RemoveOldAccounts();
                tx.Root.CloseAccount(accountID, respFields);
                tx.Commit();
            }
        }

        public string GetAccountSTAN(string accountID)
        {
            using (IPersistentStoreTransaction<TransactionJournal> tx = dataStore_.CreateTransaction(true))
            {
                return tx.Root.GetSTAN(accountID);
            }
        }

        public void UpdateAccount(string terminalRequestID, string stan)
        {
            using (IPersistentStoreTransaction<TransactionJournal> tx = dataStore_.CreateTransaction())
            {
                // The account is located by terminal request ID here, not by account ID as in the
                // other account methods.
                tx.Root.UpdateAccount(terminalRequestID, stan);
                tx.Commit();
            }
        }

        public void SavePOSFile(DateTime timestamp, ByteArray compressedFile)
        {
            // Stored only in these fields. The timestamp stays DateTime.MinValue and POSFile stays
            // null until this is first called, and the values are lost when the journal is
            // discarded.
            posTimestamp_ = timestamp;
            posFile_ = compressedFile;
        }

        public ByteArray POSFile
        {
            get { return posFile_; }
        }

        public DateTime POSFileTimestamp
        {
            get { return posTimestamp_; }
        }
    }
}
