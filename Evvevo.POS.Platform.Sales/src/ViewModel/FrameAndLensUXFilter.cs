/*
 * A one-way WPF value converter that turns a bound ObservableCollection<FrameAndLensDtl> into only
 * its rows whose IsVisible is true. It is used through the single shared Instance, because the
 * constructor is private.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Evvevo.POS.Platform.Sales.ViewModel
{
    public sealed class FrameAndLensUXFilter : IValueConverter
    {
        private FrameAndLensUXFilter()
        {
        }

        public static IValueConverter Instance
        {
            get { return instance; }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast throws if the bound value is not an ObservableCollection<FrameAndLensDtl>.
            // Elements are copied into a new collection, and the filter runs over that copy.
            var collections = new ObservableCollection<FrameAndLensDtl>((ObservableCollection<FrameAndLensDtl>)value);
            // Returns a filtered sequence, not an observable collection, and it is evaluated when
            // the binding enumerates it.
            return collections.Where(i => i.IsVisible);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        private static readonly IValueConverter instance = new FrameAndLensUXFilter();
    }
}
