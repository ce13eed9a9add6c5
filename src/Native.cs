using System;
using System.Runtime.InteropServices;

namespace com.evritra.shareitsd
{
    /// <summary>
    /// user32.dll calls with which a second start brings the first window forward.
    /// </summary>
    public static class Native
    {
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetForegroundWindow(IntPtr hWnd);
    }
}
