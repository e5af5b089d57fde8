using System.Windows.Controls;

namespace ValteLio.Controls
{
    /// <summary>
    /// The menu column beside the tiles; this model puts nothing in it.
    /// </summary>
    public class MenuList : UserControl
    {
    }
}
