/*
 * Holds one instance each of five registration helpers, all created in the constructor and
 * replaceable through public setters. It also offers static helpers that turn a WPF BitmapImage
 * into JPEG bytes and back. Bytes from ConvertToByteArray can be fed to
 * ConvertByteArrayToBitMapImage to rebuild the image.
 */
using Evvevo.POS.Platform.Registration.BusinessAccess;
using System.Windows.Media.Imaging;
using System.IO;

namespace Evvevo.POS.Platform.Registration
{
    public class RegisterBusinessAccess
    {
        /// <summary>
        /// Every property starts non-null here, though any setter can later replace it or set it to
        /// null.
        /// </summary>
        public RegisterBusinessAccess()
        {
            this.ThirdPartyRegistration = new ThirdPartyRegistration();
            this.RegistrationActivator = new RegistrationActivator();
            this.RegistrationValidator = new RegistrationValidator();
            this.LoginActivator = new LoginActivator();
            this.LocationProcessor = new LocationProcessor();
        }

        public ThirdPartyRegistration ThirdPartyRegistration
        {
            get;
            set;
        }

        public RegistrationActivator RegistrationActivator
        {
            get;
            set;
        }

        public RegistrationValidator RegistrationValidator
        {
            get;
            set;
        }
        public LoginActivator LoginActivator
        {
            get;
            set;
        }

        public LocationProcessor LocationProcessor
        {
            get;
            set;
        }

    }
    

    public static class BitmapImageHelper
    {
        /// <summary>
        /// Encodes the image as a single JPEG frame. JPEG is lossy, so a round trip does not give
        /// back identical pixels. Null input returns null, not an empty array.
        /// </summary>
        public static byte[] ConvertToByteArray(BitmapImage bitmapImage)
        {
            byte[] array = null;

            if (bitmapImage != null)
            {
                JpegBitmapEncoder encoder = new JpegBitmapEncoder();

                encoder.Frames.Add(BitmapFrame.Create(bitmapImage));
                using (MemoryStream ms = new MemoryStream())
                {
                    encoder.Save(ms);
                    array = ms.ToArray();
                }
            }

            return array;
        }

        public static BitmapImage ConvertByteArrayToBitMapImage(byte[] byteArray)
        {
            BitmapImage image = new BitmapImage();
            // Null or empty input returns a new BitmapImage that was never initialized, not null.
            if (byteArray != null && byteArray.Length > 0)
            {
                using (MemoryStream stream = new MemoryStream(byteArray))
                {
                    stream.Position = 0;

                    image.BeginInit();
                    // OnLoad makes EndInit decode the whole stream at once. This is needed because
                    // the stream is disposed when the using block ends.
                    image.CacheOption = BitmapCacheOption.OnLoad;
                    image.StreamSource = stream;
                    image.EndInit();
                }
            }

            return image;
        }
    }
}
