/*
 * Encrypts and decrypts strings with Triple DES, and the two methods are exact inverses because
 * they build the same cipher. Each derives its key by MD5-hashing the UTF-8 bytes of the trimmed
 * DatabaseAccessClass.EncryptionKey, and each uses ECB mode with PKCS7 padding. EncryptString
 * turns UTF-8 text into Base64 ciphertext, and DecryptString expects that Base64 text and returns
 * the original string.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using Products.DataLayer;

namespace Products.DataLayer
{
    public class EncryptDecryptClass
    {
        //public methods
        public string EncryptString(string message)
        {
            byte[] results;
            UTF8Encoding utf8 = new UTF8Encoding();
            MD5CryptoServiceProvider hashProvider = new MD5CryptoServiceProvider();
            // MD5 gives 16 bytes, which Triple DES takes as a two-part key. Because of the Trim,
            // keys that differ only in surrounding whitespace yield the same cipher key.
            byte[] tdesKey = hashProvider.ComputeHash(utf8.GetBytes(DatabaseAccessClass.EncryptionKey.Trim()));
            TripleDESCryptoServiceProvider tdesAlgorithm = new TripleDESCryptoServiceProvider();
            tdesAlgorithm.Key = tdesKey;
            // ECB uses no IV, so the key, mode and padding alone must match between the two
            // methods for decryption to succeed.
            tdesAlgorithm.Mode = CipherMode.ECB;
            tdesAlgorithm.Padding = PaddingMode.PKCS7;
            byte[] dataToEncrypt = utf8.GetBytes(message);

            try
            {
                ICryptoTransform encryptor = tdesAlgorithm.CreateEncryptor();
                results = encryptor.TransformFinalBlock(dataToEncrypt, 0, dataToEncrypt.Length);
            }
            finally
            {
                //clear provider
                tdesAlgorithm.Clear();
                hashProvider.Clear();
            }

            // Base64 turns the binary ciphertext into text; DecryptString reverses this with
            // FromBase64String.
            return Convert.ToBase64String(results);
        }

        public string DecryptString(string message)
        {
            byte[] results;
            UTF8Encoding utf8 = new UTF8Encoding();
            MD5CryptoServiceProvider hashProvider = new MD5CryptoServiceProvider();
            byte[] tdesKey = hashProvider.ComputeHash(utf8.GetBytes(DatabaseAccessClass.EncryptionKey.Trim()));
            TripleDESCryptoServiceProvider tdesAlgorithm = new TripleDESCryptoServiceProvider();
            tdesAlgorithm.Key = tdesKey;
            tdesAlgorithm.Mode = CipherMode.ECB;
            tdesAlgorithm.Padding = PaddingMode.PKCS7;
            // Input that is not valid Base64 throws FormatException here, before any decryption.
            byte[] dataToDecrypt = Convert.FromBase64String(message);

            try
            {
                ICryptoTransform decryptor = tdesAlgorithm.CreateDecryptor();
                // A wrong key or altered ciphertext usually fails the PKCS7 padding check and
                // throws CryptographicException; the finally block still clears both providers.
                results = decryptor.TransformFinalBlock(dataToDecrypt, 0, dataToDecrypt.Length);
            }
            finally
            {
                //clear provider
                tdesAlgorithm.Clear();
                hashProvider.Clear();
            }
            return utf8.GetString(results);


        }
        //end code
    }
}
