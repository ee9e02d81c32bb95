/*
 * Orders TransactionState values by ascending BeginTime, so a sort with this comparer puts the
 * earliest-begun transaction first.
 */
using System.Collections.Generic;

namespace Ixdara.Vault.AdapterLibrary.Channels
{
    //**********************************************************************
    internal class TransactionStateTimeCompare : IComparer<TransactionState>
    {
        public int Compare(TransactionState x, TransactionState y)
        {
            return x.BeginTime.CompareTo(y.BeginTime);
        }
    }
}
