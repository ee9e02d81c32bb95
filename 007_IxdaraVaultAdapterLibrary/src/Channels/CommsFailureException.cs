/*
 * Exception with the fixed message "Communications failure" and no other data.
 */
using System;


namespace Ixdara.Vault.AdapterLibrary.Channels
{
    internal class CommsFailureException : Exception
    {
        #region constructors

        public CommsFailureException()
            : base("Communications failure")
        {
        }

        #endregion
    }
}
