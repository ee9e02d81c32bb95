#region Using Directives
using System;
using System.Collections.Generic;

using GardaZo.POD;

using Ixdara.Vault.Common;

#endregion
namespace Ixdara.Vault.AdapterLibrary
{
    //==============================================================================
    /// <summary>
    /// Interface for transaction journal.
    /// </summary>
    internal interface IJournal
    {
        /// <summary>
        /// Creates and transaction journal record
        /// </summary>
        /// <param name="posRequestID"></param>
        /// <param name="terminalRequestID"></param>
        /// <param name="accountID"></param>
        /// <returns></returns>
        bool BeginTx(string posRequestID, string terminalRequestID, string accountID, bool isCardServiceRequest);

        /// <summary>
        /// Completes a transaction journal record with the supplied key-sequence digest
        /// </summary>
        /// <param name="posRequestID"></param>
        /// <param name="fields"></param>
        void CompleteTx(string posRequestID, FieldCollection fields);

        /// <summary>
        /// Forgets about a transaction in progress at the POS end.
        /// </summary>
        /// <param name="posRequestID"></param>
        /// <param name="forgetAccount"></param>
        void ForgetTx(string posRequestID, bool forgetAccount);

        /// <summary>
        /// Gets the state (pending/complete/unknown) of the journal transaction record 
        /// </summary>
        /// <param name="posRequestID"></param>
        /// <returns></returns>
        TransactionState GetTxState(string posRequestID);

        /// <summary>
        /// Obtains the complete list of pending POS requests.
        /// </summary>
        /// <returns>The list of pending POS requests.</returns>
        List<TransactionState> GetPendingPOSRequests();

        /// <summary>
        /// Gets the terminal request ids ("POSPac-....") associated with the POS request
        /// </summary>
        /// <param name="posRequestID"></param>
        /// <returns></returns>
        string GetTerminalRequestID(string posRequestID);

        /// <summary>
        /// Sets the terminal request id ("POSPac-....") 
        /// </summary>
        /// <param name="posRequestID"></param>
        /// <param name="requestID"></param>
        void SetTerminalRequestID(string posRequestID, string requestID);

        /// <summary>
        /// Checks if the POS request currently has unknown state read only lock
        /// </summary>
        /// <param name="posRequestID"></param>
        /// <returns></returns>
        bool IsPending(string posRequestID);

        /// <summary>
        /// When a transaction is completed, the managed transaction header can be stored here.
        /// </summary>
        /// <param name="terminalRequestID"></param>
        /// <param name="duplicateReceipt"></param>
        void RecordReceipt(string terminalRequestID, string duplicateReceipt);

        /// <summary>
        /// Gets the managed transaction header from a recently completed transaction.
        /// </summary>
        /// <param name="posRequestID"></param>
        /// <returns></returns>
        string GetDuplicateReceipt(string posRequestID);

        /// <summary>
        /// Gets the list of up to 10 duplicate receipts kept in memory for the reprint receipt function.
        /// </summary>
        /// <returns></returns>
        List<string> GetDuplicateReceipts();

        /// <summary>
        /// Saves the basic POS request and response to a folder/file.
        /// </summary>
        /// <param name="timestamp"></param>
        /// <param name="compressedFile"></param>
        void SavePOSFile(DateTime timestamp, ByteArray compressedFile);

        /// <summary>
        /// Creates an account datafile that locks the account to the current POS Request.
        /// </summary>
        /// <param name="accountID"></param>
        /// <param name="stan"></param>
        /// <param name="terminalRequestID"></param>
        void OpenAccount(string accountID, string stan, string terminalRequestID);

        /// <summary>
        /// Obtains the state of the account currently associated with the POS Request
        /// (where the account has been opened because the merchant has swiped.)
        /// </summary>
        /// <param name="accountID"></param>
        /// <returns></returns>
        AccountState GetAccountState(string accountID);

        /// <summary>
        /// Deletes the account datafile.
        /// </summary>
        /// <param name="accountID"></param>
        /// <param name="respFields"></param>
        void CloseAccount(string accountID, FieldCollection respFields);

        /// <summary>
        /// Updates the current request ID and STAN for an account, to reflect the status of 
        /// an account that has caused a partial postage.
        /// </summary>
        /// <param name="terminalRequestID"></param>
        /// <param name="stan"></param>
        void UpdateAccount(string terminalRequestID, string stan);

        /// <summary>
        /// Gets the STAN from the account datafile.
        /// </summary>
        /// <param name="accountID"></param>
        /// <returns></returns>
        string GetAccountSTAN(string accountID);
    }
    //==============================================================================
}
