// The host example's vault branch: the 002 plug-in with the PIN pad terminal at 127.0.0.1.
// Left out of the build until 002 builds (see HostExample.csproj).
using WelraRix.Eftpos.Base;
using WelraRix.Eftpos.IxdaraVault;

namespace HostExample {
  static partial class Program {
    static partial void CreateVault(SettingsObj settings, ref EftposControllerBase controller) {
      controller = new IxdaraVaultController(settings, "127.0.0.1");
    }
  }
}
