/*
 * Exception with the fixed message "Ping failure" and no other data.
 */
using System;


namespace Ixdara.Vault.AdapterLibrary.Channels
{
    internal class PingFailureException : Exception
    {
        #region constructors

        public PingFailureException()
            : base("Ping failure")
        {
        }

        #endregion
    }
}
