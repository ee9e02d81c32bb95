#region Using Directives
#endregion
namespace Ixdara.Vault.AdapterLibrary.UI.StandardForms.Controls
{
    //==============================================================================
    public delegate void SelectHandler(int option);
    //==============================================================================
}
