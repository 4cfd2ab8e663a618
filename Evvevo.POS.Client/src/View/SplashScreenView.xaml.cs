/*
 * Shows a splash window bound to the passed view model and closes it when a one-shot dispatcher
 * timer first ticks.
 */
using Evvevo.POS.Client.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Evvevo.POS.Client.View
{
    /// <summary>
    /// Interaction logic for SplashScreenView.xaml
    /// </summary>
    public partial class SplashScreenView : Window
    {
        System.Windows.Threading.DispatcherTimer closeTimer = new System.Windows.Threading.DispatcherTimer();
        public SplashScreenView(SplashScreenViewModel splashImagesViewModel)
        {
            this.DataContext = splashImagesViewModel;
            InitializeComponent();
            closeTimer.Tick += CloseTimer_Tick;
            // TimeSpan(hours, minutes, seconds) makes this 500 seconds, so the window closes after
            // 8 minutes 20 seconds.
            closeTimer.Interval = new TimeSpan(0, 0, 500);
            closeTimer.Start();
            InitializeComponent();
            this.Show();
        }

        private void CloseTimer_Tick(object sender, EventArgs e)
        {
            // Stopping first keeps the timer from ticking again on the closed window.
            closeTimer.Stop();
            Close();
        }
    }
}
