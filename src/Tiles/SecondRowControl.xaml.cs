using System.Windows.Controls;

namespace ValteLio.Tiles
{
    /// <summary>
    /// The clock with weather, and the tiles: cloud tools, GPU overclocking and the macro key.
    /// </summary>
    public partial class SecondRowControl : UserControl
    {
        public SecondRowControl()
        {
            InitializeComponent();
        }
    }
}
