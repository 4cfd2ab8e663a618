/*
 * Hosts a window that, when more than one screen is present, moves to the top-left of the first
 * non-primary screen's working area on construction and maximizes once loaded. With one screen it
 * stays Normal. The _changingState flag is raised around every WindowState change made here, so
 * Window_LocationChanged can tell those changes from a user drag, which restores Normal. A
 * double-click on a resizable window maximizes it, and Ctrl+Tab is swallowed. On close, the view
 * model's Cleanup runs, and Exit clears SnapViewModel.
 */
#region

using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using Evvevo.POS.Platform.CommonClient.ViewModel;
using Evvevo.POS.WPF.Shared.ViewModel;
using Cursors = System.Windows.Input.Cursors;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using MessageBox = System.Windows.MessageBox;

#endregion

namespace Evvevo.POS.Platform.CommonClient
{
    public partial class SnapWindow
    {
        public SnapWindow()
        {
            InitializeComponent();

            // Screen comes from Windows Forms. With a single display no position is set here, and
            // Window_Loaded leaves the state Normal.
            if (System.Windows.Forms.Screen.AllScreens?.Length > 1)
            {
                // Only the first non-primary screen is used; if none is found, the position is
                // left unchanged.
                var rect = Screen.AllScreens?.FirstOrDefault(i => !i.Primary)?.WorkingArea;
                if (rect != null)
                {
                    Top = rect.Value.Top;
                    Left = rect.Value.Left;
                }
            }
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Marking Ctrl+Tab handled in the preview phase stops it before any child control or
            // keyboard navigation acts on it.
            if (e.Key == Key.Tab && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                e.Handled = true;
            }
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
            {
                // A double-click can only maximize, because SwitchWindowState acts solely on
                // Normal; double-clicking a maximized or minimized window does nothing here.
                if (this.ResizeMode == System.Windows.ResizeMode.CanResize || this.ResizeMode == System.Windows.ResizeMode.CanResizeWithGrip)
                {
                    this.SwitchWindowState();
                }
            }
        }

        public void Exit(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.DataContext is SnapWindowViewModel viewModel)
            {
                viewModel.SnapViewModel = null;
            }
        }
        /// <summary>
        /// True only while this code sets WindowState itself, so the location change that
        /// maximizing causes is not undone by Window_LocationChanged.
        /// </summary>
        private bool _changingState;

        private void SwitchWindowState()
        {
            switch (this.WindowState)
            {
                case WindowState.Normal:
                    _changingState = true;
                    this.WindowState = WindowState.Maximized;
                    _changingState = false;
                    break;
            }
        } 
        /// <summary>
        /// Any move other than one caused by maximizing puts the window back to Normal, so dragging
        /// it off a maximized state restores its normal size.
        /// </summary>
        private void Window_LocationChanged(object sender, EventArgs e)
        {
            if (_changingState)
            {
                return;
            }
            this.WindowState = WindowState.Normal;
        }

        protected override void OnClosed(EventArgs e)
        {
            (DataContext as ViewModelBase)?.Cleanup();
            base.OnClosed(e);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The guard is needed here too, or the move that maximizing causes would immediately
            // put the window back to Normal.
            _changingState = true;
            WindowState = System.Windows.Forms.Screen.AllScreens?.Length > 1 ? WindowState.Maximized : WindowState.Normal;
            _changingState = false;
        }
    }
}
