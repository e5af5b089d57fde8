using System;
using System.Diagnostics;
using System.IO;
using System.Windows;

namespace ValteLio
{
    /// <summary>
    /// State and helpers shared by the model, the window and the tiles. No field holds a WPF type,
    /// so the parts that touch no WPF type can use it where WPF is absent.
    /// </summary>
    public static class StaticTools
    {
        //  Screen size against the 1920x1080 design, set by the model's SetMainWindowUIScale
        public static double PercentWidth = 1.0;
        public static double PercentHeight = 1.0;
        public static double PercentFont = 1.0;

        public static bool bAdministratorProcess = false;
        //  On mains power; refreshed before ACDCPowerChangeEvent is raised
        public static bool ACPowerMode = true;
        //  Detached from the dock, set by ATKHelper.GetDockingStatus
        public static bool PAD_ONLY = false;
        //  Set while the tile list is being scrolled, so that releasing a tile does not launch it
        public static bool HaveScoll = false;
        //  Name of the assembly that holds Images/weatherdate/
        public static string UsedUIResource = typeof(StaticTools).Assembly.GetName().Name;

        public static MainWindow RootWindow
        {
            get
            {
                return Application.Current.MainWindow as MainWindow;
            }
        }

        public static void RunProcessWithShow(string strExePath, bool bShow)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo(strExePath);
            startInfo.WorkingDirectory = Path.GetDirectoryName(strExePath);
            startInfo.WindowStyle = bShow ? ProcessWindowStyle.Normal : ProcessWindowStyle.Hidden;
            Process.Start(startInfo);
        }

        //  Brings up the main window of the copy that is already running
        public static void LaunchExistedValteLio(string windowName)
        {
            IntPtr hWnd = Win32Api.FindWindow(null, windowName);
            if (hWnd != IntPtr.Zero)
            {
                Win32Api.ShowWindow(hWnd, Win32Api.IsIconic(hWnd) ? Win32Api.SW_RESTORE : Win32Api.SW_SHOW);
                Win32Api.SetForegroundWindow(hWnd);
            }
        }
    }
}
