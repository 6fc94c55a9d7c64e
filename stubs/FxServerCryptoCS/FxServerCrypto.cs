// Stand-in for the dealing-protocol cipher library FxServerCryptoCS (not in the tree): AES-256-CBC
// with PKCS7 padding, keyed by SHA-256 of the key the caller passes, a random IV before the cipher
// text. An empty body stays empty. With binary false the cipher text travels as Base64 text.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace FxServerCryptoCS
{
    public static class FxServerCrypto
    {
        public static List<byte> Encrypt(List<byte> data, byte[] key)
        {
            if (data.Count == 0)
                return new List<byte>();
            using (var aes = CreateAes(key))
            {
                aes.GenerateIV();
                var result = new List<byte>(aes.IV);
                using (var encryptor = aes.CreateEncryptor())
                {
                    result.AddRange(encryptor.TransformFinalBlock(data.ToArray(), 0, data.Count));
                }
                return result;
            }
        }

        public static List<byte> Encrypt(List<byte> data, string key, bool binary = true)
        {
            var result = Encrypt(data, Encoding.ASCII.GetBytes(key));
            if (binary)
                return result;
            return new List<byte>(Encoding.ASCII.GetBytes(Convert.ToBase64String(result.ToArray())));
        }

        public static List<byte> Decrypt(List<byte> data, string key, bool binary)
        {
            if (!binary)
                return DecryptBased64(Encoding.ASCII.GetString(data.ToArray()), key, false);
            return Decrypt(data.ToArray(), Encoding.ASCII.GetBytes(key));
        }

        public static List<byte> DecryptBased64(string data, string key, bool binary)
        {
            return Decrypt(Convert.FromBase64String(data), Encoding.ASCII.GetBytes(key));
        }

        private static List<byte> Decrypt(byte[] data, byte[] key)
        {
            if (data.Length == 0)
                return new List<byte>();
            using (var aes = CreateAes(key))
            {
                var iv = new byte[16];
                Array.Copy(data, iv, 16);
                aes.IV = iv;
                using (var decryptor = aes.CreateDecryptor())
                {
                    return new List<byte>(decryptor.TransformFinalBlock(data, 16, data.Length - 16));
                }
            }
        }

        private static Aes CreateAes(byte[] key)
        {
            var aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            using (var sha = SHA256.Create())
            {
                aes.Key = sha.ComputeHash(key);
            }
            return aes;
        }
    }
}
