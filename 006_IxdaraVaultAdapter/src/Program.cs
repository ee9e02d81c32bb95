using System;
using Ixdara.Vault.AdapterLibrary;
using System.Reflection;
using System.Collections.Generic;
using System.IO;

namespace Ixdara.Vault.Adapter {
  static class Program {
    [STAThread]
    static void Main(string[] args) {
      // The handler must be attached before Execute runs, because Execute is the first code that
      // needs the adapter library's types.
      AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(Resolver);
      Execute(args);
    }

    /// <summary>
    /// This is a separate method so that Main can be compiled before the embedded assemblies are
    /// resolvable.
    /// </summary>
    private static void Execute(string[] args) {
      VaultAdapterExecutable.RunAdapter(args);
    }

    private static Assembly Resolver(Object sender, ResolveEventArgs args) {
      Assembly exec = Assembly.GetExecutingAssembly();//Executing assembly

      //resolve the name to a dll - get everything before the first comma
      //dlls are named via namespcae i.e. Ixdara.Core.Utility which differes from the assembly name i.e. Ixdara.Core.Utility.v10.0
      int index = args.Name.IndexOf(',');
      string name = index < 0 ? args.Name : args.Name.Substring(0, index);
      if (name.StartsWith("Zalledex.")) {//some dlls are still build against the Zalledex namespace T_T
        name = name.Replace("Zalledex.", "Ixdara.");
      }

      // Cache each loaded assembly, since loading the same bytes twice gives separate assemblies
      // whose types don't match.
      if (!assemblies_.ContainsKey(name)) {
        Stream resource = exec.GetManifestResourceStream(exec.GetName().Name + ".Embedded." + name + ".dll");//get the resouce stream
        if (resource == null) {
          // Returning null leaves the load to fail normally.
          return null;
        }
        byte[] buffer = new byte[resource.Length];
        resource.Read(buffer, 0, buffer.Length);
        resource.Dispose();
        Assembly assembly = Assembly.Load(buffer);//load into an assembly from bytes...only pubkey token of signed assembly will be retained
        assemblies_.Add(name, assembly);
      }

      return assemblies_[name];
    }

    private static Dictionary<string, Assembly> assemblies_ = new Dictionary<string,Assembly>();
  }//end Program class
}//end namespace Ixdara.Vault.Adapter
