using System.Windows;
using System.Windows.Controls;


namespace ValteLio
{
    /// <summary>
    /// Interaction logic for DropDownItem.xaml
    /// </summary>
    public partial class DropDownItem : UserControl
    {
        public DropDownItem()
        {
            // Loads the XAML so ItemText exists before any caller uses it.
            InitializeComponent();
        }

    }
}
