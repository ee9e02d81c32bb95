/*
 * Declares the state that request handling on one terminal shares: it marks requests as started or
 * ended with an in-progress flag, and holds the logon result, the workstation and channel details,
 * the journal, printer and console, a provisional transaction result, and card restrictions that
 * are checked against a card prefix.
 */
#region Using Directives
using System;
using System.Collections.Generic;

using Ixdara.Vault.Common;
#endregion
namespace Ixdara.Vault.AdapterLibrary.Channels
{
    //==============================================================================
    /// <summary>
    /// State shared by a terminal session.
    /// </summary>
    internal interface ITerminalSessionState
    {
        void StartRequest();

        void EndRequest();

        bool POSRequestInProgress { get; }

        ServiceRequestResult LogonState { get; set; }

        string WorkstationID { get; }

        IJournal Journal { get; }

        IPrinter Printer { get; }

        ConsoleUserInterface Console { get; }

        void GetOperatorConfirmation();

        string FinalMessage { get; set; }

        string GenerateRequestID();

        bool IsSerialChannel { get; }

        bool IsTCPIPChannel { get; }

        int DeviceChannelPort { get; }

        PermittedTransactionType GetPermittedType(string prefix);

        void SetCardRestrictions(List<CardRestriction> restrictions);

        string PrefixOfLastCard { get; set; }

        int AppliedCardRestrictionIndex { get; }

        TransactionResult ProvisionalTransactionResult { get; set; }

        /// <summary>
        /// restrictedTypes is a params array, so callers may list any number of transaction types,
        /// including none.
        /// </summary>
        bool CheckCardRestrictions(string prefix, params PermittedTransactionType[] restrictedTypes);
    }
    //==============================================================================
}
