/*
 * Hosts the hub window and hands both its setup and its Windows messages to the model the App
 * chose for this device. The constructor passes the window to the model, then has the model build
 * the UI content and the user controls. A window started hidden still gets its handle. Each window
 * message goes to the model's DoSpecificWndProc, and the model calls the Send methods back to
 * raise the events the tiles subscribe to.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Interop;

using ValteLio.Models;

namespace ValteLio
{
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>
    public partial class MainWindow : Window
    {
        public delegate void RootWindowsCloseHandler();
        public delegate void ResolutionChangeHandler();
        public delegate void RootWindowInitializedShowHandler();
        public delegate void ACDCPowerChangeHandler();
        public delegate void MarcoKeyChangeModeHandler(IntPtr wParam, IntPtr lParam);

        public event RootWindowsCloseHandler RootWindowsCloseEvent;
        public event ResolutionChangeHandler ResolutionChangeEvent;
        public event RootWindowInitializedShowHandler RootWindowInitializedShow;
        public event ACDCPowerChangeHandler ACDCPowerChangeEvent;
        public event MarcoKeyChangeModeHandler MarcoKeyChangeModeEvent;

        //  Broadcast when the macro-key profile changes, by MarcoKeyHelper and by the macro-key utility
        public uint MSG__MARCOKEY_PROFILE_CHANGE_EVENT = (uint)Win32Api.RegisterWindowMessage("BRIVERIA MacroKey Profile Change Message");

        private IModels _model;

        public MainWindow()
        {
            InitializeComponent();

            // App.curModel has to be set before this window is built, or the title assignment
            // below throws.
            _model = ((App)Application.Current).curModel;
            //  A second copy finds this window by its name
            this.Title = _model.windowNameOfMainWindow;
            this.SourceInitialized += MainWindow_SourceInitialized;
            this.ContentRendered += MainWindow_ContentRendered;

            // InitReferences runs first, so the model holds this window before it builds content
            // and controls.
            _model.InitReferences(this);
            _model.InitAllUIContent();
            _model.InitUserControls();

            if (!App.g_ServiceFlagShow)
            {
                //  Started hidden: stays resident with a handle, so a later start can bring it up
                this.Visibility = Visibility.Hidden;
                // EnsureHandle creates the HWND without showing the window and raises
                // SourceInitialized, so the hook and the model's power state are in place and
                // messages reach the model while the window is hidden.
                new WindowInteropHelper(this).EnsureHandle();
            }
        }

        private void MainWindow_SourceInitialized(object sender, EventArgs e)
        {
            IntPtr hwnd = new WindowInteropHelper(this).Handle;
            HwndSource.FromHwnd(hwnd).AddHook(WndProc);
            _model.DoSpecificSourceInitialized(hwnd);
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            _model.DoSpecificWndProc(msg, wParam, lParam);
            // handled is never set and the result is zero, so WPF still processes every message
            // after the model has seen it.
            return IntPtr.Zero;
        }

        private void MainWindow_ContentRendered(object sender, EventArgs e)
        {
            // Unsubscribing makes RootWindowInitializedShow fire only on the first rendering.
            this.ContentRendered -= MainWindow_ContentRendered;
            if (RootWindowInitializedShow != null)
            {
                RootWindowInitializedShow();
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // The model's close work runs before base.OnClosing raises Closing, so it runs even
            // when a Closing handler cancels.
            _model.DoSpecificWindowsClose();
            base.OnClosing(e);
        }

        //  Takes the hub off screen; the process stays resident, as work launched from it goes on
        public void SetClose()
        {
            if (RootWindowsCloseEvent != null)
            {
                RootWindowsCloseEvent();
            }
            // Hide, not Close, so OnClosing and the model's close work do not run here.
            this.Hide();
        }

        public void SendResolutionChangedEventToTiles()
        {
            if (ResolutionChangeEvent != null)
            {
                ResolutionChangeEvent();
            }
        }

        public void SendACDCPowerChangeEventToTiles()
        {
            if (ACDCPowerChangeEvent != null)
            {
                ACDCPowerChangeEvent();
            }
        }

        public void SendMarcoKeyChangeModeEventToTiles(IntPtr wParam, IntPtr lParam)
        {
            if (MarcoKeyChangeModeEvent != null)
            {
                MarcoKeyChangeModeEvent(wParam, lParam);
            }
        }
    }
}
