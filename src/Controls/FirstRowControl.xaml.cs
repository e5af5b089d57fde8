/*
 * Runs the title row of the main window: the minimize and close buttons, the title text, and a
 * product name read from an INI profile. It rescales these controls whenever the root window
 * reports a resolution change. InitialTitleControl wires the events, and RootMainWindows must be
 * set before any of them fire. Minimizing hides the main grid by setting its opacity to 0, and
 * after the window leaves the minimized state a 200 ms one-shot timer sets it back to 1.
 */
using System.Windows;
using System.Windows.Controls;


using ValteLio.Models;
using ValteLio.Utility;
using System.Windows.Threading;
using System;

namespace ValteLio.Controls
{
    /// <summary>
    /// FirstRowControl.xaml 的交互逻辑
    /// </summary>
    public partial class FirstRowControl : UserControl
    {
        /// <summary>
        /// Set by the owning window; the click and state handlers use it without a null check.
        /// </summary>
        public MainWindow RootMainWindows;

        public FirstRowControl()
        {
            InitializeComponent();
        }

        public DispatcherTimer _DelaySetOpacity;

        public void InitialTitleControl()
        {
            //设置控件UI的位置
            SetUIScale();

            //show the computer name
            INIClass ini_Profile = new INIClass("SystemInfo", StaticTools.bAdministratorProcess);
            // Falls back to the shown default text when the ProductName key is absent.
            ComputerMode.Content = ini_Profile.getKeyValue("ProductName", "G751");

            StaticTools.RootWindow.ResolutionChangeEvent += RootWindow_ResolutionChangeEvent;

            // Shows the grid again a moment after the window is back from being minimized.
            _DelaySetOpacity = new DispatcherTimer();
            _DelaySetOpacity.Interval = new TimeSpan(0, 0, 0, 0, 200);
            _DelaySetOpacity.Tick += _DelaySetOpacity_Tick;
            StaticTools.RootWindow.StateChanged += RootWindow_StateChanged;
        }

        private void RootWindow_StateChanged(object sender, EventArgs e)
        {
            // Both the normal and the maximized state start the timer; only minimizing does not.
            if (this.RootMainWindows.WindowState != WindowState.Minimized)
            {
                _DelaySetOpacity.Start();
            }
        }

        private void _DelaySetOpacity_Tick(object sender, EventArgs e)
        {
            // Stopped on its first tick, so each restore fires it once.
            _DelaySetOpacity.Stop();
            this.RootMainWindows.gridMainWindow.Opacity = 1;
        }

        private void RootWindow_ResolutionChangeEvent()
        {
            SetUIScale();
        }

        public void SetUIScale()
        {
            // Sizes come from a fixed design layout multiplied by StaticTools scale factors. For
            // example, with PercentWidth 0.5 the buttons become 23 wide and minimize sits 896 from
            // the left.
            closeBtn.Width = minimizeBtn.Width = 46 * StaticTools.PercentWidth;
            closeBtn.Height = minimizeBtn.Height = 46 * StaticTools.PercentHeight;

            minimizeBtn.Margin = new Thickness((1792) * StaticTools.PercentWidth, (14) * StaticTools.PercentHeight, 0, 0);
            // Close sits 66 design units right of minimize, which is the 46 button width plus a 20
            // gap, and copies its top margin so both stay aligned.
            closeBtn.Margin = new Thickness((1858) * StaticTools.PercentWidth, minimizeBtn.Margin.Top, 0, 0);

            TitleName.Width = 750 * StaticTools.PercentWidth;
            TitleName.FontSize = 60 * StaticTools.PercentFont;
            TitleName.Margin = new Thickness((46) * StaticTools.PercentWidth, (50) * StaticTools.PercentHeight, 0, 0);

            TitleComputer.Width = 40 * StaticTools.PercentWidth;
            TitleComputer.Height = 26 * StaticTools.PercentHeight;
            TitleComputer.Margin = new Thickness(0, (90) * StaticTools.PercentHeight, 0, 0);

            ComputerMode.FontSize = 24 * StaticTools.PercentFont;

            ComputerMode.Margin = new Thickness((13) * StaticTools.PercentWidth, (85) * StaticTools.PercentHeight, 0, 0);
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            this.RootMainWindows.SetClose();
        }
        private void Button_Click_Minimize(object sender, RoutedEventArgs e)
        {
            // The grid is made fully transparent before minimizing; _DelaySetOpacity restores its
            // opacity when the window is shown again.
            this.RootMainWindows.gridMainWindow.Opacity = 0;
            this.RootMainWindows.WindowState = WindowState.Minimized;
        }
    }
}
