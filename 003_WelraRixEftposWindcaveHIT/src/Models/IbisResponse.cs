/*
 * Wraps a deserialized WindcaveHITResponse and turns its string fields into the flags and text the
 * caller needs: completion, approval, enabled buttons, error messages and a receipt wrapped to the
 * terminal's width. Windcave flags count as true only when they equal "1". Setting UnexpectedError
 * also marks the wrapped response complete. IsRecovery must be set before InvalidResponseText is
 * read if the display lines are to be added to the result text.
 */
using System.ComponentModel;

namespace WelraRix.Eftpos.WindcaveHIT.Models
{
	public class IbisResponse
	{
		private enum eStatusId
		{
			[Description("Unknown status")] Unknown = 0,

			[Description("Initiating")] Initiating = 1,

			[Description("Transaction Started")] TransactionStarted = 2,
			[Description("Transaction Started")] TransactionStartedDupe = 3,

			[Description("Processing")] Processing = 4,

			[Description("Authenticating")] Authenticating = 5,

			[Description("Transaction Completed")] TransactionCompleted = 6,
		}

		private const string IsTrue = "1";
		private string _unexpectedError;

		private WindcaveHITResponse WindcaveResponse { get; set; }
		public bool IsRecovery { get; set; }

		public IbisResponse(WindcaveHITResponse windcaveResponse)
		{
			WindcaveResponse = windcaveResponse;
		}

		public bool IsComplete => (WindcaveResponse.Complete == IsTrue);
		public bool HasUnexpectedError => !(string.IsNullOrWhiteSpace(UnexpectedError));
		public bool DoButtonsNeedToBeSet
		{
			get
			{
				if (WindcaveResponse?.B1?.En == IsTrue || WindcaveResponse?.B2?.En == IsTrue)
				{
					return true;
				}
				return false;
			}
		}
		public string Button1Text
		{
			get
			{
				if (WindcaveResponse?.B1?.En == IsTrue)
				{
					return WindcaveResponse.B1.Text;
				}
				return "";
			}
		}
		public string Button2Text
		{
			get
			{
				if (WindcaveResponse?.B2?.En == IsTrue)
				{
					return WindcaveResponse.B2.Text;
				}
				return "";
			}
		}
		public string UnexpectedError
		{
			get { return _unexpectedError; }
			set
			{
				// Any assignment, even an empty string, forces Complete to "1", so IsComplete
				// turns true.
				WindcaveResponse.Complete = IsTrue;
				_unexpectedError = value;
			}
		}

		/// <summary>
		/// An initial reply that is already complete is treated as a failure and its message is
		/// returned; an incomplete reply passes with empty text.
		/// </summary>
		public bool IsIntialResponseOK(out string invalidResponseText)
		{
			// Checking if Windcave Response is Complete
			if (IsComplete)
			{
				invalidResponseText = InvalidResponseText;
				return false;
			}
			invalidResponseText = "";
			return true;
		}

		public string InvalidResponseText
		{
			get
			{
				if (WindcaveResponse.Result == null)
				{
					return DisplayLines;
				}
				if (IsRecovery)
				{
					// In recovery the display lines are put before RT, and both become the
					// fallback text that the dictionary combines with the code's message.
					return ResponseCodeDictionary.GetResponseDescriptionForCode(WindcaveResponse.Result.RC, DisplayLines + System.Environment.NewLine + WindcaveResponse.Result.RT);
				}
				return ResponseCodeDictionary.GetResponseDescriptionForCode(WindcaveResponse.Result.RC, WindcaveResponse.Result.RT);
			}
		}
		public string DisplayLines => (WindcaveResponse.DL1 + System.Environment.NewLine + WindcaveResponse.DL2).Trim();

		private int ReceiptWidthChars
		{
			get
			{
				int num;
				// A missing or unparseable width, or one under 30, becomes 30: "24" gives 30,
				// while "40" stays 40.
				if (int.TryParse(WindcaveResponse.RcptW, out num))
				{
					if (num < 30)
						return 30;
					return num;
				}
				return 30;
			}
		}
		public bool IsTransactionApproved => WindcaveResponse?.Result?.AP == IsTrue;

		public string ReceiptText
		{
			get
			{
				if (WindcaveResponse.Rcpt == null)
				{
					return "";
				}
				string text1 = WindcaveResponse.Rcpt.Trim();
				// The doubled braces emit literal ones, giving for example ".{30}". Each run of 30
				// characters gets a newline after it, and because . does not match a line break,
				// counting restarts on each existing line.
				string searchUpTo = $".{{{ReceiptWidthChars}}}";
				string replaceTo = "$0" + System.Environment.NewLine;
				// If the regex throws, the trimmed receipt is returned unwrapped.
				try
				{
					text1 = System.Text.RegularExpressions.Regex.Replace(text1, searchUpTo, replaceTo).Trim();
				}
				catch (System.Exception)
				{
				}
				return text1;
			}
		}
		public string CardName => WindcaveResponse?.Result?.CT ?? "";
		public string WindcaveTxnRef => WindcaveResponse?.Result?.TR ?? "";
		public bool IsTransactionInProgress => WindcaveResponse?.Result?.RC == "PC"; //A transaction is already in progress on the terminal 

		public string WindcaveXMLResponse => Helpers.GeneralHelper.SerializeToXML(WindcaveResponse);

		public string IbisTxnRef => WindcaveResponse?.TxnRef;
	}
}
