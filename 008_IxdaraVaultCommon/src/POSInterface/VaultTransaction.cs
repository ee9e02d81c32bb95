using System;
using System.Collections.Generic;
using Ixdara.Vault.Common;

namespace Ixdara.Vault.POSInterface
{
    /// <summary>
    /// A request to the adapter. The class name is sent as the TxType; the response fills
    /// ResultText, TxInfo and CardInfo.
    /// </summary>
    public abstract class VaultTransaction
    {
        protected VaultTransaction(string txID)
        {
            TxID = txID;
        }

        /// <summary>The POS's identifier of the transaction (unique per journaled request).</summary>
        public string TxID { get; set; }

        public string ResultText { get; internal set; }

        public TransactionInfo TxInfo { get; internal set; }

        public CardInfo CardInfo { get; internal set; }

        /// <summary>
        /// The request's fields, after TxType and TxID.
        /// </summary>
        internal virtual void AddFields(FieldCollection request)
        {
        }

        /// <summary>
        /// Reads the response's fields into the transaction.
        /// </summary>
        internal virtual void ReadResponse(FieldCollection response)
        {
            ResultText = response.GetField<string>(VaultField.ResultText, null);
            TxInfo = new TransactionInfo(
                response.GetField<string>("ReceiptImage", null),
                response.GetField<string>("AcquirerRef", null));
            CardInfo = new CardInfo(
                response.GetField<string>("CardType", null),
                response.GetField<string>("CardPAN", null));
        }

        /// <summary>Each request without a POS identifier gets one of its own.</summary>
        internal static string NewTxID()
        {
            return Guid.NewGuid().ToString("N").Substring(0, 16);
        }
    }

    /// <summary>What the terminal reported of a completed transaction.</summary>
    public class TransactionInfo
    {
        internal TransactionInfo(string duplicateReceiptImage, string acquirerReference)
        {
            DuplicateReceiptImage = duplicateReceiptImage;
            AcquirerReference = acquirerReference;
        }

        public string DuplicateReceiptImage { get; private set; }

        public string AcquirerReference { get; private set; }
    }

    /// <summary>The card used, as the terminal reported it (the PAN is masked).</summary>
    public class CardInfo
    {
        internal CardInfo(string cardType, string pan)
        {
            CardType = cardType;
            PAN = pan;
        }

        public string CardType { get; private set; }

        public string PAN { get; private set; }
    }

    /// <summary>A payment, with optional cash out and sale items.</summary>
    public class PurchaseTransaction : VaultTransaction
    {
        public PurchaseTransaction(string txID, decimal amount)
            : base(txID)
        {
            SaleItems = new List<SaleItem> { SaleItem.GeneralGoodsAndServices(amount) };
        }

        public decimal CashOutAmount { get; set; }

        /// <summary>The items of the sale; their total is the amount paid.</summary>
        public List<SaleItem> SaleItems { get; private set; }

        internal override void AddFields(FieldCollection request)
        {
            AddAmounts(request, SaleItems);
            if (CashOutAmount != 0m)
            {
                request.SetField(VaultField.CashAmount, CashOutAmount);
            }
        }

        internal static void AddAmounts(FieldCollection request, List<SaleItem> items)
        {
            decimal total = 0m;
            for (int idx = 0; idx < items.Count; idx++)
            {
                total += items[idx].TotalAmount;
                request.SetField("SaleItem-" + (idx + 1), items[idx]);
            }
            request.SetField(VaultField.SaleAmount, total);
        }
    }

    /// <summary>A refund of the amount (given as a positive value).</summary>
    public class RefundTransaction : VaultTransaction
    {
        public RefundTransaction(string txID, decimal amount)
            : base(txID)
        {
            SaleItems = new List<SaleItem> { SaleItem.GeneralGoodsAndServices(amount) };
        }

        public List<SaleItem> SaleItems { get; private set; }

        internal override void AddFields(FieldCollection request)
        {
            PurchaseTransaction.AddAmounts(request, SaleItems);
        }
    }

    /// <summary>
    /// A transaction whose outcome the POS does not know: the adapter repeats the journaled
    /// response of the original TxID.
    /// </summary>
    public class UnknownVaultTransaction : VaultTransaction
    {
        public UnknownVaultTransaction(string txID)
            : base(txID)
        {
        }

        internal override void AddFields(FieldCollection request)
        {
            request.SetField(VaultField.Repeat, true);
        }
    }

    public class UploadOfflineTransaction : VaultTransaction
    {
        public UploadOfflineTransaction()
            : base(NewTxID())
        {
        }
    }

    public class ReprintReceiptTransaction : VaultTransaction
    {
        public ReprintReceiptTransaction()
            : base(NewTxID())
        {
        }
    }

    public class SettlementCutoverTransaction : VaultTransaction
    {
        public SettlementCutoverTransaction()
            : base(NewTxID())
        {
        }
    }

    public class DisplayAdminMenuTransaction : VaultTransaction
    {
        public DisplayAdminMenuTransaction()
            : base(NewTxID())
        {
        }
    }
}
