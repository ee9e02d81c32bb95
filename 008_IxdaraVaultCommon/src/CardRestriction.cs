using System;

namespace Ixdara.Vault.Common
{
	/// <summary>
	/// A restriction for the usage of a card.
	/// </summary>
	public class CardRestriction
	{
		/// <summary>
		/// Constructor with prefix only.
		/// </summary>
		/// <param name="prefix">The prefix for the card.</param>
		/// <param name="transactionType"></param>
		public CardRestriction(string prefix, PermittedTransactionType transactionType)
		{
			// Assigning through the private setter runs the 1 to 6 character check, so no instance
			// can hold an out-of-range prefix.
			CardPrefix = prefix;
			TransactionType = transactionType;
		}

		/// <summary>
		/// Constructor with prefix and tag.
		/// </summary>
		/// <param name="prefix">The prefix for the card.</param>
        /// <param name="transactionType"></param>
        /// <param name="tag"></param>
		public CardRestriction(string prefix, PermittedTransactionType transactionType, object tag)
		{
			CardPrefix = prefix;
			TransactionType = transactionType;
			// Tag is opaque to this class and takes no part in matching.
			Tag = tag;
		}

		private string prefix_;
		/// <summary>
		/// The card prefix.
		/// </summary>
		public string CardPrefix
		{
			get { return prefix_; }
			private set 
			{
				// Trim is used only for the length check; the untrimmed value is stored, so a
				// prefix with surrounding spaces passes but must match those spaces in the pan. A
				// null prefix throws NullReferenceException rather than ArgumentException.
				if (value.Trim().Length > 6)
				{
					throw new ArgumentException("prefix must have between 1 to 6 digits");
				}

				if (value.Trim().Length < 1)
				{
					throw new ArgumentException("prefix must have between 1 to 6 digits");
				}

				prefix_ = value; 
			}
		}

		/// <summary>
		/// Determines if the given pan matches this restriciton.
		/// </summary>
		/// <param name="pan">The pan to match.</param>
		/// <returns>True if it is permitted, false otherwise.</returns>
		public bool Matches(string pan)
		{
			bool ret_val = false;

			// A pan shorter than the prefix never matches, so Substring cannot throw here. The
			// comparison is exact and case-sensitive, e.g. prefix "4571" matches
			// "4571123412341234" but not "457".
			if (pan.Length >= prefix_.Length)
			{
				string prefix = pan.Substring(0, prefix_.Length);
				ret_val = (prefix == prefix_);
			}

			return ret_val;
		}

        private PermittedTransactionType transactionType_;
		/// <summary>
        /// The type of transaction permitted for this card.
		/// </summary>
		public PermittedTransactionType TransactionType {
            get { return transactionType_; }
            private set { transactionType_ = value; }
        }

        private object tag_;
		/// <summary>
		/// Client specified tag.
		/// </summary>
		public object Tag {
            get { return tag_; }
            private set { tag_ = value; }
        }
	}
}
