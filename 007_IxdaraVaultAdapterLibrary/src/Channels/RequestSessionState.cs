/*
 * Lists the states a request session can be in: waiting for logon, waiting for a pending response,
 * waiting for a response, and request complete.
 */
#region Using Directives
#endregion
namespace Ixdara.Vault.AdapterLibrary.Channels
{
    //==============================================================================
    /// <summary>
    /// States of a request session.
    /// </summary>
    internal enum RequestSessionState
    {
        WaitForLogon,
        WaitForPendingResponse,
        WaitForResponse,
        RequestComplete
    }
    //==============================================================================
}
