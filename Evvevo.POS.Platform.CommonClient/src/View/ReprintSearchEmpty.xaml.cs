/*
 * A user control with no logic of its own: the constructor only builds its layout from the XAML
 * markup and keeps no state.
 */
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.CommonClient.ViewModel;
using Quartz.Util;
using System.Windows.Controls;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for ReprintSearchEmpty.xaml
    /// </summary>
    public partial class ReprintSearchEmpty : UserControl
    {
        public ReprintSearchEmpty()
        {
            InitializeComponent();
        }
    }
}
