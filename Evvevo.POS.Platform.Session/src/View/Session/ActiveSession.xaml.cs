/*
 * Hosts the active-session markup and binds it to the given SessionViewModel, which supplies all
 * of its data and commands.
 */
using System.Windows.Controls;
using Evvevo.POS.Platform.Session.ViewModel;

namespace Evvevo.POS.Platform.Session.View.Session
{
    /// <summary>
    /// Interaction logic for ActiveSession.xaml
    /// </summary>
    public partial class ActiveSession : UserControl
    {
        public ActiveSession(SessionViewModel sessionViewModel)
        {
            DataContext = sessionViewModel;
            InitializeComponent();
        }
    }
}
