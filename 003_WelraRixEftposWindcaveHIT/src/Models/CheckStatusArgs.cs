/*
 * Carries the inputs of a status check as plain settable properties, including the transaction
 * reference and the timeout and recovery flags; it holds no logic.
 */
using WelraRix.Eftpos.WindcaveHIT.Helpers;

namespace WelraRix.Eftpos.WindcaveHIT.Models
{
	public class CheckStatusArgs
	{
		public string TxnRef { get; set; }
		public int IbisSaleId { get; set; }
		public bool UseTimeout { get; set; }
		public string Button1Text { get; set; }
		public string Button2Text { get; set; }
		public string DisplayLines { get; set; }
		public string IbisText { get; set; }
		public bool IsRecovery { get; set; }
	}
}
