/*
 * Encrypts strings with AES, using a key and IV taken from the assembly's Guid attribute, and also
 * offers SHA-1, a 64-bit one-at-a-time hash and plain Base64 helpers. The public string methods
 * encode text as UTF-8, pass the bytes to the private byte-array Encrypt or Decrypt, and wrap the
 * result in standard or URL-token Base64. Each private call rebuilds the key material through
 * InitProvider. Encrypt prepends 8 bytes of the current clock ticks, which Decrypt strips again,
 * so the same text yields different ciphertext at different times.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Web;

using Newtonsoft.Json.Linq;

namespace gartetia.VirtualPrinter.App {
    public static class CryptographyHelper {
        private static Tuple<byte[], byte[]> InitProvider()
        {
            var guid = GetAssemblyAttribute<GuidAttribute>(Assembly.GetExecutingAssembly());
            var actualKey = Guid.Empty.ToString();
            if (guid != null) {
                actualKey = guid.Value;
            }
            var array = Encoding.ASCII.GetBytes(actualKey);
            var keyArray = new byte[16];
            // XOR into a zeroed array simply copies bytes, so the key is the ASCII codes of
            // characters 0–15 of the key string and the IV those of characters 16–31; a string
            // shorter than 32 characters makes the indexing throw.
            for (var i = 0; i < keyArray.Length; ++i) {
                keyArray[i] ^= array[i];
            }
            var ivArray = new byte[16]; // 16*8=128 bit
            for (var i = ivArray.Length; i < ivArray.Length*2; ++i) {
                ivArray[i - ivArray.Length] ^= array[i];
            }
            return Tuple.Create(keyArray, ivArray);
        }

        private static byte[] Encrypt(byte[] data)
        {
            using (var provider = Aes.Create()) {
                var iv12 = InitProvider();
                provider.Key = iv12.Item1;
                provider.IV = iv12.Item2;
                var encryptor = provider.CreateEncryptor(provider.Key, provider.IV);
                using (var stream = new MemoryStream()) {
                    using (var crypoStream = new CryptoStream(stream, encryptor, CryptoStreamMode.Write)) {
                        // The 8 bytes of DateTime.Now.Ticks are encrypted ahead of the data;
                        // Decrypt drops exactly these 8 bytes.
                        crypoStream.Write(BitConverter.GetBytes(DateTime.Now.Ticks), 0, 8);
                        crypoStream.Write(data, 0, data.Length);
                        // FlushFinalBlock writes the padded last block; reading the MemoryStream
                        // before this would miss that block.
                        crypoStream.FlushFinalBlock();
                        crypoStream.Flush();
                        return stream.ToArray();
                    }
                }
            }
        }

        private static byte[] Decrypt(byte[] data)
        {
            using (var provider = Aes.Create()) {
                var iv12 = InitProvider();
                provider.Key = iv12.Item1;
                provider.IV = iv12.Item2;
                var encryptor = provider.CreateDecryptor(provider.Key, provider.IV);
                using (var stream = new MemoryStream()) {
                    using (var crypoStream = new CryptoStream(stream, encryptor, CryptoStreamMode.Write)) {
                        crypoStream.Write(data, 0, data.Length);
                        crypoStream.FlushFinalBlock();
                        crypoStream.Flush();
                        // Output shorter than 8 bytes cannot hold the tick prefix, so it yields an
                        // empty array.
                        if (stream.Length < 8) {
                            return new byte[0];
                        }
                        var decryptText = new byte[stream.Length - 8];
                        Array.Copy(stream.ToArray(), 8, decryptText, 0, decryptText.Length);
                        return decryptText;
                    }
                }
            }
        }

        private static T GetAssemblyAttribute<T>(Assembly assembly) where T : Attribute
        {
            if (assembly == null) {
                return default(T);
            }
            // Only the first matching attribute is used.
            var attributes = assembly.GetCustomAttributes(typeof(T), true);
            if (attributes == null) {
                return default(T);
            }
            if (attributes.Length == 0) {
                return default(T);
            }
            return (T)attributes[0];
        }

        public static string Encrypt(string text)
        {
            // Null becomes empty, so the result still carries the encrypted tick prefix.
            if (string.IsNullOrEmpty(text)) {
                text = string.Empty;
            }
            var encrypt = Encrypt(UnicodeEncoding.UTF8.GetBytes(text));
            return Convert.ToBase64String(encrypt);
        }

        public static string Decrypt(string text)
        {
            var decrypt = Decrypt(Convert.FromBase64String(text));
            return UnicodeEncoding.UTF8.GetString(decrypt);
        }

        public static string EncryptUrl(string text)
        {
            var encrypt = Encrypt(UnicodeEncoding.UTF8.GetBytes(text));
            // UrlTokenEncode gives URL-safe Base64 using '-' and '_' plus a trailing digit that
            // counts the removed padding; DecryptUrl reverses it. Unlike Encrypt(string), null
            // text is not replaced here and makes GetBytes throw.
            return HttpServerUtility.UrlTokenEncode(encrypt);
        }

        public static string DecryptUrl(string text)
        {
            var decrypt = Decrypt(HttpServerUtility.UrlTokenDecode(text));
            return UnicodeEncoding.UTF8.GetString(decrypt);
        }

        public static string Hash(string text)
        {
            if (string.IsNullOrEmpty(text)) {
                text = string.Empty;
            }
            var bytes = Encoding.Unicode.GetBytes(text);
            // SHA-1 runs over UTF-16 bytes, so "A" hashes the two bytes 41 00; the 20-byte digest
            // becomes 28 Base64 characters.
            var hash = SHA1.Create().ComputeHash(bytes);
            return Convert.ToBase64String(hash);
        }

        public static UInt64 JenkinsHash(string text)
        {
            UInt64 hash = 0;
            // Each character is added and then mixed by a shift-add and a shift-xor, and the three
            // steps after the loop finish the mixing. UInt64 arithmetic wraps on overflow in the
            // default unchecked context. Empty text gives 0 because every step on 0 stays 0, and
            // null text throws.
            for (UInt64 i = 0; i < (UInt64)text.Length; ++i) {
                hash += text[(int)i];
                hash += (hash << 10);
                hash ^= (hash >> 6);
            }
            hash += (hash << 3);
            hash ^= (hash >> 11);
            hash += (hash << 15);
            return hash;
        }

        public static string DecodeFromBase64(string data)
        {
            try {
                // Invalid Base64 or null input is swallowed and returns an empty string.
                return UnicodeEncoding.UTF8.GetString(Convert.FromBase64String(data));
            }
            catch {
            }
            return string.Empty;
        }

        public static string EncodeToBase64(string data)
        {
            try {
                // Null input lands in the catch and yields an empty string.
                return Convert.ToBase64String(UnicodeEncoding.UTF8.GetBytes(data));
            }
            catch {
            }
            return string.Empty;
        }
    }
}
