#region Using Directives

#endregion
namespace Ixdara.Vault.AdapterLibrary.UI.CommonForms
{
    //==============================================================================
    internal delegate void UIDelegate();
    //==============================================================================
}
