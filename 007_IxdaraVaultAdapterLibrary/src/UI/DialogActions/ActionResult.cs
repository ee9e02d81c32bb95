/*
 * Lists how a dialog action can end: still in progress, completed, cancelled, aborted or timed
 * out.
 */
#region Using Directives

#endregion
namespace Ixdara.Vault.AdapterLibrary.UI.DialogActions
{
    //==============================================================================
    public enum ActionResult
    {
        InProgress,
        Completed,
        Cancelled,
        Aborted,
        TimedOut
    }
    //==============================================================================
}
