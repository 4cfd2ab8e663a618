using Evvevo.POS.Client.ViewModel;
using System.Windows;

namespace Evvevo.POS.Client
{
    /// <summary>
    /// The main window. Its DataContext is the one BaseMainViewModel, whose Content is the screen
    /// shown (the sales view that GetView chooses, or any screen assigned later); App's exception
    /// and session-ending handlers read the view model back from here. Above the screen its header:
    /// the menu and settings buttons, which open the flyouts the screen holds, and HeaderView.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            DataContext = BaseMainViewModel.Instance;
            InitializeComponent();
        }
    }
}
