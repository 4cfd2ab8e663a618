/*
 * String extensions for UTF-8 based encodings: a Base64 round trip, in which DecodeFromBase64
 * reverses EncodeToBase64, and an HMAC-SHA256 signature of a message under a text key.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Evvevo.POS.Core.Helpers
{
    public static class EncryptionHelper
    {
        public static String EncodeToBase64(this String plainText)
        {
            var plainTextBytes = Encoding.UTF8.GetBytes(plainText);
            return Convert.ToBase64String(plainTextBytes);
        }

        public static String DecodeFromBase64(this String base64String)
        {
            // Input that is not valid Base64 throws FormatException, and the decoded bytes are
            // read as UTF-8.
            var encodedDataAsBytes = Convert.FromBase64String(base64String);
            return Encoding.UTF8.GetString(encodedDataAsBytes);
        }

        public static String EncodeToHMACSHA256(this string message, string key)
        {
            var encoding = new UTF8Encoding();
            byte[] keyByte = encoding.GetBytes(key);

            using (var hmacsha256 = new HMACSHA256(keyByte))
            {
                byte[] messageBytes = encoding.GetBytes(message);
                byte[] hashmessage = hmacsha256.ComputeHash(messageBytes);
                var encodedMessage = new StringBuilder();
                // Each hash byte becomes two lowercase hex digits, so the 32-byte digest gives a
                // 64-character string; for example, byte 0x0A gives "0a".
                for (int i = 0; i < hashmessage.Length; i++)
                {
                    encodedMessage.Append(hashmessage[i].ToString("x2"));
                }
                return encodedMessage.ToString();
            }
        }
    }
}
