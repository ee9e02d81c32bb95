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
            foreground_ = hWnd;
            return true;
        }

        public static IntPtr GetForegroundWindow()
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                return NativeGetForegroundWindow();
            }
            Form form = Form.ActiveForm;
            if (form == null)
            {
                // Without a window manager no form becomes active: the window last brought
                // forward stands for the foreground one, as long as it is still open.
                return Control.FromHandle(foreground_) != null ? foreground_ : IntPtr.Zero;
            }
            return form.Handle;
        }

        private static IntPtr foreground_ = IntPtr.Zero;

        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
        private static extern bool NativeSetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll", EntryPoint = "GetForegroundWindow")]
        private static extern IntPtr NativeGetForegroundWindow();
    }
}
