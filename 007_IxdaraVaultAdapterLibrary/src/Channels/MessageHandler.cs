#region Using Directives
#endregion
namespace Ixdara.Vault.AdapterLibrary.Channels
{
    //==============================================================================
    /// <summary>
    /// Defines generic message handler for keyboard intercept.
    /// </summary>
    /// <param name="message"></param>
    /// <returns></returns>
    internal delegate bool MessageHandler(string message);
    //==============================================================================
}
