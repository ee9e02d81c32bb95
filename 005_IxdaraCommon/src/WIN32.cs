using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Ixdara.Common
{
    /// <summary>
    /// Foreground window calls: user32 on Windows, and the Windows Forms equivalents elsewhere
    /// (Mono has no user32).
    /// </summary>
    public static class WIN32
    {
        public static bool SetForegroundWindow(IntPtr hWnd)
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                return NativeSetForegroundWindow(hWnd);
            }
            Form form = Control.FromHandle(hWnd) as Form;
            if (form == null)
            {
                return false;
            }
            form.Activate();
            return true;
        }

        public static IntPtr GetForegroundWindow()
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                return NativeGetForegroundWindow();
            }
            Form form = Form.ActiveForm;
            return form == null ? IntPtr.Zero : form.Handle;
        }

        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
        private static extern bool NativeSetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll", EntryPoint = "GetForegroundWindow")]
        private static extern IntPtr NativeGetForegroundWindow();
    }
}
