/*
 * Declares the entry point for XML request work: it creates request sessions, performs logon and
 * returns a ServiceRequestResult, and logs off, flagged as explicit or not.
 */
#region Using Directives
#endregion
namespace Ixdara.Vault.AdapterLibrary.Channels
{
    //==============================================================================
    /// <summary>
    /// Interface for XML Request Session manager.
    /// </summary>
    internal interface IXMLRequestSessionManager
    {
        IXMLRequestSession CreateXMLRequestSession();
        ServiceRequestResult Logon();
        void Logoff(bool explicitLogOff);
    }
    //==============================================================================
}
