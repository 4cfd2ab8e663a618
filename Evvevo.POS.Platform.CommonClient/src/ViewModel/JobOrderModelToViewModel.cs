/*
 * Provides two one-way WPF value converters for job order status. One turns a JobOrderStaus value
 * into its description text through EnumHelper, and the other picks a solid brush for it. Each
 * Instance property builds a new converter on every read, and ConvertBack throws in both.
 */
using Evvevo.POS.Platform.CommonClient.ViewModel;
using System.Globalization;
using Evvevo.POS.Core.Helpers;
using System;
using Evvevo.POS.DataAccess;
using Evvevo.POS.Core;
using Evvevo.POS.Platform.SalesCustomization.Helpers;
using Evvevo.POS.Platform.BillGridCustomization.View;
using Evvevo.POS.Platform.CommonClient.View;
using Evvevo.POS.WPF.Shared.ViewModel;
using System.Windows.Data;
using Evvevo.POS.CoreHelper.DataBase.Models;
using System.Windows.Media;
using System.Data.SqlTypes;
using Evvevo.POS.ExportRuntime;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public class GetjobOrderStausDiscription : IValueConverter
    {
        public static IValueConverter Instance { get { return new GetjobOrderStausDiscription(); } }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The input must be a boxed JobOrderStaus. Any other type makes the cast throw instead
            // of returning a fallback.
            JobOrderStaus stausEventid = (JobOrderStaus)value;
            return EnumHelper.GetDescription(stausEventid);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
    
    public class JobOrderStatusToBrush : IValueConverter
    {
        public static IValueConverter Instance { get { return new JobOrderStatusToBrush(); } }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Called and Delivered share one brush, while CustomerNotified and any other value,
            // including unlisted enum values, fall to the second. A new brush is parsed from the
            // hex string on each call.
            switch ((JobOrderStaus)value)
            {
                case JobOrderStaus.Called:
                case JobOrderStaus.Delivered:
                    return (SolidColorBrush)new BrushConverter().ConvertFromString("#498739");
                case JobOrderStaus.CustomerNotified:
                default:
                    return (SolidColorBrush)new BrushConverter().ConvertFromString("#ECB529");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
