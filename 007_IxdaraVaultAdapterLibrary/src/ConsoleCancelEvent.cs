#region Using Directives

using GardaZo.POD.Logging;

#endregion
namespace Ixdara.Vault.AdapterLibrary
{
    //==============================================================================
    /// <summary>
    /// Handler for console cancel events.
    /// </summary>
    internal delegate void ConsoleCancelHandler();
    //==============================================================================
}
