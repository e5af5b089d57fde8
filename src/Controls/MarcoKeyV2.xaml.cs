/*
 * Drives a tile that shows the current macro-key profile name and launches the macro-key
 * application when clicked. The constructor builds the visual tree only when the install check
 * succeeds and fills in the executable path. InitializeControl must be called next: it reads the
 * profile name, sizes the tile and subscribes to root-window events. Each time the root window
 * becomes visible, a one-shot 750 ms timer re-runs the install check and enables or greys out the
 * tile. Mode-change messages refresh the profile name, and resolution changes rerun the scaled
 * layout.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace ValteLio.Controls
{
    /// <summary>
    /// MarcoKeyV2.xaml 的互動邏輯
    /// </summary>
    public partial class MarcoKeyV2 : UserControl
    {
        /// <summary>
        /// Filled by the install check through its ref parameter and later passed to the process
        /// launcher.
        /// </summary>
        private string strExePath;
        /// <summary>
        /// Unscaled tile size and layout variant kept from InitializeControl so SetUIScale can be
        /// rerun after a resolution change.
        /// </summary>
        private int g_TileWidth;
        private int g_TileHeight;
        private bool g_IsHighType;
        public MarcoKeyV2()
        {
            if (AppInstallHelper.AppIsInstalled.MarcoKeyIsInstalled(ref strExePath))
            {
                this.InitializeComponent();
            }
        }

        /// <summary>
        /// Created in InitializeControl but not started there; it first runs when the root window's
        /// visibility changes to visible.
        /// </summary>
        private DispatcherTimer _UpdateValueTimer = null;
        public void InitializeControl(int TileWidth, int TileHeight, bool IsHighType)
        {

            // The helper's library is loaded just long enough to read the profile name and is then
            // released; if loading fails, the text keeps its XAML value.
            MarcoKeyHelper MacroKeyManIns = new MarcoKeyHelper();
            if (MacroKeyManIns.LoadMacroKeyDllLibrary())
            {
                this.statusTBX.Text = MacroKeyManIns.GetCurrentProfileName();
                MacroKeyManIns.ReleaseMacroKeyDllLibrary();
            }
                        
            this.g_TileWidth = TileWidth;
            this.g_TileHeight = TileHeight;
            this.g_IsHighType = IsHighType;

            SetUIScale();

            this._UpdateValueTimer = new DispatcherTimer();
            this._UpdateValueTimer.Interval = new TimeSpan(0, 0, 0, 0, 750);
            this._UpdateValueTimer.Tick += _UpdateValueTimer_Tick;


            StaticTools.RootWindow.IsVisibleChanged += RootWindow_IsVisibleChanged;
            StaticTools.RootWindow.RootWindowInitializedShow += RootWindow_InitializedShow;
            StaticTools.RootWindow.ResolutionChangeEvent += this.RootWindow_ResolutionChangeEvent;
            StaticTools.RootWindow.MarcoKeyChangeModeEvent += RootWindow_MarcoKeyChangeModeEvent;
        }

        private void statusTBX_AdjustText()
        {
            var MyFontSize = 26d;
            // Names of up to 11 characters use size 26; longer names shrink by one per character,
            // e.g. 14 characters gives 34 - 14 = 20, before scaling by the font percentage.
            if (this.statusTBX.Text.Length > 11)
            {
                MyFontSize = 34 - this.statusTBX.Text.Length;
            }
            this.statusTBX.FontSize = MyFontSize * StaticTools.PercentFont;
        }

        void RootWindow_MarcoKeyChangeModeEvent(IntPtr wParam, IntPtr lParam)
        {
            // The cast to uint makes negative lParam values count as large numbers, so they also
            // pass the >= 3 test.
            if ((int)wParam == 170 &&
                (uint)(int)lParam >= 3u)
            {
                MarcoKeyHelper MacroKeyManIns = new MarcoKeyHelper();
                if (MacroKeyManIns.LoadMacroKeyDllLibrary())
                {
                    this.statusTBX.Text = MacroKeyManIns.GetCurrentProfileName();
                    this.statusTBX_AdjustText();
                    MacroKeyManIns.ReleaseMacroKeyDllLibrary();
                }
            }
        }

        private void SetUIScale()
        {
            this.TilePanel.Width = GridButton.Width = this.g_TileWidth * StaticTools.PercentWidth;
            this.TilePanel.Height = GridButton.Height = this.g_TileHeight * StaticTools.PercentHeight;

            // For a 1920x1080 screen, floor(1777.7) = 1777 gives 0 and an angle of 36; for
            // 1600x1200, 1777 - 1333 = 444 and 444 / 55.5 = 8, so the angle is 28.
            double myskewActionAngle = 1777 - Math.Floor(System.Windows.SystemParameters.PrimaryScreenWidth / System.Windows.SystemParameters.PrimaryScreenHeight * 1000);
            myskewActionAngle = 36 - (myskewActionAngle / 55.5);

            GridButton.RenderTransform = new SkewTransform(myskewActionAngle, 0);

            if (this.g_IsHighType)
            {
                GridButton.Margin = new Thickness(-110 * StaticTools.PercentWidth, 0, 0, 0);
            }
            else
            {
                GridButton.Margin = new Thickness(-60 * StaticTools.PercentWidth, 0, 0, 0);
            }            

            this.ItemTitle.FontSize = 26 * StaticTools.PercentFont;

            this.ItemIcon.Width = 72 * StaticTools.PercentWidth;
            this.ItemIcon.Height = 73 * StaticTools.PercentHeight;

            this.statusTBX_AdjustText();            

            this.ItemIcon.Margin = new Thickness(
                -30 * StaticTools.PercentWidth,
                9 * StaticTools.PercentHeight, 0, 0);

            this.ItemTitle.Margin = new Thickness(10 * StaticTools.PercentWidth
                , 0, 0, 0);

            this.statusTBX.Margin = new Thickness(10 * StaticTools.PercentWidth
                , 0, 0, 0);
        }
        private void RootWindow_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {

            if (StaticTools.RootWindow.IsVisible)
            {
                // Stopping before starting resets the interval, so the check runs 750 ms after the
                // latest show, and the tick then stops the timer again.
                this._UpdateValueTimer.Stop();
                this._UpdateValueTimer.Start();
            }

        }

        void _UpdateValueTimer_Tick(object sender, EventArgs e)
        {
            DispatcherTimer MyTimerObject = sender as DispatcherTimer;
            MyTimerObject.Stop();               
            
            if (AppInstallHelper.AppIsInstalled.MarcoKeyIsInstalled(ref strExePath))
            {
                this.TilePanel.Opacity = App.EnabledOpacity;
                this.TilePanel.IsEnabled = true;
            }
            else
            {
                this.TilePanel.IsEnabled = false;
                this.TilePanel.Opacity = App.DisabledOpacity;
            }            
        }

        void RootWindow_InitializedShow()
        {
        }

        private void RootWindow_ResolutionChangeEvent()
        {
            this.SetUIScale();
        }

        private void mainGrid_Click(object sender, RoutedEventArgs e)
        {
            this.Launch();
        }

        private void Launch()
        {
            try
            {
                // If starting the process throws, the exception is swallowed and SetClose is
                // skipped, so the root window stays open.
                StaticTools.RunProcessWithShow(this.strExePath, true);
                StaticTools.RootWindow.SetClose();
            }
            catch (Exception)
            {
            }
        }

        private void mainGrid_MouseDown_1(object sender, MouseButtonEventArgs e)
        {
            StaticTools.HaveScoll = false;            
        }

        private void mainGrid_MouseUp_1(object sender, MouseButtonEventArgs e)
        {            
            // A scroll flagged between press and release suppresses the launch; the flag is
            // cleared either way for the next press.
            if (!StaticTools.HaveScoll) this.Launch();
            StaticTools.HaveScoll = false;
        }
    }
}
