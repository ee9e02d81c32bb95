// The host example's vault branch: the 002 plug-in with the PIN pad terminal at 127.0.0.1.
// The host opens the plug-in's Vault session (PingTerminal) before any other action.
using WelraRix.Eftpos.Base;
using WelraRix.Eftpos.IxdaraVault;

namespace HostExample {
  static partial class Program {
    static partial void CreateVault(SettingsObj settings, string action, ref EftposControllerBase controller) {
      controller = new IxdaraVaultController(settings, "127.0.0.1");
      if (action != EftposAction.eAction.PingTerminal.ToString()) {
        controller.DoTransaction(new EftposAction { ActionToDo = EftposAction.eAction.PingTerminal });
      }
    }
  }
}
