#region Using Directives
#endregion
namespace Ixdara.Vault.AdapterLibrary.UI.SmallForms.Controls
{
    //==============================================================================
    public delegate void SelectHandler(int option);
    //==============================================================================
}
