/*
 * Encrypt and Decrypt share one layout and must be given the same phrase: Encrypt puts the IV
 * before the cipher text, and Decrypt takes it back from there before decrypting the rest.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Tools.WorkWithFiles
{
    /// <summary>
    /// AES-256 of a text with a key phrase: the key is the phrase's SHA-256, a random IV goes in
    /// front of the cipher text, and the whole is Base64.
    /// </summary>
    public static class AES
    {
        public static string Encrypt(string text, string key)
        {
            using (var aes = Create(key))
            using (var stream = new MemoryStream())
            {
                // The IV goes straight into the memory stream before the CryptoStream wraps it, so
                // it stays readable ahead of the cipher text.
                stream.Write(aes.IV, 0, aes.IV.Length);
                using (var crypto = new CryptoStream(stream, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    byte[] data = Encoding.UTF8.GetBytes(text);
                    crypto.Write(data, 0, data.Length);
                }

                // Read only after the CryptoStream is disposed, because disposing writes the final
                // padded block.
                return Convert.ToBase64String(stream.ToArray());
            }
        }

        public static string Decrypt(string text, string key)
        {
            byte[] data = Convert.FromBase64String(text);
            using (var aes = Create(key))
            {
                // AES blocks are 128 bits, so the IV is the first 16 bytes.
                byte[] iv = new byte[aes.BlockSize / 8];
                Array.Copy(data, iv, iv.Length);
                aes.IV = iv;
                using (var decryptor = aes.CreateDecryptor())
                {
                    // With 48 bytes of data, the last 32 are decrypted.
                    byte[] plain = decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length);
                    return Encoding.UTF8.GetString(plain);
                }
            }
        }

        private static Aes Create(string key)
        {
            var aes = Aes.Create();
            // The hash is always 32 bytes, which sets a 256-bit key whatever the phrase's length.
            aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(key));
            return aes;
        }
    }
}
