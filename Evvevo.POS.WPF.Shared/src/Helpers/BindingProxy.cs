using System.Windows;

namespace Evvevo.POS.WPF.Shared.Helpers
{
    /// <summary>
    /// Carries a binding into places outside the visual tree (such as DataGrid columns) through a
    /// resource: bind Data, then bind to the proxy's Data.
    /// </summary>
    public class BindingProxy : Freezable
    {
        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register(nameof(Data), typeof(object), typeof(BindingProxy), new UIPropertyMetadata(null));

        public object Data
        {
            get { return GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }

        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }
    }
}
