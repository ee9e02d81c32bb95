#region Using Directives

using GardaZo.POD.Logging;

using Ixdara.Vault.AdapterLibrary.UI.DialogActions;
#endregion
namespace Ixdara.Vault.AdapterLibrary
{
    //==============================================================================
    /// <summary>
    /// Interface for operator console.
    /// </summary>
    internal interface IOperatorConsole
    {
        /// <summary>
        /// Initiates the full process of running the supplied dialogue action.
        /// </summary>
        /// <param name="action">The action to perform.</param>
        void BeginAction(DialogAction action);

        /// <summary>
        /// Causes the current action (if any) to abort,and closedown.
        /// </summary>
        void AbortAction();

        /// <summary>
        /// Waits until the current action (if any) ends.
        /// </summary>
        void WaitForAction();

        /// <summary>
        /// Performs the supplied dialogue action.
        /// </summary>
        /// <param name="action">The action to perform.</param>
        void ExecuteAction(DialogAction action);

        /// <summary>
        /// Minimises/closes and dialog to allow a transaction request form to be shown (manual entry etc.)
        /// </summary>
        void HideConsole (); 

        /// <summary>
        /// Draws a "dimming" form over the backsceen to shade it out (transparent box)
        /// </summary>
        void Dim();
    }
    //==============================================================================
}
