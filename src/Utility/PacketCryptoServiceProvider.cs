using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace Utility {
    /// <summary>
    /// Packet encryption for the game server: AES-128 in counter mode, keyed from the version file's
    /// PacketKey. A packet is an 8-byte random nonce followed by the encrypted bytes, so any part of it
    /// can be decrypted on its own.
    /// </summary>
    public static class PacketCryptoServiceProvider
    {
        private const int NonceSize = 8;

        public static string Encrypt(string text)
        {
            return Encrypt(text, Singleton<VersionChecker>.Instance.pkey);
        }

        public static string Encrypt(string text, string packetKey)
        {
            byte[] plain = Encoding.UTF8.GetBytes(text);
            byte[] data = new byte[NonceSize + plain.Length];
            RandomNumberGenerator.Fill(data.AsSpan(0, NonceSize));
            plain.CopyTo(data, NonceSize);
            Crypt(packetKey, data, NonceSize, data.Length).CopyTo(data, NonceSize);
            return Convert.ToBase64String(data);
        }

        public static string Decrypt(string text)
        {
            return Decrypt(text, Singleton<VersionChecker>.Instance.pkey);
        }

        public static string Decrypt(string text, string packetKey)
        {
            byte[] data = Convert.FromBase64String(text);
            List<byte> output = new List<byte>();
            Decrypt(data, 0, data.Length, ref output, packetKey);
            return Encoding.UTF8.GetString(output.ToArray());
        }

        public static bool Decrypt(byte[] data, int start, int end, ref List<byte> output)
        {
            return Decrypt(data, start, end, ref output, Singleton<VersionChecker>.Instance.pkey);
        }

        /// <summary>
        /// Adds the plain bytes of data[start..end) to output (end may pass the data's length); true
        /// when the data is done.
        /// </summary>
        public static bool Decrypt(byte[] data, int start, int end, ref List<byte> output, string packetKey)
        {
            int from = System.Math.Max(start, NonceSize);
            int stop = System.Math.Min(end, data.Length);
            if (from < stop)
            {
                output.AddRange(Crypt(packetKey, data, from, stop));
            }
            return end >= data.Length;
        }

        // XORs data[from..stop) with the key stream: AES of nonce + block number.
        private static byte[] Crypt(string packetKey, byte[] data, int from, int stop)
        {
            int first = (from - NonceSize) / 16;
            int blocks = (stop - NonceSize - 1) / 16 - first + 1;
            byte[] counters = new byte[blocks * 16];
            for (int i = 0; i < blocks; i++)
            {
                Array.Copy(data, 0, counters, i * 16, NonceSize);
                BinaryPrimitives.WriteInt64BigEndian(counters.AsSpan(i * 16 + NonceSize), first + i);
            }

            byte[] stream;
            using (Aes aes = Aes.Create())
            {
                aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(packetKey)).AsSpan(0, 16).ToArray();
                stream = aes.EncryptEcb(counters, PaddingMode.None);
            }

            byte[] result = new byte[stop - from];
            for (int i = from; i < stop; i++)
            {
                result[i - from] = (byte)(data[i] ^ stream[i - NonceSize - first * 16]);
            }
            return result;
        }
    }
}
