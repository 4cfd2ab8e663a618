using System.Windows.Controls;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for FavMenu.xaml
    /// </summary>
    public partial class FavMenu : UserControl
    {
        /// <summary>
        /// Favourites menu view; the constructor only loads the markup.
        /// </summary>
        public FavMenu()
        {
            InitializeComponent();
        }
    }
}
