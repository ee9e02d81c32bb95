#region Using Directives

using Ixdara.Vault.Common;
#endregion
namespace Ixdara.Vault.AdapterLibrary
{
    //==============================================================================
    /// <summary>
    /// Status of the device printer.
    /// </summary>
    public enum PrinterStatus
    {
        Online,
        Offline,
        NoPaper,
        NotConnected,
        CoverOpen,
        ConfigError,
        POSNotConfigured
    }

    /// <summary>
    /// Interface to device printer.
    /// </summary>
    public interface IPrinter
    {
        /// <summary>
        /// Prints the supplied document.
        /// </summary>
        /// <param name="printImage"></param>
        /// <param name="printType"></param>
        /// <param name="result"> </param>
        /// <param name="prefix"></param>
        /// <returns></returns>
        bool Print(string printImage, PrintType printType, TransactionResult result, string prefix);

        /// <summary>
        /// Gets the status of the printer.
        /// </summary>
        PrinterStatus PrinterStatus { get; }
    }
    //==============================================================================
}
