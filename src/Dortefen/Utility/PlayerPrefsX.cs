/*
 * Stores strings and ints in PlayerPrefs as Base64 text of AES-CBC ciphertext with a fresh IV in
 * front, the key being derived from the caller's password by PBKDF2; ints go through their decimal
 * text. Reading needs the same password that was used for writing.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Dortefen.Utility
{
    /// <summary>
    /// PlayerPrefs に値を暗号化して保存するクラス
    /// キーはそのまま、値は AES-256-CBC で暗号化し、IV を先頭に付けて Base64 で保存する
    /// (鍵はパスワードから PBKDF2-SHA256 で作る)
    /// 存在しないキーは "" / 0 を返す
    /// </summary>
    public static class PlayerPrefsX
    {
        private static readonly byte[] KeySalt = Encoding.UTF8.GetBytes("PlayerPrefsX.Salt");
        private const int KeyIterations = 1000;
        private const int KeySize = 32;

        /// <summary>
        /// 文字列を暗号化して保存する
        /// </summary>
        public static void SetEncriptString(string key, string value, string password)
        {
            // A null value is saved as an empty string, which reads back as "" and, through
            // GetEncriptInt, as 0.
            PlayerPrefs.SetString(key, Encrypt(value ?? string.Empty, password));
        }

        /// <summary>
        /// 暗号化された文字列を読み込む。キーが無ければ空文字
        /// </summary>
        public static string GetEncriptString(string key, string password)
        {
            // Checked first because a missing key would give "", which Decrypt cannot split into
            // an IV and ciphertext.
            if (!PlayerPrefs.HasKey(key))
            {
                return string.Empty;
            }
            return Decrypt(PlayerPrefs.GetString(key), password);
        }

        /// <summary>
        /// 整数を暗号化して保存する
        /// </summary>
        public static void SetEncriptInt(string key, int value, string password)
        {
            SetEncriptString(key, value.ToString(), password);
        }

        /// <summary>
        /// 暗号化された整数を読み込む。キーが無ければ 0
        /// </summary>
        public static int GetEncriptInt(string key, string password)
        {
            string value = GetEncriptString(key, password);
            if (string.IsNullOrEmpty(value))
            {
                return 0;
            }
            // int.Parse throws on text that is not an integer, and errors from Decrypt are not
            // caught here either.
            return int.Parse(value);
        }

        private static byte[] GetKey(string password)
        {
            return Rfc2898DeriveBytes.Pbkdf2(password, KeySalt, KeyIterations, HashAlgorithmName.SHA256, KeySize);
        }

        private static string Encrypt(string value, string password)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = GetKey(password);
                aes.GenerateIV();
                // Example: "42" is 2 UTF-8 bytes, padded by CBC to one 16-byte block; together
                // with the 16-byte IV, the 32 bytes become 44 Base64 characters.
                byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(value), aes.IV);
                byte[] data = new byte[aes.IV.Length + cipher.Length];
                Buffer.BlockCopy(aes.IV, 0, data, 0, aes.IV.Length);
                Buffer.BlockCopy(cipher, 0, data, aes.IV.Length, cipher.Length);
                return Convert.ToBase64String(data);
            }
        }

        private static string Decrypt(string value, string password)
        {
            byte[] data = Convert.FromBase64String(value);
            using (Aes aes = Aes.Create())
            {
                aes.Key = GetKey(password);
                // BlockSize is 128 bits, so the first 16 bytes are the IV and the rest is
                // ciphertext, matching the layout Encrypt writes.
                byte[] iv = new byte[aes.BlockSize / 8];
                Buffer.BlockCopy(data, 0, iv, 0, iv.Length);
                byte[] plain = aes.DecryptCbc(new ReadOnlySpan<byte>(data, iv.Length, data.Length - iv.Length), iv);
                return Encoding.UTF8.GetString(plain);
            }
        }
    }
}
