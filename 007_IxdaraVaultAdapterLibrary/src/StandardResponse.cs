using Ixdara.Vault.Common;

namespace Ixdara.Vault.AdapterLibrary
{
	/// <summary>
	/// Static class for generating standard error response FieldCollections or
	/// to handle common response-related processing.
	/// </summary>
	internal static class StandardResponse
	{
		/// <summary>
		/// Represents command success with no outputs.
		/// </summary>
		public static FieldCollection Success
		{
			get
			{
				// Each getter builds a new collection on every access, so callers can modify the
				// result without affecting later responses.
				FieldCollection response = new FieldCollection();
				response.SetField("Result", TransactionResult.Success.ToString());
				response.SetField("ResultText", "OK");
				return response;
			}
		}

		/// <summary>
		/// Represents the case where a Get command returns no data because
		/// nothing has been put into the buffer.
		/// </summary>
		public static FieldCollection NoReceipts
		{
			get
			{
				FieldCollection response = new FieldCollection();
				response.SetField("Result", TransactionResult.Failed.ToString());
				response.SetField("ResultText", "No receipts exist.");
				return response;
			}
		}

		/// <summary>
		/// Provides a standard response for a busy state, e.g. due to an
		/// operation being in progress.
		/// </summary>
		public static FieldCollection Busy
		{
			get
			{
				FieldCollection response = new FieldCollection();
				response.SetField("Result", TransactionResult.Busy.ToString());
				response.SetField("ResultText", "The terminal is busy.");
				return response;
			}
		}

		/// <summary>
		/// Provides a standard response for a cancelled transaction. Typically,
		/// the Vault has left the terminal in the correct state, so there is
		/// no risk associated with the condition. This condition therefore has
		/// no code of TransactionResult.RepeatAndReversal.
		/// </summary>
		public static FieldCollection Cancelled
		{
			get
			{
				FieldCollection response = new FieldCollection();
				// The result is Cancelled rather than RepeatAndReversal, because the terminal is
				// left in a known state.
				response.SetField("Result", TransactionResult.Cancelled.ToString());
				response.SetField("ResultText", "The transaction was cancelled by the operator.");
				return response;
			}
		}

		/// <summary>
		/// Standard response if the vault is not configured.
		/// </summary>
		public static FieldCollection NotConfigured
		{
			get
			{
				FieldCollection response = new FieldCollection();
				response.SetField("Result", TransactionResult.Failed.ToString());
				response.SetField("ResultText", "The Vault adapter has not been configured.");
				return response;
			}
		}

		/// <summary>
		/// Standard response if we don't have a result.
		/// </summary>
		public static FieldCollection UnknownResult
		{
			get
			{
				FieldCollection response = new FieldCollection();
				response.SetField("Result", TransactionResult.Unknown.ToString());
				response.SetField("ResultText", "The result of the transaction could not be determined.");
				return response;
			}
		}

		/// <summary>
		/// Represents the case where a serious communications error occurs that makes
		/// all further conversation impossible, such as a missing GS in the key change,
		/// or other completely unexpected responses from the host. The most recent
		/// transaction is removed from the transaction journal using the
		/// BeginUndo/EndUndo mechanism of TransactionLogger. Because of this mechanism
		/// the transaction ID will be stored but will not be returned in the table,
		/// nor will the transaction be available for any other retrieval operation.
		/// </summary>
		public static FieldCollection UnrecoverableParseError
		{
			get
			{
				FieldCollection response = new FieldCollection();
				// RepeatAndReversal marks the outcome as uncertain enough that the transaction may
				// need repeating and reversing.
				response.SetField("Result", TransactionResult.RepeatAndReversal.ToString());
				response.SetField("ResultText", "A unparseable response from the terminal was received.");
				return response;
			}
		}

		/// <summary>
		/// Represents the case where a transaction has been performed but the handshake with the
		/// terminal fails.
		/// </summary>
		public static FieldCollection TerminalNotResponding
		{
			get
			{
				FieldCollection response = new FieldCollection();
				// The result is Unknown rather than Failed, since the transaction may have
				// completed on the terminal before the handshake failed.
				response.SetField("Result", TransactionResult.Unknown.ToString());
				response.SetField("ResultText", "The terminal is not responding.");
				return response;
			}
		}

