/*
 * A content control whose Visibility follows the IsOpen dependency property, with IsClose as the
 * negated view of the same value.
 */
using System.Windows;
using System.Windows.Controls;

namespace Evvevo.POS.WPF.Shared.Controls
{
    /// <summary>
    /// Panel whose content shows while IsOpen; setting IsClose closes it.
    /// </summary>
    public class Flyout : ContentControl
    {
        /// <summary>
        /// Defaults to open. The callback runs only on a change, which matches Visible, the default
        /// visibility.
        /// </summary>
        public static readonly DependencyProperty IsOpenProperty =
            DependencyProperty.Register(nameof(IsOpen), typeof(bool), typeof(Flyout), new PropertyMetadata(true, OnIsOpenChanged));

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        public bool IsClose
        {
            get { return !IsOpen; }
            set { IsOpen = !value; }
        }

        /// <summary>
        /// Shows the control on true and collapses it on false.
        /// </summary>
        private static void OnIsOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Flyout)d).Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
