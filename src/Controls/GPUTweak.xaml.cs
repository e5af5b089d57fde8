/*
 * A tile shows whether GPU overclocking is on and lets the user toggle it. The state is read from
 * the OverLock attribute of a shared XML settings file, and a toggle is sent as a WM_COPYDATA
 * string to the window titled "GPU Tweak". Reads run on a BackgroundWorker and are set off by two
 * dispatcher timers, a file watcher on the settings file, and root-window show, visibility and
 * AC/DC events. InitializeControl must run before any of this works, because it creates the worker
 * and timers.
 */
using System;
using System.Windows;
using System.IO;
using System.Xml;
using System.ComponentModel;
using System.Windows.Controls;
using System.Security.Permissions;
using System.Windows.Threading;
using System.Text;

namespace ValteLio.Controls
{
    /// <summary>
    /// GPUTweak.xaml 的互動邏輯
    /// </summary>
    public partial class GPUTweak : UserControl
    {
        const int WM_COPYDATA = 0x004A;

        /// <summary>
        /// One-shot timer (1 s) that debounces triggers; its tick reads the status and arms the 5 s
        /// delay timer for a second read.
        /// </summary>
        DispatcherTimer _GPUTweakStatusControlTimer;
        /// <summary>
        /// One-shot timer (5 s) that gives a follow-up read, so a state written some seconds late
        /// is still picked up.
        /// </summary>
        DispatcherTimer _GPUTweakDelayTimer;

        /// <summary>
        /// Created lazily under _watcherLock, and disposed and set to null when the root window is
        /// hidden.
        /// </summary>
        FileSystemWatcher watcher;
        readonly object _watcherLock = new object();
        string strTargetFile = @"C:\Users\Public\GPUControlSetting.xml";

        private BackgroundWorker _background = null;
        /// <summary>
        /// Unscaled tile size, kept so SetUIScale can reapply scaling after a resolution change.
        /// </summary>
        int g_TileWidth, g_TileHeight;

        /// <summary>
        /// Carries both flags from the worker thread to RunWorkerCompleted through e.Result.
        /// </summary>
        public class GPUTweakBackgroundResult
        {
            public bool bIsGPUTweakInstalled = false;
            public bool bIsGPUTweakStatus = false;
        }

        string _strGPUTweakPath = null;

        /// <summary>
        /// InitializeComponent runs only when the install check succeeds, so otherwise the XAML
        /// elements are never loaded.
        /// </summary>
        public GPUTweak()
        {
            if (AppInstallHelper.AppIsInstalled.GPUTweakIsInstalled(ref _strGPUTweakPath))
            {
                this.InitializeComponent();
            }
        }

        /// <summary>
        /// The switch stays disabled until a later read calls UpdateTileStatus, which re-enables it
        /// only on AC power.
        /// </summary>
        void GPUTweakStatusCTRL_GPUTweakChangeEvent()
        {
            GPUTweakStatusCTRL.IsEnabled = false;
            GPUTweakStatusCTRL.Opacity = App.DisabledOpacity;

            if (GPUTweakStatusCTRL.GPUTweakON2)
                send_copy_data_msg_to_window("GPU Tweak", "GAMING_CENTER_ACTION, GPU_OVERCLOCK:1");
            else
                send_copy_data_msg_to_window("GPU Tweak", "GAMING_CENTER_ACTION, GPU_OVERCLOCK:0");

            // Gives the other application 5 s to apply the change and rewrite the file before the
            // state is read back.
            _GPUTweakDelayTimer.Start();
        }

        /// <summary>
        /// Wires the events and creates the worker and timers; the status timer starts at once, so
        /// the first read comes about 1 s later.
        /// </summary>
        public void InitializeControl(int TileWidth, int TileHeight)
        {
            g_TileWidth = TileWidth;
            g_TileHeight = TileHeight;

            SetUIScale();

            GPUTweakStatusCTRL.GPUTweakChangeEvent += new GPUTweakStatusControl2.GPUTweakChangeHandler(GPUTweakStatusCTRL_GPUTweakChangeEvent);

            StaticTools.RootWindow.RootWindowInitializedShow += RootWindow_InitializedShow;
            StaticTools.RootWindow.IsVisibleChanged += RootWindow_IsVisibleChanged;
            StaticTools.RootWindow.ResolutionChangeEvent += RootWindow_ResolutionChangeEvent;
            StaticTools.RootWindow.ACDCPowerChangeEvent += RootWindow_ACDCPowerChangeEvent;

            _background = new BackgroundWorker();
            _background.WorkerReportsProgress = true;
            _background.WorkerSupportsCancellation = true;

            _background.DoWork += background_DoWork;
            _background.RunWorkerCompleted += background_RunWorkerCompleted;

            _GPUTweakDelayTimer = new DispatcherTimer();
            _GPUTweakDelayTimer.Interval = new TimeSpan(0, 0, 5);
            _GPUTweakDelayTimer.Tick += new EventHandler(_GPUTweakDelayTimer_Tick);
            _GPUTweakDelayTimer.Stop();

            _GPUTweakStatusControlTimer = new DispatcherTimer();
            _GPUTweakStatusControlTimer.Interval = new TimeSpan(0, 0, 1);
            _GPUTweakStatusControlTimer.Tick += new EventHandler(_GPUTweakStatusControlTimer_Tick);
            _GPUTweakStatusControlTimer.Start();

        }


