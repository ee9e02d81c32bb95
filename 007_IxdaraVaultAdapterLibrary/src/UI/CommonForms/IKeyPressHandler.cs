#region Using Directives
using System.Windows.Forms;
#endregion
namespace Ixdara.Vault.AdapterLibrary.UI.CommonForms
{
    //==============================================================================
    /// <summary>
    /// Handles key presses passed on by a form.
    /// </summary>
    public interface IKeyPressHandler
    {
        bool ProcessKeyUp(object sender, KeyEventArgs e);
    }
    //==============================================================================
}
