namespace Ixdara.Vault.Common {
    /// <summary>
	/// Specifies whether a vault transaction may be performed on a PINPad or must always be performed using a PC connection.
    /// </summary>
	public enum PermittedTransactionType {
		/// <summary>Transactions can be performed on a PINPad.</summary>
		Any,

		/// <summary>Only online transactions can be performed on a PINPad.</summary>
		OnlineOnly,

		/// <summary>No transactions can be performed on a PINPad.</summary>
		None,

		/// <summary>Payments (as a restricted type: the card may not be used for payments).</summary>
		Payment = 3,

		/// <summary>Pre-authorisations and offline payments.</summary>
		PreAuthorisation = 4,
    }

    /// <summary>
    /// Specifies a Card account type
    /// </summary>
    /// <remarks>In general Savings account should not be used in Australia.</remarks>
    public enum AccountType {
        /// <summary>Use the default account type</summary>
        Default,

        /// <summary>Cheque account type</summary>
        Cheque,

        /// <summary>Savings account type</summary>
        Savings,

        /// <summary>Credit account type</summary>
        Credit,

        // Other names of the values above, as the adapter writes them.
        UnselectedType = Default,
        ChequeSelected = Cheque,
        SavingsSelected = Savings,
        CreditSelected = Credit
	}


    /// <summary>
    /// Indicates what type of transaction has been made.
    /// </summary>
	public enum TransactionResult {
		/// <summary>Unknown</summary>
		Unknown				=  0,

		/// <summary>Transaction was performed</summary>
		Success				=  1,

		/// <summary>Transaction was NOT performed as requested.</summary>
		Failure				=  2,

		/// <summary>Transaction was partially performed, and an new TxID has been returned</summary>
		PartialFailure		=  3,

        /// <summary>Vault has detected a transaction is in progress at another station</summary>
		Busy				=  4,

        /// <summary>Customer cancelled the transaction</summary>
		Cancelled			=  5,

        /// <summary>Problem with underlying system. Operator attention may be required</summary>
		SystemFailure		=  6,

        /// <summary>Transaction over the specified timeout period. Result is unknown</summary>
		TimedOut			=  7,

        /// <summary>The TxID of an existing transaction is invalid</summary>
		InvalidTxID			=  8,

        /// <summary>The selected account is invalid for this card</summary>
		InvalidAccount      =  9,
        
        /// <summary>The Vault session is not open</summary>
        NoSession           = 10,

        /// <summary>The connection to the adapter or terminal was lost. Result is unknown</summary>
        Connection          = 11,

        /// <summary>The request held invalid data</summary>
        InvalidData         = 12,

        /// <summary>The TxID was used before: repeat the original, or reverse it</summary>
        RepeatAndReversal   = 13,

        /// <summary>The transaction was declined</summary>
        Declined            = 14,

        /// <summary>Transaction was performed (as some hosts report it)</summary>
        Okay                = 15,

        /// <summary>The PIN entered was wrong</summary>
        WrongPin            = 16,

        /// <summary>The transaction is not allowed for this card</summary>
        NotAllowed          = 17,

        /// <summary>The transaction was rejected</summary>
        Rejected            = 18,

        /// <summary>The authorisation was invalid</summary>
        InvalidAuthorise    = 19,

        /// <summary>Too many wrong PIN entries</summary>
        PINTryLimitExceeded = 20,

        // Other names of the values above.
        Successful          = Success,
        Approved            = Success,
        Failed              = Failure,
        Error               = Failure,
        PartialError        = PartialFailure,
        SystemError         = SystemFailure,
        Timedout            = TimedOut,
        Timeout             = TimedOut,
        UserDeclined        = Cancelled,
        CommunicationError  = Connection,
        BadData             = InvalidData

    }

	/// <summary>
	/// Specifies the processing mode used for a transaction.
	/// </summary>
	public enum ProcessingMode {
		/// <summary>Unknown processing mode</summary>
		Unknown,

		/// <summary>Transaction authorised via a real-time dial host connection</summary>
		Online,

		/// <summary>Transaction authorised using offline processing</summary>
		Offline,

		// Other names of the values above, as the adapter writes them.
		UnknownProcessingMode = Unknown,
		OnlineProcessing = Online,
		OfflineProcessing = Offline
	}

    /// <summary>
    /// Standard field names used in Vault
    /// </summary>
    public static class VaultField {
        public const string TxType = "TxType";
        public const string TxID = "TxID";
        public const string Repeat = "Repeat";
        public const string CashAmount = "CashAmount";
        public const string TipAmount = "TipAmount";
        /// <summary>
        /// The SaleAmount constant maps to the key "TotalAmount", so the constant name and the key
        /// differ.
        /// </summary>
        public const string SaleAmount = "TotalAmount";
        public const string MerchantIndex = "MerchantIndex";
        public const string Result = "Result";
        public const string ResultText = "ResultText";
        public const string TimeStamp = "TimeStamp";
        public const string AccountSelected = "AccountSelected";
        public const string ProcessingMode = "ProcessingMode";        
        public const string CardPAN = "CardPAN";
        public const string CardExpiry = "CardExpiry";
        public const string CardType = "CardType";
        public const string AcquirerRef = "AcquirerRef";
        public const string AuthCode = "AuthCode";
        public const string ReceiptImage = "ReceiptImage";
        public const string TxCurrency = "TxCurrency";
        /// <summary>
        /// Prefix only; sale item fields are stored under this prefix followed by a suffix.
        /// </summary>
        public const string SaleItem = "SaleItem-";

        public const string BranchNo = "BranchNo";

        public const string AccountNo = "AccountNo";

        public const string SerialNo = "SerialNo";

        public const string AccountID = "AccountID";

        public const string Track2Data = "Track2Data";
        public const string CardRestriction = "CardRestriction";
        public const string CardRestrictionIndex = "CardRestrictionIndex";


        public const string TippingMode = "TippingMode";
        public const string SurchargeMode = "SurchargeMode";
        public const string FinalAmount = "FinalAmount";
        public const string TerminalTipAmount = "TerminalTipAmount";
        public const string ExtrasAmount = "ExtrasAmount";
    }
}
