/*
 * Runs four entry dialogs in turn on a console built with the parameterless constructor. Each
 * ExecuteAction blocks until its entry completes, and disposing the console at the end stops its
 * UI thread.
 */
using System;
using Ixdara.Vault.AdapterLibrary.UI.DialogActions;

namespace Ixdara.Vault.AdapterLibrary
{
    /// <summary>
    /// This class is for testing the output forms.
    /// </summary>
    public abstract class TestConsole
    {
        public static void ExecuteEntryActions()
        {
            using (ConsoleUserInterface console = new ConsoleUserInterface())
            {
                console.ExecuteAction(new NumericEntryAction("Numeric", "", 13, 19));
                console.ExecuteAction(new HexadecimalEntryAction("Hex", "", 2, 8));
                console.ExecuteAction(new DecimalEntryAction("Decimal", "", 1, 10, 2));
                console.ExecuteAction(new GeneralEntryAction("General", "", 1, 20));
            }
        }
    }
}
