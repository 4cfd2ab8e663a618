/*
 * Turns a bound Product into a TaskCompletionNotifier whose Result becomes the product's
 * ImageSource, read on a thread-pool task. A binding can show the image once that task finishes.
 * Anything that is not a Product converts to null. XAML markup use and the static Instance both go
 * through this class.
 */
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.CoreHelper.DataBase.Models;
using System;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media.Imaging;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public class ImageConverter : MarkupExtension, IValueConverter
    {
        static readonly IValueConverter InstanceValue = new ImageConverter();
        public static IValueConverter Instance { get { return InstanceValue; } }

        /// <summary>
        /// Outside code reaches the converter through Instance rather than constructing it.
        /// </summary>
        private ImageConverter() { }

        public object Convert(object values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                Product product = null;
                if (values != null && values is Product)
                {
                    product = values as Product;
                }
                else
                {
                    return null;
                }
                var task = Task.Run(async () =>
            {
                // The image is read only when ImageUrl or ImageLocalUrl is non-empty. With both
                // empty, the task yields null without touching ImageSource.
                if (!(string.IsNullOrEmpty(product?.ImageUrl) && string.IsNullOrEmpty(product?.ImageLocalUrl)))
                {
                    {
                        // An exception while reading ImageSource is swallowed here, so the task
                        // completes with null instead of faulting.
                        try
                        {
                            if (product?.ImageSource != null)
                            {
                                return product.ImageSource;
                            }
                            else
                            {
                                return null;
                            }
                        }
                        catch
                        {
                            return null;
                        }
                    }
                }
                else
                {
                    return null;
                }
            });
                // The notifier is returned before the task finishes. Failures while setting up the
                // task go to ExceptionHandler, and the converter returns null.
                return new TaskCompletionNotifier<BitmapImage>(task);
            }
            catch (Exception ex) { var internalException = ExceptionHandler.Exception(ex, ex.Message); return null; }
        }

        public override object ProvideValue(IServiceProvider serviceProvider) { return this; }


        public object ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