        /// <summary>
        /// Scales fixed design sizes by the screen factors, e.g. a tile width of 300 with
        /// PercentWidth 1.5 gives 450.
        /// </summary>
        private void SetUIScale()
        {
            TilePanel.Width = g_TileWidth * StaticTools.PercentWidth;
            TilePanel.Height = g_TileHeight * StaticTools.PercentHeight;

            ItemTitle.FontSize = 26 * StaticTools.PercentFont;
            ItemIcon.Width = 158 * StaticTools.PercentWidth;
            ItemIcon.Height = 123 * StaticTools.PercentHeight;
        }

        void RootWindow_ACDCPowerChangeEvent()
        {
            ReadGPUTweakStatusInBackground();
        }

        /// <summary>
        /// Runs off the UI thread, so it only fills threadResult and touches no controls.
        /// </summary>
        private void background_DoWork(object sender, DoWorkEventArgs e)
        {
            GPUTweakBackgroundResult threadResult = new GPUTweakBackgroundResult();

            bool bIsGPUTweakInstalled = false;
            // In a non-administrator process the check is skipped and the result counts as not
            // installed, so the tile gets disabled.
            if (StaticTools.bAdministratorProcess)
                bIsGPUTweakInstalled = AppInstallHelper.AppIsInstalled.GPUTweakIsInstalled(ref _strGPUTweakPath);

            if (bIsGPUTweakInstalled)
                RegisterFileSystemWatcher();

            threadResult.bIsGPUTweakInstalled = bIsGPUTweakInstalled;
            threadResult.bIsGPUTweakStatus = ReadGPUTweakStatus();

            e.Result = threadResult;
        }

        private void background_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // On failure or cancellation the file is read again synchronously on the UI thread,
            // and that value is used.
            if (e.Error != null || e.Cancelled)
            {
                TilePanel.Opacity = App.EnabledOpacity;
                UpdateTileStatus(ReadGPUTweakStatus());
                GPUTweakStatusCTRL.IsEnabled = true;
            }
            else
            {
                GPUTweakBackgroundResult threadResult = e.Result as GPUTweakBackgroundResult;

                if (threadResult.bIsGPUTweakInstalled) 
                {
                    UpdateTileStatus(threadResult.bIsGPUTweakStatus);
                }
                else
                {
                    TilePanel.Opacity = App.DisabledOpacity;
                    GPUTweakStatusCTRL.IsEnabled = false;
                    GPUTweakStatusCTRL.GPUTweakON2 = false;
                }
            }
        }

        /// <summary>
        /// Stopping both timers here ends the read cycle until the next trigger restarts it.
        /// </summary>
        void UpdateTileStatus(bool bIsGPUTweakStatus)
        {
            _GPUTweakDelayTimer.Stop();
            _GPUTweakStatusControlTimer.Stop();

            // On battery the switch is forced off and disabled, whatever the file says.
            if (StaticTools.ACPowerMode)
            {
                GPUTweakStatusCTRL.GPUTweakON2 = bIsGPUTweakStatus;
                GPUTweakStatusCTRL.IsEnabled = true;
                TilePanel.Opacity = GPUTweakStatusCTRL.Opacity = App.EnabledOpacity;
            }
            else
            {
                GPUTweakStatusCTRL.GPUTweakON2 = false;
                GPUTweakStatusCTRL.IsEnabled = false;
                TilePanel.Opacity = App.DisabledOpacity;
            }
        }
        void RootWindow_ResolutionChangeEvent()
        {
            SetUIScale();
        }

        void RootWindow_InitializedShow()
        {
            ReadGPUTweakStatusInBackground();
        }

