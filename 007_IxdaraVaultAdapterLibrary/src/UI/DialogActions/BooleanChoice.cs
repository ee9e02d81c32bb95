namespace Ixdara.Vault.AdapterLibrary.UI.DialogActions
{
    /// <summary>
    /// Values of BooleanChoiceAction.Choice: the first option (labelled "Yes" by default) is 1.
    /// </summary>
    static class BooleanChoice
    {
        public const int Yes = 1;
    }
}
