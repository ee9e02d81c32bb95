/*
 * Translates Windcave result codes into readable messages and merges them with the terminal's own
 * response text. The static constructor fills the table once, and after that it is only read.
 */
using System.Collections.Generic;

namespace WelraRix.Eftpos.WindcaveHIT.Models
{
	public static class ResponseCodeDictionary
	{
		static ResponseCodeDictionary()
		{
			// The property initializer runs before this body, so the dictionary already exists;
			// adding a duplicate key here would throw during type initialization.
			ResponseCodes.Add("P4", "PosDeviceId is greater than 32 characters");
			ResponseCodes.Add("P5", "PosDeviceId not matched");
			ResponseCodes.Add("P7", "Invalid transaction type");
			ResponseCodes.Add("P8", "Authentication error");
			ResponseCodes.Add("P9", "Authentication error—Station Id mismatch");
			ResponseCodes.Add("PA", "Status request error");
			ResponseCodes.Add("PB", "Init Session Error");
			ResponseCodes.Add("PC", "There is an existing transaction in progress. This must be recovered before you can proceed.");
			ResponseCodes.Add("PD", "There is a network connection issue, ensure the terminal has performed a Logon to the Windcave HOST.");
			ResponseCodes.Add("PE", "There is a network connection issue, ensure the terminal has performed a Logon to the Windcave HOST.");
			ResponseCodes.Add("PF", "There is a network connection issue, ensure the terminal has performed a Logon to the Windcave HOST.");
			ResponseCodes.Add("PG", "Init Wait Timeout");
			ResponseCodes.Add("PJ", "TxnRef not matched");
			ResponseCodes.Add("PK", "SCRHIT not enabled");
			ResponseCodes.Add("PL", "Invalid input parameter");
			ResponseCodes.Add("PM", "Txn type not allowed");
			ResponseCodes.Add("PO", "Invalid Station Id");
			ResponseCodes.Add("TQ", "HIT Start Failed— connection lost, ensure the terminal has performed a Logon to the Windcave HOST.");
		}

		private static Dictionary<string, string> ResponseCodes { get; set; } = new Dictionary<string, string>();


		public static string GetResponseDescriptionForCode(string responseCode, string windcaveResponseText)
		{
			if (string.IsNullOrWhiteSpace(responseCode))
			{
				return windcaveResponseText.Trim();
			}
			string rtn;
			if (ResponseCodes.TryGetValue(responseCode, out rtn))
			{
				// The case-insensitive match stops the same message from printing twice: "PG" with
				// "init wait timeout" returns just "Init Wait Timeout".
				if (rtn.ToLower() == windcaveResponseText.ToLower())
				{
					return rtn.Trim();
				}
				return (rtn + System.Environment.NewLine + windcaveResponseText).Trim();
			}

			// Codes not in the table are shown raw, and the lookup is case-sensitive: "ZZ" with
			// "Declined" gives Response Code :'ZZ' and then "Declined" on the next line.
			return ("Response Code :'" + responseCode + "'" + System.Environment.NewLine + windcaveResponseText).Trim();
		}
	}
}