        /// <summary>
        /// Showing the window restarts the 1 s debounce for a fresh read; hiding it drops the
        /// watcher until the next read registers it again.
        /// </summary>
        void RootWindow_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (StaticTools.RootWindow.IsVisible)
            {
                _GPUTweakStatusControlTimer.Stop();
                _GPUTweakStatusControlTimer.Start();
            }
            else
            {
                UnRegisterFileSystemWatcher();
            }
        }

        /// <summary>
        /// Any failure (missing file, missing node or attribute, unparsable text) yields false.
        /// Convert.ToBoolean accepts only "True" or "False" in any case, so a value such as "1"
        /// throws and is reported as off.
        /// </summary>
        bool ReadGPUTweakStatus()
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, external DTDs and entities in the file are not fetched.
                doc.XmlResolver = null;
                doc.Load(strTargetFile);
                XmlNode nodeSelect = doc.DocumentElement.SelectSingleNode("/GPUControlSetting/UserSetting");
                return Convert.ToBoolean(nodeSelect.Attributes["OverLock"].InnerText);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The watcher is registered even when no read starts. Reads are skipped before
        /// InitializeControl and while a read is already running, so triggers that overlap are
        /// merged rather than queued.
        /// </summary>
        void ReadGPUTweakStatusInBackground()
        {
            RegisterFileSystemWatcher();

            if (_background == null)
                return;

            if (_background.IsBusy)
                return;

            _background.RunWorkerAsync();
        }

        /// <summary>
        /// Each tick stops its own timer, then restarts the 5 s timer, so one trigger gives an
        /// immediate read and one 5 s later.
        /// </summary>
        void _GPUTweakStatusControlTimer_Tick(object sender, EventArgs e)
        {
            DispatcherTimer timer = sender as DispatcherTimer;
            timer.Stop();
            _GPUTweakDelayTimer.Stop();
            _GPUTweakDelayTimer.Start();

            ReadGPUTweakStatusInBackground();
        }

        void _GPUTweakDelayTimer_Tick(object sender, EventArgs e)
        {
            DispatcherTimer timer = sender as DispatcherTimer;
            timer.Stop();

            ReadGPUTweakStatusInBackground();
        }

        [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
        public void RegisterFileSystemWatcher()
        {
            // If the file does not exist yet, no watcher is made; a later read retries.
            if (!File.Exists(strTargetFile))
                return;

            // The background read and the UI thread both reach the watcher, so they take turns.
            lock (_watcherLock)
            {
                if (watcher == null)
                {
                    watcher = new FileSystemWatcher();
                    watcher.Path = @"C:\Users\Public";
                    watcher.NotifyFilter = NotifyFilters.LastWrite;
                    watcher.Filter = "GPUControlSetting.xml";
                    watcher.Changed += new FileSystemEventHandler(OnChanged);
                }

                // Set on every call so that a watcher which already exists starts raising events
                // again.
                watcher.EnableRaisingEvents = true;
            }
        }

        public void UnRegisterFileSystemWatcher()
        {
            lock (_watcherLock)
            {
                if (watcher != null)
                {
                    watcher.Dispose();
                    watcher = null;
                }
            }
        }

        /// <summary>
        /// Each write event restarts the 1 s timer, so a burst of writes leads to a single read
        /// after the last one.
        /// </summary>
        private void OnChanged(object source, FileSystemEventArgs e)
        {
            _GPUTweakStatusControlTimer.Stop();
            _GPUTweakStatusControlTimer.Start();
        }

        /// <summary>
        /// Returns false for an empty message or when no window has exactly this title.
        /// </summary>
        public static bool send_copy_data_msg_to_window(string windowName, string msg)
        {
            bool bSent = false;
            if (string.IsNullOrEmpty(msg))
                return bSent;

            IntPtr hWnd = Win32Api.FindWindow(null, windowName);
            if (hWnd == IntPtr.Zero)
                return bSent;

            IntPtr result;
            Win32Api.CopyDataStruct cds;
            cds.dwData = IntPtr.Zero;
            cds.lpData = msg;
            // Byte count of the UTF-16 text plus one, e.g. "ab" gives 4 + 1 = 5.
            cds.cbData = Encoding.Unicode.GetBytes(msg).Length + 1;

            try
            {
                // Waits up to 500 ms and gives up at once if the target window is hung. bSent
                // means only that the call did not throw; the returned value and result are not
                // checked.
                Win32Api.SendMessageTimeout(hWnd, WM_COPYDATA, IntPtr.Zero, ref cds, Win32Api.SendMessageTimeoutFlags.SMTO_ABORTIFHUNG, 500u, out result);
                bSent = true;
            }
            catch (Exception)
            {
            }

            return bSent;
        }
    }


}
