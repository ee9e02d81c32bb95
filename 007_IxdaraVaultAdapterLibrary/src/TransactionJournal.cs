/*
 * Keeps a bounded in-memory journal of point-of-sale requests and a separate table of accounts,
 * and makes both serializable so the whole state can be saved and restored. A request is recorded
 * with RecordTxStart, marked done with RecordTxComplete, checked with IsPending, and dropped by
 * ForgetTx or by eviction once 200 requests are held. StoredPOSRequestIDs, TerminalRequestIDs and
 * Transactions are added to and removed from together for each request ID. Accounts are opened,
 * given a STAN by terminal request ID, closed with a response, and removed either with their
 * transaction or by RemoveOldAccounts once older than AccountState.MaxAccountLifetime.
 * TransactionState and AccountState carry the per-entry data and write their own fields to the
 * stream.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using GardaZo.POD;
using System.Windows.Forms;
using Ixdara.Vault.Common;
using GardaZo.POD.Logging;
using System.Runtime.Serialization;

namespace Ixdara.Vault.AdapterLibrary
{
    [Serializable]
    public class TransactionJournal : ISerializable
    {
        /// <summary>
        /// Request IDs ordered newest first: RecordTxStart inserts at index 0 and evicts from the
        /// end, so the last element is the oldest still held.
        /// </summary>
        public List<string> StoredPOSRequestIDs = new List<string>();
        /// <summary>
        /// Maps a POS request ID to the terminal request ID given with it; RecordTxStart and
        /// ForgetTx keep it in step with Transactions.
        /// </summary>
        public Dictionary<string, string> TerminalRequestIDs = new Dictionary<string, string>();
        /// <summary>
        /// Maps a POS request ID to its TransactionState; values must be cast back on read because
        /// Hashtable is untyped.
        /// </summary>
        public Hashtable Transactions = new Hashtable();
        /// <summary>
        /// Keyed by POS request ID; within this class entries are only removed, when RecordTxStart
        /// evicts the oldest request.
        /// </summary>
        public Dictionary<string, string> DuplicateReceipts = new Dictionary<string, string>();

        /// <summary>
        /// Most request IDs held at once; when the count reaches it, RecordTxStart drops the oldest
        /// before adding a new one.
        /// </summary>
        [NonSerialized]
        public const int JournalSize = 200;

        /// <summary>
        /// Account ID to AccountState; not bounded by JournalSize, only trimmed by ForgetTx with
        /// forgetAccount set and by RemoveOldAccounts.
        /// </summary>
        private Hashtable Accounts = new Hashtable();
        [NonSerialized]
        private static ClassLogger logger_ = new ClassLogger();

        public TransactionJournal() { }
        /// <summary>
        /// Deserialization constructor: reads each collection under the same names GetObjectData
        /// writes.
        /// </summary>
        protected TransactionJournal(SerializationInfo info, StreamingContext context) {
            StoredPOSRequestIDs = (List<string>)info.GetValue("StoredPOSRequestIDs", typeof(List<string>));
            TerminalRequestIDs = (Dictionary<string, string>)info.GetValue("TerminalRequestIDs", typeof(Dictionary<string, string>));
            Transactions = (Hashtable)info.GetValue("Transactions", typeof(Hashtable));
            Accounts = (Hashtable)info.GetValue("Accounts", typeof(Hashtable));
            // GetValue throws when the name is absent from the stream, so a stream without
            // DuplicateReceipts still loads, with an empty dictionary.
            try {
                DuplicateReceipts = (Dictionary<string, string>)info.GetValue("DuplicateReceipts", typeof(Dictionary<string, string>));
            }
            catch {
                DuplicateReceipts = new Dictionary<string, string>();
            }
        }

        /// <summary>
        /// Writes all five collections under fixed names that must match those the protected
        /// constructor reads back.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context) {
            info.AddValue("StoredPOSRequestIDs", StoredPOSRequestIDs, typeof(List<string>));
            info.AddValue("TerminalRequestIDs", TerminalRequestIDs, typeof(Dictionary<string, string>));
            info.AddValue("Transactions", Transactions, typeof(Dictionary<string, AdapterLibrary.TransactionState>));
            info.AddValue("Accounts", Accounts, typeof(Dictionary<string, AdapterLibrary.AccountState>));
            info.AddValue("DuplicateReceipts", DuplicateReceipts, typeof(Dictionary<string, string>));
        }

        //
        // This function returns true if the transaction is newly recorded
        //
        public bool RecordTxStart(string posRequestID, string terminalRequestID, string accountID, bool isCardServiceRequest) {
            bool newTransaction = false;
            // An ID already in Transactions is ignored and false is returned, so a repeated start
            // keeps the first recorded state.
            if (!Transactions.ContainsKey(posRequestID)) {
                logger_.LogDebug("Recording transaction start ({0},{1},{2},{3})", posRequestID, terminalRequestID, accountID, isCardServiceRequest);
                // Eviction example: with 200 IDs held, the one at index 199 is removed from all
                // four collections, then the new ID goes to index 0, leaving 200.
                if (StoredPOSRequestIDs.Count >= JournalSize) {
                    string oldestRequest = StoredPOSRequestIDs[StoredPOSRequestIDs.Count - 1];
                    StoredPOSRequestIDs.RemoveAt(StoredPOSRequestIDs.Count - 1);
                    TerminalRequestIDs.Remove(oldestRequest);
                    Transactions.Remove(oldestRequest);
                    DuplicateReceipts.Remove(oldestRequest);
                }
                StoredPOSRequestIDs.Insert(0, posRequestID);
                // Dictionary.Add throws ArgumentException on a key already present, so
                // TerminalRequestIDs must hold no ID that Transactions lacks.
                TerminalRequestIDs.Add(posRequestID, terminalRequestID);
                Transactions.Add(posRequestID, new TransactionState(posRequestID, terminalRequestID, accountID, isCardServiceRequest));
                newTransaction = true;
            }

            return newTransaction;
        }

        public void RecordTxComplete(string posRequestID, FieldCollection response) {
            // Unknown IDs, such as ones already evicted or forgotten, are ignored; the stored
            // state object is changed in place.
            if (Transactions.ContainsKey(posRequestID)) {
                logger_.LogDebug("Recording transaction completion ({0})", posRequestID);
                ((TransactionState)Transactions[posRequestID]).Response = response;
                ((TransactionState)Transactions[posRequestID]).Complete = true;
            }
        }

        /// <summary>
        /// Removes the request from the three request collections; with forgetAccount set it also
        /// drops the account linked to the transaction, if there is one.
        /// </summary>
        public void ForgetTx(string posRequestID, bool forgetAccount) {
            if (Transactions.ContainsKey(posRequestID)) {
                logger_.LogDebug("Forgetting transaction '{0}'", posRequestID);
                TransactionState state = (TransactionState)Transactions[posRequestID];
                if (forgetAccount && state.AccountID != null) {
                    logger_.LogDebug("Forgetting account '{0}'", state.AccountID);
                    Accounts.Remove(state.AccountID);
                }
                Transactions.Remove(posRequestID);
                TerminalRequestIDs.Remove(posRequestID);
                StoredPOSRequestIDs.Remove(posRequestID);
            }
        }

        /// <summary>
        /// False for IDs not in the journal; true only while a recorded transaction has not been
        /// marked complete.
        /// </summary>
        public bool IsPending(string posRequestID) {
            bool pending = false;

            if (Transactions.ContainsKey(posRequestID)) {
                pending = !((TransactionState)Transactions[posRequestID]).Complete;
            }
            return pending;
        }

        public void RemoveOldAccounts() {
            // Keys are collected first and removed after the loop, because changing a Hashtable
            // while enumerating it makes the enumerator throw.
            List<object> removalList = new List<object>();
            
            TimeSpan lifetime;
            foreach (DictionaryEntry entry in Accounts) {
                lifetime = RealTimeClock.UtcNow - ((AccountState)entry.Value).CreateTime;
                // With MaxAccountLifetime at its initial 31 days, an account created 32 days ago
                // is removed and one created 30 days ago is kept.
                if (lifetime > AccountState.MaxAccountLifetime) {
                    removalList.Add(entry.Key);
                }
            }
            foreach (object accountId in removalList) {
                Accounts.Remove(accountId);
            }
        }

        public void OpenAccount(string accountID, string stan, string terminalRequestID) {
            // Hashtable.Add throws ArgumentException if accountID is already open and
            // ArgumentNullException if it is null; the log line shows a null stan as empty.
            Accounts.Add(accountID, new AccountState(accountID, stan, terminalRequestID));
            logger_.LogDebug("Opened account (id='{0}', stan='{1}', reqID='{2}')", 
                                accountID, stan != null ? stan : "", terminalRequestID);
        }

        /// <summary>
        /// Returns null rather than throwing when the account is unknown.
        /// </summary>
        public AccountState GetAccountState(string accountID) {
            if (Accounts.ContainsKey(accountID)) {
                return (AccountState)Accounts[accountID];
            }
            else {
                return null;
            }
        }
        /// <summary>
        /// Marks the account closed and keeps its response; the entry stays in the table until
        /// forgotten or aged out. Unknown IDs are ignored.
        /// </summary>
        public void CloseAccount(string accountID, FieldCollection respFields) {
            if (Accounts.ContainsKey(accountID)) {
                ((AccountState)Accounts[accountID]).Closed = true;
                ((AccountState)Accounts[accountID]).Response = respFields;
                logger_.LogDebug("Closed account (id='{0}')", accountID);
            }
        }

        /// <summary>
        /// Matches on TerminalRequestID, not account ID, and sets the STAN on every matching
        /// account; no match changes nothing. Only the stored objects change, not the table, so the
        /// enumeration is not disturbed.
        /// </summary>
        public void UpdateAccount(string terminalRequestID, string stan) {
            foreach (DictionaryEntry entry in Accounts) {
                if (((AccountState)entry.Value).TerminalRequestID == terminalRequestID) {
                    ((AccountState)entry.Value).STAN = stan;
                    logger_.LogDebug("Updated account (id='{0}', stan='{1}', reqID='{2}')", 
                                        entry.Key, ((AccountState)entry.Value).STAN, ((AccountState)entry.Value).TerminalRequestID);
                }
            }
        }

        /// <summary>
        /// Null both for an unknown account and for an account whose STAN is null.
        /// </summary>
        public string GetSTAN(string accountID) {
            if (Accounts.ContainsKey(accountID)) {
                return ((AccountState)Accounts[accountID]).STAN;
            }
            else {
                return null;
            }
        }
    }
    
    /// <summary>
    /// Per-request record stored in TransactionJournal.Transactions; Complete and Response are
    /// filled in by RecordTxComplete.
    /// </summary>
    [Serializable]
    public class TransactionState : ISerializable
    {
        public TransactionState(string posReqID, string terminalReqID, string accountID, bool isCardServiceRequest) {
            // BeginTime is taken from DateTime.UtcNow here and is restored, not reset, when
            // deserialized.
            this.BeginTime = DateTime.UtcNow;
            this.POSRequestID = posReqID;
            this.TerminalRequestID = terminalReqID;
            this.AccountID = accountID;
            this.Complete = false;
            this.Response = null;
            this.IsCardServiceRequest = isCardServiceRequest;
        }

        /// <summary>
        /// Reads fields under the names GetObjectData writes; Response comes back null for a
        /// transaction that was saved before completion.
        /// </summary>
        protected TransactionState(SerializationInfo info, StreamingContext context) {
            this.BeginTime = info.GetDateTime("BeginTime");
            this.POSRequestID = info.GetString("POSRequestID");
            this.AccountID = info.GetString("AccountID");
            this.TerminalRequestID = info.GetString("TerminalRequestID");
            this.IsCardServiceRequest = info.GetBoolean("IsCardServiceRequest");
            this.Complete = info.GetBoolean("Complete");
            this.Response = (FieldCollection)info.GetValue("Response", typeof(FieldCollection));
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context) {
            info.AddValue("BeginTime", this.BeginTime);
            info.AddValue("POSRequestID", this.POSRequestID);
            info.AddValue("AccountID", this.AccountID);
            info.AddValue("TerminalRequestID", this.TerminalRequestID);
            info.AddValue("IsCardServiceRequest", this.IsCardServiceRequest);
            info.AddValue("Complete", this.Complete);
            info.AddValue("Response", this.Response, typeof(FieldCollection));
        }

        public DateTime BeginTime { get; private set; }
        public string POSRequestID { get; set; }
        public string AccountID { get; set; }
        public string TerminalRequestID { get; set; }
        public bool IsCardServiceRequest { get; set; }
        public bool Complete { get; set; }
        public FieldCollection Response { get; set; }
    }
    
    /// <summary>
    /// Per-account record held in the journal's account table; CreateTime decides expiry in
    /// RemoveOldAccounts.
    /// </summary>
    [Serializable]
    public class AccountState : ISerializable
    {
        public string AccountID { get; private set; }
        public DateTime CreateTime { get; private set; }
        public string STAN { get; set; }
        public string TerminalRequestID { get; private set; }

        public bool Closed { get; set; }
        public FieldCollection Response { get; set; }

        /// <summary>
        /// Static, so it is shared by all accounts and written to no stream; changing it affects
        /// the next RemoveOldAccounts call.
        /// </summary>
        [NonSerialized]
        public static TimeSpan MaxAccountLifetime = TimeSpan.FromDays(31);

        public AccountState(string accountID, string stan, string terminalRequestID) {
            AccountID = accountID;
            STAN = stan;
            TerminalRequestID = terminalRequestID;
            CreateTime = RealTimeClock.UtcNow;
        }

        protected AccountState(SerializationInfo info, StreamingContext context) {
            AccountID = info.GetString("AccountID");
            CreateTime = info.GetDateTime("CreateTime");
            STAN = info.GetString("STAN");
            TerminalRequestID = info.GetString("TerminalRequestID");
            Closed = info.GetBoolean("Closed");
            Response = (FieldCollection)info.GetValue("Response", typeof(FieldCollection));
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context) {
            info.AddValue("AccountID", AccountID);
            info.AddValue("CreateTime", CreateTime);
            info.AddValue("STAN", STAN);
            info.AddValue("TerminalRequestID", TerminalRequestID);
            info.AddValue("Closed", Closed);
            info.AddValue("Response", Response, typeof(FieldCollection));
        }
    }
}
