using System;
using System.Security.Cryptography;
using System.Text;

namespace Utility {
    /// <summary>
    /// AES-128 (CBC, PKCS7) with the game's own key, on Base64 text.
    /// </summary>
    public static class AES
    {
        private static readonly byte[] Key = { 0xED, 0x11, 0xB3, 0x60, 0xED, 0x8E, 0x0D, 0xC3, 0xAE, 0x31, 0x9C, 0xA9, 0x4D, 0xB2, 0xDC, 0xDE };
        private static readonly byte[] IV = { 0x51, 0xFD, 0xEB, 0x5E, 0x49, 0x2B, 0xD5, 0x23, 0xED, 0x96, 0x95, 0xE8, 0xB5, 0xC5, 0x9D, 0x3B };

        public static string AESEncrypt128(string text)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = Key;
                return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(text), IV));
            }
        }

        /// <summary>
        /// Text that was not made with the game's key (or is not Base64) gives an empty string.
        /// </summary>
        public static string AESDecrypt128(string text)
        {
            try
            {
                using (Aes aes = Aes.Create())
                {
                    aes.Key = Key;
                    return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(text), IV));
                }
            }
            catch (Exception e) when (e is FormatException || e is CryptographicException)
            {
                return string.Empty;
            }
        }
    }
}
