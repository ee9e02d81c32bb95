using System;
using System.Collections.Generic;
using System.Reflection;
using AxSelroVan;
using Xunit;

namespace Tests {
  public class AxSelroVanTests {
    // Each callback of the COM event interface, called on the sink as the control calls it,
    // raises only the AxMileVo event of the same name, with the control as sender.
    [Fact]
    public void EachCallbackRaisesItsOwnEventWithTheControlAsSender() {
      AxMileVo control = new AxMileVo();
      List<string> arrived = new List<string>();
      MethodInfo[] callbacks = typeof(SelroVan._DMileVoEvents).GetMethods();
      foreach (MethodInfo m in callbacks) {
        string name = m.Name;
        EventInfo ev = typeof(AxMileVo).GetEvent(name);
        Assert.NotNull(ev);
        ev.AddEventHandler(control, new EventHandler((sender, e) => {
          Assert.Same(control, sender);
          arrived.Add(name);
        }));
      }
      SelroVan._DMileVoEvents sink = new AxMileVoEventMulticaster(control);
      Assert.Equal(27, callbacks.Length);
      foreach (MethodInfo m in callbacks) {
        arrived.Clear();
        m.Invoke(sink, null);
        Assert.Equal(new[] { m.Name }, arrived);
      }
    }
  }
}
