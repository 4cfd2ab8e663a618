/*
 * A user control with no logic of its own: the constructor only loads its XAML layout.
 */
using System.Windows.Controls;
namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for ReprintTransactionEmpty.xaml
    /// </summary>
    public partial class ReprintTransactionEmpty : UserControl
    {
        public ReprintTransactionEmpty()
        {
            InitializeComponent();
        }
    }
}
