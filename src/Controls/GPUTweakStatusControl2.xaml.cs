using System.Windows;
using System.Windows.Controls;

namespace ValteLio.Controls
{
    /// <summary>
    /// The overclocking on/off switch of the GPU Tweak tile.
    /// </summary>
    public partial class GPUTweakStatusControl2 : UserControl
    {
        public delegate void GPUTweakChangeHandler();
        //  Raised when the user flips the switch, not when code sets GPUTweakON2
        public event GPUTweakChangeHandler GPUTweakChangeEvent;

        public GPUTweakStatusControl2()
        {
            InitializeComponent();
        }

        public bool GPUTweakON2
        {
            get
            {
                return switchButton.IsChecked == true;
            }
            set
            {
                switchButton.IsChecked = value;
            }
        }

        private void switchButton_Click(object sender, RoutedEventArgs e)
        {
            if (GPUTweakChangeEvent != null)
            {
                GPUTweakChangeEvent();
            }
        }
    }
}
