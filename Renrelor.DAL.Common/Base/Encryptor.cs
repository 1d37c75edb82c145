/*
 * Turns strings into Base64 DES ciphertext and back, using a built-in key string, optionally
 * extended by a caller-supplied suffix, and a fixed eight-byte IV. Every public method delegates
 * to the private Encrypt or Decrypt. Those take the first eight characters of the key string as
 * the DES key and report a failure as false instead of throwing. The ref-based pair leaves result
 * untouched on failure, while the ExtraKey pair returns the input unchanged when it is null, empty
 * or cannot be processed.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Renrelor.DAL.Common.Base
{
    public class Encryptor
    {
        /// <summary>
        /// Returns true and sets result to Base64 ciphertext on success; on failure result keeps
        /// whatever value the caller passed in.
        /// </summary>
        public static bool EncryptText(string strText, ref string result)
        {
            return Encrypt(strText, "ENCRYPTION_KEY_PLACEHOLDER", ref result);
        }

        public static bool DecryptText(string strText, ref string result)
        {
            return Decrypt(strText, "ENCRYPTION_KEY_PLACEHOLDER", ref result);
        }

        public static string EncryptTextWithExtraKey(string strText, string strEncrKey)
        {
            string result = string.Empty;
            // The null-or-empty check short-circuits before Encrypt, and a failed encryption also
            // falls back to the plain input, so the caller gets back no flag telling the two
            // outcomes apart.
            if (string.IsNullOrEmpty(strText) || !Encrypt(strText, "ENCRYPTION_KEY_PLACEHOLDER" + strEncrKey, ref result))
            {
                result = strText;
            }
            return result;
        }

        public static string DecryptTextWithExtraKey(string strText, string sDecrKey = "")
        {
            string result = string.Empty;
            if (string.IsNullOrEmpty(strText) || !Decrypt(strText, "ENCRYPTION_KEY_PLACEHOLDER" + sDecrKey, ref result))
            {
                result = strText;
            }
            return result;
        }

        private static bool Encrypt(string strText, string strEncrKey, ref string result)
        {
            byte[] keyBytes = new byte[0];
            byte[] iv = new byte[]
            {
                18,
                52,
                86,
                120,
                144,
                171,
                205,
                239
            };
            try
            {
                // Substring(0, 8) throws when the key string has fewer than eight characters, and
                // DES rejects any key that does not encode to exactly 8 bytes; both cases land in
                // the catch and return false.
                keyBytes = Encoding.UTF8.GetBytes(strEncrKey.Substring(0, 8));
                using (DESCryptoServiceProvider dESCryptoServiceProvider = new DESCryptoServiceProvider())
                using (MemoryStream memoryStream = new MemoryStream())
                using (ICryptoTransform transform = dESCryptoServiceProvider.CreateEncryptor(keyBytes, iv))
                using (CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write))
                {
                    byte[] textBytes = Encoding.UTF8.GetBytes(strText);
                    cryptoStream.Write(textBytes, 0, textBytes.Length);
                    // FlushFinalBlock writes the last padded block, so reading memoryStream before
                    // it would miss the tail of the ciphertext.
                    cryptoStream.FlushFinalBlock();
                    // With the default padding the ciphertext is a multiple of 8 bytes, e.g. 5
                    // bytes of UTF-8 input become 8 bytes, which Base64 renders as 12 characters.
                    result = Convert.ToBase64String(memoryStream.ToArray());
                    return true;
                }
            }
            catch (Exception)
            {
                // Any exception, from a short key to a crypto error, turns into false, and the
                // exception itself is dropped.
                return false;
            }
        }

        private static bool Decrypt(string strText, string sDecrKey, ref string result)
        {
            byte[] keyBytes = new byte[0];
            byte[] iv = new byte[]
            {
                18,
                52,
                86,
                120,
                144,
                171,
                205,
                239
            };
            // strText must not be null: its Length is read here, outside the try, so a null throws
            // to the caller. DecryptTextWithExtraKey screens out null before reaching this point.
            byte[] cipherBytes = new byte[strText.Length];
            try
            {
                keyBytes = Encoding.UTF8.GetBytes(sDecrKey.Substring(0, 8));
                // Input that is not valid Base64 throws FormatException here and ends in the
                // catch.
                cipherBytes = Convert.FromBase64String(strText);
                using (DESCryptoServiceProvider dESCryptoServiceProvider = new DESCryptoServiceProvider())
                using (MemoryStream memoryStream = new MemoryStream())
                using (ICryptoTransform transform = dESCryptoServiceProvider.CreateDecryptor(keyBytes, iv))
                using (CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write))
                {
                    cryptoStream.Write(cipherBytes, 0, cipherBytes.Length);
                    // With a wrong key, the padding check here usually throws and the method
                    // returns false, but a wrong key can also pass the check and return true with
                    // garbled text.
                    cryptoStream.FlushFinalBlock();
                    result = Encoding.UTF8.GetString(memoryStream.ToArray());
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
