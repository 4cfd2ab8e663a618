/*
 * Loads a product's image bytes from the ProductImage table in the sync engine's SQLite database
 * and returns them as a frozen BitmapImage. Any failure yields null instead of an exception.
 */
namespace Evvevo.POS.DataAccess.Helpers
{
    #region USINGS

    using System.IO;
    using System.Linq;
    using System.Windows.Media.Imaging;
    using Evvevo.POS.CoreHelper.DataBase.Models;
    using Platform.SyncEngine.Helpers;

    #endregion USINGS

    public static class ImageSourcHelper
    {
        /// <summary>
        /// The image is fetched only when the product has an ImageUrl or ImageLocalUrl, but the
        /// bytes come from the database, not from those URLs.
        /// </summary>
        public static BitmapImage GetBitmapImage(Product product, SyncEngine syncEngine)
        {
            if (product != null && (!string.IsNullOrEmpty(product.ImageUrl) || !string.IsNullOrEmpty(product?.ImageLocalUrl)))
            {
                try
                {
                    var bitmapImage = GetDBImage(product, syncEngine);
                    if (bitmapImage != null)
                    {
                        // Freezing makes the bitmap read-only, so WPF lets it be used from threads
                        // other than the one that created it.
                        bitmapImage.Freeze();
                        return bitmapImage;
                    }
                    return null;
                }
                catch
                {
                    return null;
                }
            }

            return null;
        }

        private static BitmapImage GetDBImage(Product product, SyncEngine syncEngine)
        {
            try
            {
                ProductImage productImage = null;
                // Locking the shared connection object keeps this query from running while other
                // code holding the same lock uses the connection.
                lock (syncEngine.SQLiteConnection)
                {
                    productImage = syncEngine.SQLiteConnection.Table<ProductImage>()?.FirstOrDefault(i => i.ProductId == product.Id);
                }

                if (productImage != null)
                {
                    var imageStream = new MemoryStream(productImage.ImageByte);
                    var bitmapImage = new BitmapImage();

                    bitmapImage.BeginInit();
                    // OnLoad reads the whole stream during EndInit, so the bitmap no longer needs
                    // the stream afterwards.
                    bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                    bitmapImage.StreamSource = imageStream;
                    bitmapImage.EndInit();

                    return bitmapImage;
                }

                return null;
            }
            catch
            {
                return null;
            }
        }
    }
}
