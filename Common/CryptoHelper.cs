using System;
using System.Linq;
using System.Web;
using System.IO;
using System.Text;
using Tool.Models;

using RestSharp;
using ExCSS;
using System.Security.Cryptography;

namespace Tool.Common
{
    internal class CryptoHelper
    {
        /// <summary>
        /// Md5加密
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        internal static string Md5Encrypt(string str)
        {
            // Null or whitespace input returns null, not a hash, so callers must handle null.
            if (string.IsNullOrWhiteSpace(str))
            {
                return null;
            }

            MD5 m5 = MD5.Create();
            byte[] strArray = m5.ComputeHash(Encoding.UTF8.GetBytes(str));

            StringBuilder sb = new StringBuilder();
            foreach (byte b in strArray)
            {
                // "x2" writes two lowercase hex digits per byte, so a result is always 32
                // characters long.
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// DES加密
        /// </summary>
        /// <param name="text">待加密文本</param>
        /// <param name="sKey">密匙字符串</param>
        /// <returns>加密后返回的文本</returns>
        internal static string Encrypt(string text, string sKey)
        {
            using DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            // Encoding.Default depends on the platform. Decrypt uses the same encoding, so both
            // sides must share it for text to round-trip.
            byte[] inputByteArray = Encoding.Default.GetBytes(text);
            // Only the first eight characters of sKey are used, and a shorter key throws in
            // Substring. The same eight bytes serve as both key and IV.
            byte[] keyBytes = Encoding.ASCII.GetBytes(sKey.Substring(0, 8));
            des.Key = keyBytes;
            des.IV = keyBytes;
            using MemoryStream ms = new MemoryStream();
            using CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write);
            cs.Write(inputByteArray, 0, inputByteArray.Length);
            cs.FlushFinalBlock();
            StringBuilder ret = new StringBuilder();
            foreach (byte b in ms.ToArray())
            {
                // Uppercase hex with two digits per byte, which is the format Decrypt parses.
                // Under PKCS7 padding, an 8-byte input gives 16 bytes, or 32 hex characters.
                ret.AppendFormat("{0:X2}", b);
            }
            return ret.ToString();
        }

        /// <summary>
        /// DES解密
        /// </summary>
        /// <param name="text">待解密文本</param>
        /// <param name="sKey">密匙字符串</param>
        /// <returns>解密后返回的文本</returns>
        internal static string Decrypt(string text, string sKey)
        {
            using DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            int len;
            // An odd-length text drops its last character. A pair that is not hex throws
            // FormatException.
            len = text.Length / 2;
            byte[] inputByteArray = new byte[len];
            int x;
            for (x = 0; x < len; x++)
            {
                int i = Convert.ToInt32(text.Substring(x * 2, 2), 16);
                inputByteArray[x] = (byte)i;
            }
            byte[] keyBytes = Encoding.ASCII.GetBytes(sKey.Substring(0, 8));
            des.Key = keyBytes;
            des.IV = keyBytes;
            using MemoryStream ms = new MemoryStream();
            using CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write);
            cs.Write(inputByteArray, 0, inputByteArray.Length);
            // Padding is removed here. A wrong key or damaged data throws CryptographicException
            // instead of returning text.
            cs.FlushFinalBlock();
            return Encoding.Default.GetString(ms.ToArray());
        }
    }
}
