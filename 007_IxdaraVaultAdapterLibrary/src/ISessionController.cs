#region Using Directives

using GardaZo.POD.Logging;
#endregion
namespace Ixdara.Vault.AdapterLibrary
{
    //==============================================================================
    /// <summary>
    /// Interface for Session controller.
    /// </summary>
    internal interface ISessionController
    {
        string SessionIdentifier
        {
            get;
        }

        void CloseSession();

        void Logon();

        void UploadTransactions();

        void DisplayAdminMenu();

        void ReprintReceipt();

        void PerformSoftwareUpdate();

        void Reconfigure();

        void DisplayConfig();

        void DisplayAbout();

        /// <summary>
        /// Checks whether a valid config file is present as per the attached POS.
        /// </summary>
        bool IsConfigured { get; }

        /// <summary>
        /// Checks whether a session is active.
        /// </summary>
        bool IsBusy { get; }
    }
    //==============================================================================
}
