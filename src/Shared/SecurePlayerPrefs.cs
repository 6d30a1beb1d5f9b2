/*
 * Stores strings in PlayerPrefs under an MD5 hex digest of the key, with the value encrypted by
 * DesEncryption using a caller-supplied password; every method hashes the key the same way, so
 * reads find what SetString wrote.
 */
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Shared
{
    public static class SecurePlayerPrefs
    {
        public static void SetString(string key, string value, string password)
        {
            var setKey = GenerateMd5(key);
            var setValue = DesEncryption.Encrypt(value, password);
            PlayerPrefs.SetString(setKey, setValue);            
        }

        public static string GetString(string key, string password)
        {
            var getKey = GenerateMd5(key);
            if (PlayerPrefs.HasKey(getKey))
            {
                var getValue = PlayerPrefs.GetString(getKey);
                string result;
                DesEncryption.TryDecrypt(getValue, password, out result);
                return result;
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns defaultValue only when the hashed key is absent; a present key goes through the
        /// two-argument overload.
        /// </summary>
        public static string GetString(string key, string defaultValue, string password)
        {
            if (HasKey(key))
            {
                return GetString(key, password);
            }
            return defaultValue;
        }

        /// <summary>
        /// Needs no password because only the hashed key is checked.
        /// </summary>
        public static bool HasKey(string key)
        {
            var hashedKey = GenerateMd5(key);
            return PlayerPrefs.HasKey(hashedKey);
        }
        
        private static string GenerateMd5(string text)
        {
            // The UTF-8 bytes give a 16-byte digest, and each byte becomes two uppercase hex
            // digits through "X2", so every stored key is 32 characters.
            var md5 = MD5.Create();
            var buffer = Encoding.UTF8.GetBytes(text);
            var hash = md5.ComputeHash(buffer);
            var builder = new StringBuilder();
            for (int i = 0; i < hash.Length; ++i)
            {
                builder.Append(hash[i].ToString("X2"));
            }
            return builder.ToString();
        }
    }
}
