/*
 * Holds one RSA key pair as static Base64 strings and uses it to encrypt or decrypt byte arrays
 * with RSACryptoServiceProvider. Each key's text is the XML written by ToXmlString and is read
 * through two property layers: Base64 string to bytes, then UTF-8 bytes to the XML string that
 * FromXmlString loads. RSAEncrypt reads only the public key and RSADecrypt only the private one,
 * each creating a fresh provider per call. GenarateKey replaces both static keys, so every later
 * call uses the new pair.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Utility {
    public class RSA
    {
        /// <summary>
        /// The getter decodes Base64PublicKey on every read and the setter encodes back into it, so
        /// that string field is the only stored form of the key.
        /// </summary>
        public static byte[] publicKey
        {
            get { return Convert.FromBase64String(Base64PublicKey); }
            set { Base64PublicKey = Convert.ToBase64String(value); }
        }

        /// <summary>
        /// UTF-8 view of the key bytes, which hold the XML key text. Setting it writes through
        /// publicKey into Base64PublicKey.
        /// </summary>
        public static string UTF8PublicKey
        {
            get { return Encoding.UTF8.GetString(RSA.publicKey); }
            set { RSA.publicKey = Encoding.UTF8.GetBytes(value); }
        }

        /// <summary>
        /// Same Base64 round trip as publicKey, backed by Base64PrivateKey.
        /// </summary>
        public static byte[] privateKey
        {
            get { return Convert.FromBase64String(Base64PrivateKey); }
            set { Base64PrivateKey = Convert.ToBase64String(value); }
        }

        public static string UTF8PrivateKey
        {
            get { return Encoding.UTF8.GetString(RSA.privateKey); }
            set { RSA.privateKey = Encoding.UTF8.GetBytes(value); }
        }

        public static string Base64PublicKey = "PFJTQUtleVZhbHVlPjxNb2R1bHVzPmxFUmF5Y0U3QWlURjhsdEE3SUJkNFBSUGJ3NGVkMEJ3VHF0TEgvSS8xTWgwNm9nRFhxdmdweGpNaFdTTXdHdDFnRnBoN2MyYmZCNHlTd2dDZGRKSVduOTFQdWxZZDlveDFuaFJ4WW96MlA5L3RXWENDMXltZUFTa29leERrWnFEbzcwaXFCaHJ5dlRINGlYazFzTVZIODBydGF2VWZBN09JOTlyMW9YM2htTT08L01vZHVsdXM+PEV4cG9uZW50PkVRPT08L0V4cG9uZW50PjwvUlNBS2V5VmFsdWU+";
        public static string Base64PrivateKey = "BASE64_RSA_PRIVATE_KEY_PLACEHOLDER";

        /// <summary>
        /// Creates a new key pair, stores the XML with private parameters and the public-only XML
        /// in the static fields, then returns their Base64 forms. Both outputs are set from
        /// non-null strings inside the block, so the result is true whenever the provider does not
        /// throw.
        /// </summary>
        public static bool GenarateKey(out string outPublicKey, out string outPrivateKey)
        {
            outPublicKey = null;
            outPrivateKey = null;
            using (RSACryptoServiceProvider cryptoProvider = new RSACryptoServiceProvider())
            {
                RSA.UTF8PrivateKey = cryptoProvider.ToXmlString(true);
                RSA.UTF8PublicKey = cryptoProvider.ToXmlString(false);

                outPublicKey = Base64PublicKey;
                outPrivateKey = Base64PrivateKey;
            }

            if (outPublicKey == null || outPrivateKey == null)
                return false;

            return true;
        }

        private static void Sample()
        {
            try
            {
                UnicodeEncoding encoding = new UnicodeEncoding();
                byte[] DataToEncrypt = encoding.GetBytes("Data to Encrypt");
                byte[] inEncryptedData;
                byte[] plainText;
                using (RSACryptoServiceProvider cryptoProvider = new RSACryptoServiceProvider())
                {
                    inEncryptedData = RSAEncrypt(DataToEncrypt, false);
                    plainText = RSADecrypt(inEncryptedData, false);
                    Console.WriteLine("Decrypted plaintext: {0}", encoding.GetString(plainText));
                }
            }
            catch (ArgumentNullException)
            {
                Console.WriteLine("Encryption failed.");
            }
        }

        // RSA 암호화
        static public byte[] RSAEncrypt(byte[] DataToEncrypt, bool DoOAEPPadding)
        {
            // Loads only the public XML. With DoOAEPPadding false, PKCS#1 v1.5 padding is used,
            // and the input may be at most the key size in bytes minus 11; longer data throws
            // CryptographicException.
            byte[] inEncryptedData;
            using (RSACryptoServiceProvider cryptoProvider = new RSACryptoServiceProvider())
            {
                cryptoProvider.FromXmlString(RSA.UTF8PublicKey);
                inEncryptedData = cryptoProvider.Encrypt(DataToEncrypt, DoOAEPPadding);
            }
            return inEncryptedData;
        }

        // RSA 복호화
        static public byte[] RSADecrypt(byte[] DataToDecrypt, bool DoOAEPPadding)
        {
            // Loads the private XML. The padding flag must match the one used to encrypt, or
            // Decrypt throws CryptographicException.
            byte[] inDecryptedData;
            using (RSACryptoServiceProvider cryptoProvider = new RSACryptoServiceProvider())
            {
                cryptoProvider.FromXmlString(RSA.UTF8PrivateKey);
                inDecryptedData = cryptoProvider.Decrypt(DataToDecrypt, DoOAEPPadding);
            }
            return inDecryptedData;
        }
    }
}
