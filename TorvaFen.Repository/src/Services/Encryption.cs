/*
 * Turns strings into Base64 Triple DES ciphertext and back, using a key read once from application
 * settings. Encrypt and Decrypt both go through Transform, which differs only in how input is
 * decoded, which direction the cipher runs and how output is encoded, so a string round-trips only
 * when both sides use the same configured key.
 */
using System;
using System.Text;
using System.Configuration;
using System.Security.Cryptography;

namespace TorvaFen.Repository.Services
{
    class Encryption
    {
        /// <summary>
        /// Read once when the type is first used; its UTF-8 bytes become the cipher key, so they
        /// must come to a length Triple DES accepts, or assigning provider.Key throws.
        /// </summary>
        private static readonly string key = ConfigurationManager.AppSettings["TorvaFen.Repository.Services.Encryption.Key"];

        public string Encrypt(string data)
        {
            return Transform(data, true);
        }

        public string Decrypt(string data)
        {
            return Transform(data, false);
        }
        
        
        private string Transform(string data, bool encrypt) 
        {
            // Null passes straight through in both directions.
            if (data == null)
            {
                return null;
            }

            byte[] dataToTransform;
            if (encrypt)
            {
                dataToTransform = Encoding.UTF8.GetBytes(data);
            }
            else
            {
                // Decrypt input must be Base64, otherwise FormatException is thrown before any
                // cipher work.
                dataToTransform = Convert.FromBase64String(data);
            }
                
            TripleDESCryptoServiceProvider provider = new TripleDESCryptoServiceProvider();
            provider.Key = Encoding.UTF8.GetBytes(key);
            provider.Mode = CipherMode.ECB;
            // PKCS7 pads to whole 8-byte blocks: a 5-byte input gives 8 bytes, or 12 Base64
            // characters, while an 8-byte input gains a full extra block and gives 16 bytes, or 24
            // characters.
            provider.Padding = PaddingMode.PKCS7;
            ICryptoTransform transform;
            
            if (encrypt)
            {
                transform = provider.CreateEncryptor();
            }
            else
            {
                transform = provider.CreateDecryptor();
            }

            byte[] result = transform.TransformFinalBlock(dataToTransform, 0, dataToTransform.Length);
            provider.Clear();

            if (encrypt)
            {
                return Convert.ToBase64String(result, 0, result.Length);
            }
            else
            {
                return Encoding.UTF8.GetString(result);
            }
        }
    }
}
