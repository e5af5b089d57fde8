/*
 * Declarations of the user32 and kernel32 calls and constants used to find, show and style windows
 * and to send messages between processes.
 */
using System;
using System.Runtime.InteropServices;

namespace ValteLio
{
    public static class Win32Api
    {
        public const int SW_SHOW = 5;
        /// <summary>
        /// ShowWindow commands; StaticTools uses SW_RESTORE for a minimized window and SW_SHOW
        /// otherwise.
        /// </summary>
        public const int SW_RESTORE = 9;

        public enum SendMessageTimeoutFlags : uint
        {
            SMTO_NORMAL = 0x0,
            SMTO_BLOCK = 0x1,
            /// <summary>
            /// With SMTO_ABORTIFHUNG, SendMessageTimeout returns at once when the target is hung
            /// instead of waiting for the timeout.
            /// </summary>
            SMTO_ABORTIFHUNG = 0x2
        }

        //  COPYDATASTRUCT; lpData is sent as UTF-16, as cbData is counted
        [StructLayout(LayoutKind.Sequential)]
        public struct CopyDataStruct
        {
            public IntPtr dwData;
            /// <summary>
            /// cbData is counted in bytes, two per character: "abc" with its terminating null takes
            /// 8.
            /// </summary>
            public int cbData;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string lpData;
        }

        /// <summary>
        /// A null class name matches a window of any class by its title alone.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll")]
        public static extern bool PostMessage(IntPtr hWnd, uint Msg, int wParam, int lParam);

        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, int wParam, int lParam);

        /// <summary>
        /// lpdwResult receives the target's reply; the return is zero when the call fails or times
        /// out.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr SendMessageTimeout(IntPtr hWnd, uint Msg, IntPtr wParam, ref CopyDataStruct lParam, SendMessageTimeoutFlags fuFlags, uint uTimeout, out IntPtr lpdwResult);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern int RegisterWindowMessage(string lpString);

        /// <summary>
        /// Used with GWL_EXSTYLE and WS_EX_TOOLWINDOW, declared below, it keeps a window off the
        /// taskbar.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll")]
        public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        public static extern bool IsIconic(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);
    }

    public static class Kernel32
    {
        [DllImport("kernel32.dll")]
        public static extern uint WTSGetActiveConsoleSessionId();

        [DllImport("kernel32.dll")]
        public static extern bool ProcessIdToSessionId(uint dwProcessId, out uint pSessionId);
    }

    public enum WINDOW_EXTENDED_STYLE : int
    {
        GWL_EXSTYLE = -20,
        WS_EX_TOOLWINDOW = 0x80
    }
}
