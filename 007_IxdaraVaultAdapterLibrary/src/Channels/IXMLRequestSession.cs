/*
 * Declares a disposable session that sends an XML request as a string and then waits, up to a
 * timeout the caller gives, for a string response.
 */
#region Using Directives
using System;
#endregion
namespace Ixdara.Vault.AdapterLibrary.Channels
{
    //==============================================================================
    /// <summary>
    /// Interface for XML Request Session.
    /// </summary>
    internal interface IXMLRequestSession : IDisposable
    {
        void SendRequest(string request);
        string WaitForResponse(TimeSpan timeout);
    }
    //==============================================================================
}
