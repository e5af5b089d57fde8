/*
 * Runs a popup window with two launchers, one for a web storage panel and one for an updater, and
 * each is enabled only when its executable is found. Once the native handle exists, a background
 * worker reads each install path from the registry and checks that the file exists. The completion
 * handler then enables or disables the matching button on the UI thread. The paths found stay in
 * fields that the click handlers later launch. The window follows the root window: it closes when
 * the root closes, and on a resolution change it hides, rescales through the ICloudOperation
 * passed in, and reappears after a 100 ms timer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.IO;
using Microsoft.Win32;
using System.Windows.Interop;
namespace ValteLio.Controls
{
    /// <summary>
    /// BRIVERIACloudContent.xaml 的互動邏輯
    /// </summary>
    public partial class BRIVERIACloudContent : Window
    {
        /// <summary>
        /// Because it is static, every instance shares it; SetThickNess writes it and the
        /// ICloudOperation scalers then copy it into stackPanelLogoWords.Margin.
        /// </summary>
        public static Thickness _thickness = new Thickness(0, 0, 0, 0); //Left Top Right Bottom
        /// <summary>
        /// Thickness is a struct, so setting the fields of the static field changes it in place,
        /// while margins already assigned from it keep their earlier values.
        /// </summary>
        public void SetThickNess(double left, double top, double right, double bottom)
        {
           _thickness.Left = left;
           _thickness.Top =top;
            _thickness.Right = right;
            _thickness.Bottom = bottom;

        }
        #region rm  
        /// <summary>
        /// Works as a one-shot delay: a resolution change starts it and its own first tick stops
        /// it, so the window reappears 100 ms after it was hidden and rescaled.
        /// </summary>
        private DispatcherTimer _DelayShowMainWindow = null;
        public void DelayShowMainWindow_Tick(object sender, EventArgs e)
        {
            DispatcherTimer timer = sender as DispatcherTimer;
            timer.Stop();
            // Any exception from Show is swallowed, so the tick handler itself never throws.
            try
            {
                this.Show();
            }
            catch
            {

            }
        }
        /// <summary>
        /// Hiding before SetUIScale and showing again only from the timer tick keeps the window out
        /// of view while its size, position and fonts change.
        /// </summary>
        private void RootWindow_ResolutionChangeEvent()
        {
            this.Hide();
            _cloudOperation.SetUIScale(this);
            _DelayShowMainWindow.Start();
        }
        /// <summary>
        /// The timer is stopped first so that a pending tick cannot show the window again after it
        /// closes.
        /// </summary>
        private void RootWindow_Closed(object sender, EventArgs e)
        {
            _DelayShowMainWindow.Stop();
            this.Close();
        }
        /// <summary>
        /// Detaches the handlers the constructor added to the long-lived root window; without this
        /// the root would keep calling into each closed popup and keep it alive.
        /// </summary>
        private void BRIVERIACloudContent_Closed(object sender, EventArgs e)
        {
            StaticTools.RootWindow.Closed -= new EventHandler(RootWindow_Closed);
            StaticTools.RootWindow.ResolutionChangeEvent -= new MainWindow.ResolutionChangeHandler(RootWindow_ResolutionChangeEvent);
        }
        #endregion
        /// <summary>
        /// SetUIScale runs before the handle exists, so size and position are already set when the
        /// window is first shown. The timer is created stopped and starts only on a resolution
        /// change.
        /// </summary>
        public BRIVERIACloudContent(ICloudOperation cloudOperation)
        {
            InitializeComponent();
            _cloudOperation = cloudOperation;
            cloudOperation.SetUIScale(this);

            #region rm
            // The root window handlers added here are removed when the popup closes.
            this.SourceInitialized += new EventHandler(BRIVERIACloudContent_SourceInitialized);
            this.Closed += new EventHandler(BRIVERIACloudContent_Closed);
            StaticTools.RootWindow.Closed += new EventHandler(RootWindow_Closed);
            StaticTools.RootWindow.ResolutionChangeEvent += new MainWindow.ResolutionChangeHandler(RootWindow_ResolutionChangeEvent);
            _DelayShowMainWindow = new DispatcherTimer();
            _DelayShowMainWindow.Interval = new TimeSpan(0, 0, 0, 0, 100);
            _DelayShowMainWindow.Stop();
            _DelayShowMainWindow.Tick += new EventHandler(DelayShowMainWindow_Tick);
            #endregion

        }
        /// <summary>
        /// _background scans once per window for installed tools; _background_click runs the
        /// updater launch and its waits off the UI thread.
        /// </summary>
        private BackgroundWorker _background = null;
        private BackgroundWorker _background_click = null;
        /// <summary>
        /// These are written on the scan worker thread and stay empty until the scan finishes, then
        /// hold null for a tool that was not found. The click handlers launch whatever value these
        /// hold.
        /// </summary>
        string _strLiveUpdateFilePath = "";
        string _strWebStorageFilePath = "";
        private ICloudOperation _cloudOperation;



        /// <summary>
        /// Runs once the native handle exists, which SetWindowLong needs.
        /// </summary>
        private void BRIVERIACloudContent_SourceInitialized(object sender, EventArgs e)
        {
            IntPtr hwnd = new WindowInteropHelper(this).Handle;
            // Sets the extended style to exactly WS_EX_TOOLWINDOW and replaces every other
            // extended bit; a tool window is left out of the taskbar and the Alt+Tab list.
            Win32Api.SetWindowLong(hwnd, (int)WINDOW_EXTENDED_STYLE.GWL_EXSTYLE, (int)WINDOW_EXTENDED_STYLE.WS_EX_TOOLWINDOW);
            _background_click = new BackgroundWorker();
            _background_click.WorkerReportsProgress = true;
            _background_click.WorkerSupportsCancellation = true;
            _background_click.DoWork += new DoWorkEventHandler(background_DoWork_click);

            // Both buttons start disabled, so neither can launch a path before the scan below has
            // filled it.
            WebStorageButton.IsEnabled = false;
            WebStorageButton.Opacity = App.DisabledOpacity;
            LiveUpdateButton.IsEnabled = false;
            LiveUpdateButton.Opacity = App.DisabledOpacity;

            _background = new BackgroundWorker();
            _background.WorkerReportsProgress = true;
            _background.WorkerSupportsCancellation = true;
            _background.DoWork += new DoWorkEventHandler(background_DoWork);
            _background.RunWorkerCompleted += new RunWorkerCompletedEventHandler(background_RunWorkerCompleted);
            // Starts the scan; its result arrives in background_RunWorkerCompleted on the UI
            // thread.
            _background.RunWorkerAsync();
        }
        /// <summary>
        /// Runs on the worker thread and touches no UI, only the path fields and the result object.
        /// Each path getter already returns null for a missing file, so a null path just leaves its
        /// flag false.
        /// </summary>
        private void background_DoWork(object sender, DoWorkEventArgs e)
        {
            CloudBackgroundResult result = new CloudBackgroundResult();
            _strWebStorageFilePath = GetWebStoragePath();

            if (null != _strWebStorageFilePath && (System.IO.File.Exists(_strWebStorageFilePath)))
            {
                result.bIsWebStorageInstalled = true;
            }

            _strLiveUpdateFilePath = GetLiveUpdatePath();
            if (null != _strLiveUpdateFilePath && (System.IO.File.Exists(_strLiveUpdateFilePath)))
            {

                result.bIsLiveUpdateInstalled = true;
            }
            e.Result = result;
        }
        private void background_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // If the scan fails, both buttons stay disabled as SourceInitialized left them.
            if (e.Error != null || e.Cancelled)
            {
                return;
            }
            CloudBackgroundResult result = e.Result as CloudBackgroundResult;
            if (result.bIsWebStorageInstalled)
            {
                WebStorageButton.IsEnabled = true;
                WebStorageButton.Opacity = App.EnabledOpacity;
            }
            else
            {
                WebStorageButton.IsEnabled = false;
                WebStorageButton.Opacity = App.DisabledOpacity;
            }

            if (result.bIsLiveUpdateInstalled)
            {
                LiveUpdateButton.IsEnabled = true;
                LiveUpdateButton.Opacity = App.EnabledOpacity;
            }
            else
            {
                LiveUpdateButton.IsEnabled = false;
                LiveUpdateButton.Opacity = App.DisabledOpacity;
            }
        }



        /// <summary>
        /// The button is enabled only when the scan found this file, so the path here is the one
        /// the scan verified.
        /// </summary>
        private void WebStorageButton_Click_1(object sender, RoutedEventArgs e)
        {
            StaticTools.RunProcessWithShow(_strWebStorageFilePath, true);
        }



        /// <summary>
        /// Reads the Path value under the registry key for the current OS bitness (the Wow6432Node
        /// view on 64-bit) and appends the executable name with no separator, so the stored value
        /// must end in one: "C:\Tools\" gives "C:\Tools\BriveriaWSPanel.exe". Returns null when the
        /// key, the value or the file is missing.
        /// </summary>
        private string GetWebStoragePath()
        {
            string appPath = null;
            string item = @"HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\ECAREME\OmniStore\YoStore";
            if (Environment.Is64BitOperatingSystem)
            {
                item = @"HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\ECAREME\OmniStore\YoStore";
            }
            else
            {
                item = @"HKEY_LOCAL_MACHINE\SOFTWARE\ECAREME\OmniStore\YoStore";
            }
            try
            {
                // Registry.GetValue returns null when the key does not exist and the default ""
                // when the value is missing; the check below turns both into null.
                appPath = (string)Registry.GetValue(item, "Path", "");
            }
            catch
            {
            }
            if (!string.IsNullOrEmpty(appPath))
            {
                appPath += "BriveriaWSPanel.exe";
                if (!File.Exists(appPath))
                {
                    appPath = null;//validate registry path.(user may delete db file)
                }


            }
            if (string.IsNullOrEmpty(appPath) || !File.Exists(appPath))
            {
                appPath = null;
            }
            return appPath;
        }



        private void LiveUpdateButton_Click_1(object sender, RoutedEventArgs e)
        {
            //boot live update
            RunLiveUpdateButtonApp();
            
        }
        /// <summary>
        /// Calls made while a previous launch is still running are ignored, so repeated clicks
        /// start at most one retry loop.
        /// </summary>
        public void RunLiveUpdateButtonApp()
        {
            if (_background_click == null)
                return;
            if (!_background_click.IsBusy)
            {
                StaticTools.RootWindow.SetClose();
                _background_click.RunWorkerAsync();

            }
        }

        /// <summary>
        /// Runs on the worker thread and makes up to four tries to find a process named LiveUpdate
        /// in the active console session. When one is found, a non-elevated caller also starts the
        /// executable on the first pass, a registered message is broadcast with wParam 1, and the
        /// loop ends. When none is found, the executable is started and the thread sleeps
        /// nLUDelayTime ms; at 1500 ms with no match ever, that is four starts over about 6 s. Any
        /// exception ends the attempt silently.
        /// </summary>
        private void background_DoWork_click(object sender, DoWorkEventArgs e)
        {
            try
            {
               
                string strLiveUpdateMsg = "Show BRIVERIA LiveUpdate Window Message";
                // RegisterWindowMessage returns the same id for the same string in every process,
                // so a receiving window can recognise the message.
                int message = Win32Api.RegisterWindowMessage(strLiveUpdateMsg);
                uint uiCurrentSessionId = Kernel32.WTSGetActiveConsoleSessionId();
                for (int j = 0; j < 4; j++)
                {

                    
                   
                    if (Compare_CurrentProcessSessionId_With_TargetProcessSessionId(uiCurrentSessionId, "LiveUpdate"))
                    {

                        if (!StaticTools.bAdministratorProcess && j == 0)
                        {

                            System.Diagnostics.Process.Start(_strLiveUpdateFilePath);
                        }
                        // 0xFFFF is the Win32 broadcast handle, so every top-level window receives
                        // the message.
                        Win32Api.SendMessage((IntPtr)0xFFFF, (uint)message, 1, 0);
                        break;
                        

                    }
                    else
                    {
                        System.Diagnostics.Process.Start(_strLiveUpdateFilePath);
                        System.Threading.Thread.Sleep(_cloudOperation.nLUDelayTime);
                    }
                }
            }
            catch
            {

            }
     
        }


        /// <summary>
        /// Uses the same key selection as GetWebStoragePath, but takes the Path value as the full
        /// executable path with nothing appended.
        /// </summary>
        private string GetLiveUpdatePath()
        {
            string appPath = null;
            string item = @"HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\BRIVERIA\BRIVERIA Live Update";
            if (Environment.Is64BitOperatingSystem)
            {
                item = @"HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\BRIVERIA\BRIVERIA Live Update";
            }
            else
            {
                item = @"HKEY_LOCAL_MACHINE\SOFTWARE\BRIVERIA\BRIVERIA Live Update";
            }
            try
            {
                appPath = (string)Registry.GetValue(item, "Path", "");
            }
            catch
            {
            }
            if (string.IsNullOrEmpty(appPath) || !File.Exists(appPath))
            {
                appPath = null;
            }
            return appPath;
        }

        /// <summary>
        /// Requests cancellation of a running scan and stops the delay timer so it cannot show the
        /// window again, then closes the window.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            if (_background != null)
            {
                if (_background.WorkerSupportsCancellation == true)
                {
                    if (_background.IsBusy)
                    {
                        _background.CancelAsync();
                    }
                }
            }
            _DelayShowMainWindow.Stop();
            this.Close();
        }

        /// <summary>
        /// Escape closes the window through the normal Closed path, which unhooks the root window
        /// handlers.
        /// </summary>
        private void Window_KeyUp_1(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.Close();

            }
        }
        #region RM
        /// <summary>
        /// Checks every running process for an exact ProcessName match (the name without extension)
        /// and returns true at the first match whose session id equals uiCurrentSessionId. Returns
        /// false when nothing matches or when the session lookup fails for every match.
        /// </summary>
        public bool Compare_CurrentProcessSessionId_With_TargetProcessSessionId(uint uiCurrentSessionId, string strTargetProcessName)
        {
            bool bSameSession = false;
            Process[] processList = Process.GetProcesses();
            foreach (Process theprocess in processList)
            {

                if (theprocess.ProcessName == strTargetProcessName)
                {
                    uint uiThisSessionId = 0;

                    if (Kernel32.ProcessIdToSessionId((uint)(theprocess.Id), out uiThisSessionId))
                    {

                        if (uiCurrentSessionId == uiThisSessionId)
                        {
                            bSameSession = true;
                            break;
                        }

                    }




                }
            }
            return bSameSession;
        }
        #endregion
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }




    }
    /// <summary>
    /// Carries the scan outcome from the worker to the completion handler; both flags default to
    /// false, which reads as not installed.
    /// </summary>
    public class CloudBackgroundResult
    {
        public bool bIsWebStorageInstalled = false;
        public bool bIsLiveUpdateInstalled = false;
    }
}
