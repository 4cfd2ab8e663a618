/*
 * A user control with no logic of its own: the constructor only builds its layout from the XAML
 * markup and keeps no state.
 */
using Evvevo.POS.CoreHelper.DataBase.Models;
using System.Windows;
using System.Windows.Controls;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for ReprintSelectionEmpty.xaml
    /// </summary>
    public partial class ReprintSelectionEmpty : UserControl
    {
        public ReprintSelectionEmpty()
        {
            InitializeComponent();
        }
    }
}
