/*
 * Wraps AES string encryption around the platform Aes class, using the cipher's default mode and
 * padding. The key and IV arrive as strings and are turned into bytes. EncryptStringToBytes_Aes
 * writes the text through a CryptoStream into memory, and DecryptStringFromBytes_Aes reads the
 * bytes back through a CryptoStream into a string.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Crypto
{
    class Encrypter
    {
        public static byte[] EncryptStringToBytes_Aes(string plainText, string KeyString, string IVString)
        {
            // The byte lengths must suit AES, 16, 24 or 32 bytes for the key and 16 for the IV, or
            // the Key and IV setters throw CryptographicException. A 16-character ASCII string
            // gives 16 bytes.
            byte[] Key = Encoding.UTF8.GetBytes(KeyString);
            byte[] IV = Encoding.UTF8.GetBytes(IVString);
            byte[] encrypted;
            using (Aes aesAlg = Aes.Create())
            {
                // Empty text is rejected with ArgumentNullException, the same as null.
                if (plainText == null || plainText.Length <= 0)
                {
                    throw new ArgumentNullException("plainText");
                }
                if (Key == null || Key.Length == 0)
                {
                    throw new ArgumentNullException("Key");
                }
                if (IV == null || IV.Length == 0)
                {
                    throw new ArgumentNullException("IV");
                }

                aesAlg.Key = Key;
                aesAlg.IV = IV;
                ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

                using (MemoryStream memoryStream = new MemoryStream())
                {
                    // The CryptoStream wraps only the StreamWriter block, so both are disposed
                    // before ToArray. Disposal writes the final padded block, and ToArray still
                    // works on the closed MemoryStream.
                    using (CryptoStream crypt = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                    
                        using (StreamWriter streamWriter = new StreamWriter(crypt))
                        {
                            streamWriter.Write(plainText);
                        }
                        encrypted = memoryStream.ToArray();
                    
                }
            }
            return encrypted;
        }

        public static string DecryptStringFromBytes_Aes(byte[] cipherText, string KeyString, string IVString)
        { 
            // ASCII gives one byte per character here.
            byte[] Key = Encoding.ASCII.GetBytes(KeyString);
            byte[] IV = Encoding.ASCII.GetBytes(IVString);
            string plaintext = null;
            if (cipherText == null || cipherText.Length == 0)
            {
                throw new ArgumentNullException("cipherText");
            }
            if (Key == null || Key.Length == 0)
            {
                throw new ArgumentNullException("Key");
            }
            if (IV == null || IV.Length == 0)
            {
                throw new ArgumentNullException("IV");
            }

            using (Aes aesAlg = Aes.Create())
            {
                aesAlg.Key = Key;
                aesAlg.IV = IV;
                ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

                using (MemoryStream msDecrypt = new MemoryStream(cipherText))
                {
                    using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                        using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                        {
                            // A wrong key or IV, or damaged bytes, can surface here as a
                            // CryptographicException.
                            plaintext = srDecrypt.ReadToEnd();
                        }
                }
            }
            return plaintext;
        }
    }
}
