using System;
using GardaZo.POD.Logging;
using GardaZo.POD;
using Ixdara.Common;

namespace Ixdara.Vault.Common
{
	/// <summary>
	/// Represents a fixed amount in some currency.
	/// </summary>
    [Serializable]
    public class CurrencyAmount
    {
		/// <summary>
		/// "XXX" is the code used when no currency code is given.
		/// </summary>
		private string currencyCode_ = "XXX";

		/// <summary>
		/// 3 letter currency code.
		/// </summary>
		public string CurrencyCode {
            get { return currencyCode_; }
        }

		private decimal amount_ = 0.0M;

		/// <summary>
		/// Amount of money the card has.
		/// </summary>
		public decimal Amount {
            get { return amount_; }
        }

		/// <summary>
		/// Ctor.
		/// </summary>
		public CurrencyAmount()
		{
		}

		/// <summary>
		/// Ctor.
		/// </summary>
		/// <param name="currencyCode">The currency code.</param>
		/// <param name="amountInMajorUnits">The amount to go with the code.</param>
		public CurrencyAmount(string currencyCode, Decimal amountInMajorUnits)
		{
			this.currencyCode_ = currencyCode;
			this.amount_ = amountInMajorUnits;
		}

		/// <summary>
		/// Ctor.
		/// </summary>
		/// <param name="amountInMajorUnits">The amount to go with the code.</param>
		public CurrencyAmount(Decimal amountInMajorUnits)
		{
			this.currencyCode_ = "XXX";
			this.amount_ = amountInMajorUnits;
		}

		/// <summary>
		/// Sees if they are equal.
		/// </summary>
		/// <param name="obj">The object.</param>
		/// <returns>True if the same.</returns>
		public override bool Equals(object obj)
		{
			bool ret_val = false;

			CurrencyAmount other = obj as CurrencyAmount;
			if (other != null)
			{
				// Amounts count as equal only when the codes match exactly and case-sensitively.
				// Decimal equality ignores scale, so 1.0 and 1.00 are equal.
				if (other.currencyCode_ == this.currencyCode_)
				{
					ret_val = (other.amount_ == this.amount_);
				}
			}

			return ret_val;
		}

		/// <summary>
		/// To string.
		/// </summary>
		/// <returns>The string.</returns>
		public override string ToString()
		{
			// There is no separator, e.g. ("GBP", 12.50) gives "GBP12.50".
			return string.Format("{0}{1}", currencyCode_, amount_);
		}

		/// <summary>
		/// Gets the hashcode.
		/// </summary>
		/// <returns>The hash code.</returns>
		public override int GetHashCode()
		{
			// The hash uses only the amount. This stays consistent with Equals because equal
			// amounts hash the same, even though different codes may collide.
			return amount_.GetHashCode();
		}
	}
}
