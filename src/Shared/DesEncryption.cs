/*
 * Converts strings to Base64 cipher text and back under a password. TryDecrypt turns bad Base64, a
 * wrong password or damaged data into false with an empty result instead of an exception. Both
 * directions build the same DES setup from the password through CreateDes and use Checksum for the
 * leading check bytes.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Shared
{
    // DES/CBC/PKCS7; key = bytes 0-7 and IV = bytes 8-15 of MD5(UTF-8 password); Base64 text.
    // The plain text is prefixed with 4 bytes of its MD5 so that a wrong password is detected.
    public static class DesEncryption
    {
        /// <summary>
        /// Only the first 4 of MD5's 16 bytes are stored in front of the text and compared.
        /// </summary>
        const int cCheckLength = 4;

        public static string Encrypt(string value, string password)
        {
            using (var des = CreateDes(password))
            using (var encryptor = des.CreateEncryptor())
            {
                // A null value is encrypted like an empty string and decrypts to empty. For
                // example, "abc" gives 3 bytes, 7 with the check bytes, one 8-byte block after
                // PKCS7 padding, and 12 Base64 characters.
                var text = Encoding.UTF8.GetBytes(value ?? string.Empty);
                var plain = new byte[cCheckLength + text.Length];
                Array.Copy(Checksum(text), plain, cCheckLength);
                Array.Copy(text, 0, plain, cCheckLength, text.Length);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
            }
        }

        public static bool TryDecrypt(string value, string password, out string result)
        {
            // Every failing path returns with result empty, never null.
            result = string.Empty;
            try
            {
                var cipher = Convert.FromBase64String(value);
                using (var des = CreateDes(password))
                using (var decryptor = des.CreateDecryptor())
                {
                    // A wrong key usually breaks the padding and throws here, which the catch
                    // turns into false. The check bytes catch the cases where the padding still
                    // looks valid.
                    var plain = decryptor.TransformFinalBlock(cipher, 0, cipher.Length);
                    // Anything shorter cannot hold the check bytes.
                    if (plain.Length < cCheckLength)
                    {
                        return false;
                    }
                    var text = new byte[plain.Length - cCheckLength];
                    Array.Copy(plain, cCheckLength, text, 0, text.Length);
                    var check = Checksum(text);
                    for (var i = 0; i < cCheckLength; i++)
                    {
                        if (plain[i] != check[i])
                        {
                            return false;
                        }
                    }
                    result = Encoding.UTF8.GetString(text);
                    return true;
                }
            }
            catch (Exception)
            {
                result = string.Empty;
                return false;
            }
        }

        static byte[] Checksum(byte[] data)
        {
            using (var md5 = MD5.Create())
            {
                return md5.ComputeHash(data);
            }
        }

        static DES CreateDes(string password)
        {
            // A null password gives the same key as an empty one.
            var hash = Checksum(Encoding.UTF8.GetBytes(password ?? string.Empty));
            var des = DES.Create();
            des.Mode = CipherMode.CBC;
            des.Padding = PaddingMode.PKCS7;
            var key = new byte[8];
            var iv = new byte[8];
            Array.Copy(hash, 0, key, 0, 8);
            // The IV is fixed for each password, so the same value and password always give the
            // same cipher text.
            Array.Copy(hash, 8, iv, 0, 8);
            des.Key = key;
            des.IV = iv;
            return des;
        }
    }
}
