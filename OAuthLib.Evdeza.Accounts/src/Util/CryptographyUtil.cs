/*
 * Holds a 2048-bit RSA key pair in memory and offers static helpers for AES encryption and for
 * Windows per-user data protection. The RSA methods need GenerateKeys first. GetPublicKey returns
 * the public key text, and DecryptData reverses PKCS#1 v1.5 encryption made with that key, until
 * ClearKeys drops the pair. Token rows pass through the protection helpers, which rewrite their
 * Token field in place.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using OAuthLib.Evdeza.Accounts.Entity;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Encodings;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Security;

namespace OAuthLib.Evdeza.Accounts.Util
{
    internal class CryptographyUtil
    {
        private const int PREF_KEYSIZE = 2048; //RSA STANDARD KEY SIZE
        private AsymmetricCipherKeyPair KeyPair;
        /// <summary>
        /// Returns this instance for chaining. A second call replaces the pair, so data encrypted
        /// for the old public key no longer decrypts.
        /// </summary>
        internal CryptographyUtil GenerateKeys()
        {
            RsaKeyPairGenerator KeyGenerator = new RsaKeyPairGenerator();
            KeyGenerator.Init(new KeyGenerationParameters(new SecureRandom(), PREF_KEYSIZE));
            KeyPair = KeyGenerator.GenerateKeyPair();
            return this;
        }
        internal string DecryptData(string input)
        {
            var byteData = Convert.FromBase64String(input);
            // The decoded input must be a single RSA block, at most 256 bytes for this key size,
            // and the plaintext is decoded as UTF-8.
            IAsymmetricBlockCipher Decryptor = new Pkcs1Encoding(new RsaEngine());
            Decryptor.Init(false, KeyPair.Private);
            return Encoding.UTF8.GetString(Decryptor.ProcessBlock(byteData, 0, byteData.Length));
        }
        internal string GetPublicKey()
        {
            // The PEM text has the form -----BEGIN PUBLIC KEY-----, line break, Base64 body, line
            // break, -----END PUBLIC KEY-----. Splitting on the dashes puts the body at index 2.
            // Substring(2) drops its leading \r\n, and the next lines cut the break before END,
            // keeping any breaks inside the body.
            var key = ConvertAsymmetricKeyToString(KeyPair.Public).Split(new string[] { "-----" }, StringSplitOptions.None)[2].Substring(2);
            int lastIndex = key.LastIndexOf("\r\n");
            key = key.Remove(lastIndex);
            return key;
        }
        private string ConvertAsymmetricKeyToString(AsymmetricKeyParameter keyParameter)
        {
            StringBuilder sb = new StringBuilder();
            PemWriter pemWriter = new PemWriter(new StringWriter(sb));
            pemWriter.WriteObject(keyParameter);
            pemWriter.Writer.Flush();
            return sb.ToString();
        }
        internal void ClearKeys()
        {
            KeyPair = null;
        }

        #region SymmetricEncryption
        /// <summary>
        /// The secret's UTF-8 bytes are the AES key, so it must be 16, 24 or 32 bytes long or
        /// CreateEncryptor throws. With PKCS7 padding a 5-byte input fills one 16-byte block, which
        /// gives 24 Base64 characters.
        /// </summary>
        internal static string EncryptWithSymmetricKey(string input, string sharedSecret)
        {
            string encData = null;
            using (AesCryptoServiceProvider aesProvider = new AesCryptoServiceProvider())
            {
                aesProvider.Padding = PaddingMode.PKCS7;
                aesProvider.Mode = CipherMode.ECB;
                ICryptoTransform cryptoTransform = aesProvider.CreateEncryptor(Encoding.UTF8.GetBytes(sharedSecret), null);
                using (MemoryStream memStream = new MemoryStream())
                {
                    using (CryptoStream cryptoStream = new CryptoStream(memStream, cryptoTransform, CryptoStreamMode.Write))
                    {
                        using (StreamWriter sWriter = new StreamWriter(cryptoStream))
                        {
                            sWriter.Write(input);//encrypting
                        }
                        // Read only after the writer is disposed, because disposing it closes the
                        // CryptoStream, which writes the final padded block. ToArray still works
                        // on the closed MemoryStream.
                        encData = Convert.ToBase64String(memStream.ToArray());
                    }
                }
            }

            return encData;
        }
        #endregion
        #region ProtectedDataEncryption

        internal static string ProtectData(string input)
        {
            return Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(input), null, DataProtectionScope.CurrentUser));
        }

        internal static string UnprotectData(string encryptedData)
        {
            var decryptedData = ProtectedData.Unprotect(Convert.FromBase64String(encryptedData), null, DataProtectionScope.CurrentUser);
            return Encoding.UTF8.GetString(decryptedData);
        }

        internal static TokenTable GetEncryptedToken(TokenTable token)
        {
            token.Token = ProtectData(token.Token);
            return token;
        }

        internal static TokenTable GetDecryptedToken(TokenTable token)
        {
            token.Token = UnprotectData(token.Token);
            return token;
        }
        #endregion
    }
}
