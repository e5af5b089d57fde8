/*
 * Shows a tile that opens the cloud popup on click and keeps at most one popup per tile.
 * InitializeControl must run before the tile is used, because it stores the tile size, the
 * ICloudOperation handed to each popup, and the root window subscriptions. SetUIScale resizes the
 * tile from the stored size on every resolution change, and the root close event closes any open
 * popup.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Threading;
namespace ValteLio.Controls
{
    /// <summary>
    /// Interaction logic for BRIVERIAClound.xaml
    /// </summary>
    public partial class BRIVERIAClound : UserControl
    {
        /// <summary>
        /// Held for the whole of LaunchCloudContent, including the modal ShowDialog; Monitor is
        /// reentrant, so a nested call on the same thread still gets in.
        /// </summary>
        object thisLock = new Object();
        /// <summary>
        /// Holds the popup currently alive, or null; its Closed handler clears it so the next click
        /// builds a new one.
        /// </summary>
        BRIVERIACloudContent _BRIVERIACloudContent = null;
        ICloudOperation _cloudOperation;
        private int g_TileWidth;
        private int g_TileHeight;

        public BRIVERIAClound()
        {
            InitializeComponent();
 
           
        }
        /// <summary>
        /// Stores the tile size, scales the tile, then subscribes to root window events. These
        /// handlers are never removed.
        /// </summary>
        public void InitializeControl(ICloudOperation obj ,int TileWidth,int TileHeight)
        {
            g_TileWidth = TileWidth;
            g_TileHeight = TileHeight;
             SetUIScale();

            _cloudOperation = obj;
            
             //get BRIVERIACloudContent obj.

             StaticTools.RootWindow.RootWindowsCloseEvent+=new MainWindow.RootWindowsCloseHandler(RootWindow_RootWindowsCloseEvent);
             StaticTools.RootWindow.ResolutionChangeEvent += new MainWindow.ResolutionChangeHandler(RootWindow_ResolutionChangeEvent);
        }
        private void SetUIScale()
        {
            VisualPosition.Width = GridButton.Width = g_TileWidth * StaticTools.PercentWidth;
            VisualPosition.Height = GridButton.Height = g_TileHeight * StaticTools.PercentHeight;

            // Skew angle in degrees from the screen aspect ratio: 1920x1080 gives
            // floor(1777.7)=1777, so 36 - 0/55.5 = 36; 1920x1200 gives 1777-1600=177, so 36 - 3.19
            // ≈ 32.8.
            double skew = 1777 - Math.Floor(SystemParameters.PrimaryScreenWidth / SystemParameters.PrimaryScreenHeight * 1000);
            skew = 36 - skew / 55.5d;
            GridButton.RenderTransform = new SkewTransform(skew, 0.0);

            GridButton.Margin = new Thickness(100 * StaticTools.PercentWidth, 0, 0, 0);
            VisualPosition.Margin = new Thickness(220 * StaticTools.PercentWidth, 0, 0, 0);

            ItemTitle.FontSize = 26 * StaticTools.PercentFont;
            ItemIcon.Width = 72 * StaticTools.PercentWidth;
            ItemIcon.Height = 73 * StaticTools.PercentHeight;

            VisualPosition.Margin = new Thickness(200 * StaticTools.PercentWidth, 0, 0, 0);
            ItemTitle.Margin = new Thickness(5 * StaticTools.PercentWidth, 0, 0, 0);
        }
        private void RootWindow_ResolutionChangeEvent()
        {
           
            SetUIScale();
        }
        private void RootWindow_RootWindowsCloseEvent()
        {
          
            if (_BRIVERIACloudContent != null)
            {
                _BRIVERIACloudContent.Close();
                _BRIVERIACloudContent = null;
            }
        }

        /// <summary>
        /// A click counts only when press and release hit the same sender, and launching a popup
        /// clears this field.
        /// </summary>
        private object _mouseDownObject = null;
        private void BRIVERIAClound_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _mouseDownObject = sender;
        }

        private void BRIVERIAClound_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_mouseDownObject == sender)
            {
                LaunchCloudContent();

            }
          
        }

        private void _BRIVERIACloudContent_Closed(object sender, EventArgs e)
        {
            _BRIVERIACloudContent = null;
        }

        private void mainGrid_Click(object sender, RoutedEventArgs e)
        {
            LaunchCloudContent();
        }
        /// <summary>
        /// ShowDialog blocks until the new popup closes, and by then its Closed handler has set the
        /// field back to null. The else branch applies only to an existing popup that is hidden,
        /// for example during its resolution-change delay.
        /// </summary>
        private void LaunchCloudContent()
        {
            try
            {
                Monitor.Enter(thisLock);
                if (_BRIVERIACloudContent == null)
                {

                    _BRIVERIACloudContent = new BRIVERIACloudContent(_cloudOperation);
                    _BRIVERIACloudContent.Closed += new EventHandler(_BRIVERIACloudContent_Closed);
                    _BRIVERIACloudContent.Owner = StaticTools.RootWindow;
                    _BRIVERIACloudContent.ShowInTaskbar = false;

                    _mouseDownObject = null;
                    
                    _BRIVERIACloudContent.ShowDialog();


                }
                else if (!_BRIVERIACloudContent.IsVisible)
                {
                    _BRIVERIACloudContent.Show();
                }
            }
            finally
            {
                Monitor.Exit(thisLock);
            }
        }
    }
}
