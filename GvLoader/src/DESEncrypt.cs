/*
 * Encrypts a string with DES and returns Base64 text, and reverses that, using one key string as
 * both the key and the IV. Encrypt and Decrypt must get the same key string. Both use the platform
 * default text encoding, so text round-trips only between processes that share that default.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace GvLoader
{
    public class DESEncrypt
    {
        public DESEncrypt()
        {
        }

        ///<summary>
        /// 加密方法
        ///</summary>
        public static string Encrypt(string str, string sKey)
        {
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            byte[] inputByteArray = Encoding.Default.GetBytes(str);
            // The ASCII bytes of the key string must number exactly 8 for DES; any other length
            // makes this assignment throw a CryptographicException.
            des.Key = Encoding.ASCII.GetBytes(sKey);        // 建立加密對象的密钥和偏移量
            des.IV = Encoding.ASCII.GetBytes(sKey);
            using (des)
            using (ICryptoTransform transform = des.CreateEncryptor())
            using (var ms = new MemoryStream())
            using (var cs = new CryptoStream(ms, transform, CryptoStreamMode.Write))
            {
                cs.Write(inputByteArray, 0, inputByteArray.Length);
                // Flushing writes the final padded block into ms; without it the last partial
                // block would be missing from the output.
                cs.FlushFinalBlock();
                return Convert.ToBase64String(ms.ToArray());
            }
        }
        ///<summary>
        /// 解密方法
        ///</summary>
        public static string Decrypt(string pToDecrypt, string sKey)
        {
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            // Malformed Base64 throws a FormatException here, before any key is set.
            byte[] inputByteArray = Convert.FromBase64String(pToDecrypt);     //Put the input string into the byte array
            des.Key = Encoding.ASCII.GetBytes(sKey);     //建立加密對象的密钥和偏移量
            des.IV = Encoding.ASCII.GetBytes(sKey);
            using (des)
            using (ICryptoTransform transform = des.CreateDecryptor())
            using (var ms = new MemoryStream())
            using (var cs = new CryptoStream(ms, transform, CryptoStreamMode.Write))
            {
                cs.Write(inputByteArray, 0, inputByteArray.Length);
                cs.FlushFinalBlock();
                return Encoding.Default.GetString(ms.ToArray());
            }
        }
    }
}