		/// <summary>
		/// Could not connect to the terminal, but we know that the operation should have started
		/// on the terminal and that the result should still be recoverable.
		/// </summary>
		public static FieldCollection JournaledNoConnection
		{
			get
			{
				FieldCollection response = new FieldCollection();
				// The result is Failed rather than Connection, unlike NoConnection, because the
				// operation is journaled and its result is still recoverable. The text is the same
				// as NoConnection, so callers must tell the two apart by the result code.
				response.SetField("Result", TransactionResult.Failed.ToString());
				response.SetField("ResultText", "Could not connect to the terminal.");
				return response;
			}
		}

		/// <summary>
		/// Response issued if we could not connect to the terminal at all.
		/// </summary>
		public static FieldCollection NoConnection
		{
			get
			{
				FieldCollection response = new FieldCollection();
				response.SetField("Result", TransactionResult.Connection.ToString());
				response.SetField("ResultText", "Could not connect to the terminal.");
				return response;
			}
		}

		/// <summary>
		/// Response issued if no session could be established with the terminal.
		/// </summary>
		public static FieldCollection LogonFailure
		{
			get
			{
				FieldCollection response = new FieldCollection();
				// This shares the Connection result with NoConnection, and only ResultText
				// distinguishes a failed logon.
				response.SetField("Result", TransactionResult.Connection.ToString());
				response.SetField("ResultText", "Could not establish session with the terminal.");
				return response;
			}
		}

		/// <summary>
		/// General system error response (most commonly used for uninitialised xml field problem)
		/// </summary>
		public static FieldCollection SystemError
		{
			get
			{
				FieldCollection response = new FieldCollection();
				response.SetField("Result", TransactionResult.RepeatAndReversal.ToString());
				response.SetField("ResultText", "A system error has occurred. Please contact technical support.");
				return response;
			}
		}

		/// <summary>
		/// This could be more than a communication failure, but the vault can't do much other than spit out 
		/// the said response.
		/// </summary>
		public static FieldCollection PrinterNotReady
		{
			get
			{
				FieldCollection response = new FieldCollection();
				response.SetField("Result", TransactionResult.RepeatAndReversal.ToString());
				response.SetField("ResultText", "The printer is not ready. Please check configuration.");
				return response;
			}
		}

		/// <summary>
		/// General response for a non-existent transaction ID.
		/// </summary>
		public static FieldCollection InvalidID
		{
			get
			{
				FieldCollection response = new FieldCollection();
				response.SetField("Result", TransactionResult.InvalidData.ToString());
				response.SetField("ResultText", "The supplied transaction ID is not valid.");
				return response;
			}
		}

		/// <summary>
		/// General response for a non-existent account ID.
		/// </summary>
		public static FieldCollection InvalidAccount
		{
			get
			{
				FieldCollection response = new FieldCollection();
				response.SetField("Result", TransactionResult.InvalidAccount.ToString());
				response.SetField("ResultText", "The supplied account ID is not valid.");
				return response;
			}
		}

		/// <summary>
		/// Response for an failure to validate the license.
		/// </summary>
		public static FieldCollection NoLicense
		{
			get
			{
				FieldCollection response = new FieldCollection();
				response.SetField("Result", TransactionResult.RepeatAndReversal.ToString());
				response.SetField("ResultText", "The Vault license is invalid or has expired.");
				return response;
			}
		}

		/// <summary>
		/// General system error response (most commonly used for uninitialised xml field problem)
		/// </summary>
		public static FieldCollection GetSystemErrorResponse(string reason)
		{
			FieldCollection response = new FieldCollection();
			// Uses the same result code as SystemError, but with caller-supplied text. A null or
			// empty reason is passed through unchanged.
			response.SetField("Result", TransactionResult.RepeatAndReversal.ToString());
			response.SetField("ResultText", reason);
			return response;
		}
	}
}
