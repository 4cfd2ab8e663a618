// Stand-in for the Blowfish library: only the members its callers use. The cipher itself is
// BouncyCastle's BlowfishEngine in ECB mode.
using System;
using System.Text;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Crypto.Parameters;

namespace Blowfish
{
    /// <summary>
    /// Blowfish in ECB mode over text: the key is the UTF-8 bytes of the given string (4 to 56
    /// bytes), the plain text is UTF-8 with PKCS#7 padding, and the cipher text is Base64.
    /// </summary>
    public class BlowFish
    {
        private readonly byte[] key;

        public BlowFish(string key)
        {
            this.key = Encoding.UTF8.GetBytes(key);
        }

        /// <summary>
        /// Encrypts UTF-8 text and returns the cipher text as Base64.
        /// </summary>
        public string Encrypt_ECB_64(string plainText)
        {
            return Convert.ToBase64String(Process(true, Encoding.UTF8.GetBytes(plainText)));
        }

        /// <summary>
        /// Decrypts Base64 cipher text made by <see cref="Encrypt_ECB_64"/> back to text.
        /// </summary>
        public string Decrypt_ECB_64(string cipherText)
        {
            return Encoding.UTF8.GetString(Process(false, Convert.FromBase64String(cipherText)));
        }

        private byte[] Process(bool encrypt, byte[] input)
        {
            PaddedBufferedBlockCipher cipher = new PaddedBufferedBlockCipher(new BlowfishEngine(), new Pkcs7Padding());
            cipher.Init(encrypt, new KeyParameter(key));
            return cipher.DoFinal(input);
        }
    }
}
