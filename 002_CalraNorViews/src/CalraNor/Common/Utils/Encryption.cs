/*
 * Provides static helpers that turn a password into a Base64 MD5 digest, produce an 8-character
 * random key, and DES-encrypt or decrypt strings. EncryptString turns UTF-8 text into
 * hyphen-joined hex byte pairs, and DecryptString parses exactly that format back. A text
 * therefore round-trips only when both calls get the same 8-character key, such as one from
 * GenerateKey.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace CalraNor.Common.Utils
{
    /// <summary>
    /// 加密、解密
    /// </summary>
    internal class Encryption
    {
        /// <summary>
        /// 使用MD5加密
        /// </summary>
        /// <param name="password"></param>
        /// <returns></returns>
        public static string MD5(string password)
        {
            //创建MD5对象
            HashAlgorithm md5 = new MD5CryptoServiceProvider();
            //将密码转换为字节数组
            byte[] inArray = Encoding.Default.GetBytes(password);
            //加密后的字节数组是一个16位的
            byte[] outArray = md5.ComputeHash(inArray);
            //返回一个将二进制数组转换为64编码的字符串后的结果
            return Convert.ToBase64String(outArray);
        }

        /// <summary>
        /// 生成Key(随机密码), 8个ASCII字符, 可直接用于EncryptString
        /// </summary>
        /// <returns>生成的随机密码</returns>
        public static string GenerateKey()
        {
            using (DESCryptoServiceProvider desCrypto = (DESCryptoServiceProvider)DESCryptoServiceProvider.Create())
            {
                // Base64 keeps every random bit in ASCII; its first 8 characters carry 48 of them.
                return Convert.ToBase64String(desCrypto.Key).Substring(0, 8);
            }
        }

        /// <summary>
        /// 加密字符串
        /// </summary>
        /// <param name="sInputString">要加密的字符串</param>
        /// <param name="sKey">密码,长度为8</param>
        /// <returns>加密后的字符串</returns>
        public static string EncryptString(string sInputString, string sKey)
        {
            byte[] data = Encoding.UTF8.GetBytes(sInputString);

            DESCryptoServiceProvider dESCrypto = new DESCryptoServiceProvider();
            // The key string must encode to exactly 8 ASCII bytes, the DES key size; the provider
            // rejects any other length. The same bytes are reused as the 8-byte IV on both sides.
            dESCrypto.Key = Encoding.ASCII.GetBytes(sKey);
            dESCrypto.IV = Encoding.ASCII.GetBytes(sKey);
            ICryptoTransform desencrypt = dESCrypto.CreateEncryptor();
            // TransformFinalBlock pads to whole 8-byte blocks, so 5 input bytes give 8 output
            // bytes and 8 input bytes give 16.
            byte[] result = desencrypt.TransformFinalBlock(data, 0, data.Length);
            // BitConverter.ToString writes each byte as two uppercase hex digits joined by
            // hyphens, so bytes 0x1A and 0x2B become "1A-2B".
            return BitConverter.ToString(result);
        }

        /// <summary>
        /// 解密字符串
        /// </summary>
        /// <param name="sInputString">要解密的字符串</param>
        /// <param name="sKey">密码,长度为8</param>
        /// <returns>解密后的字符串</returns>
        public static string DecryptString(string sInputString, string sKey)
        {
            // Each hyphen-separated piece becomes one byte, so "1A-2B" yields two bytes. An empty
            // input leaves one empty piece, which byte.Parse rejects with an exception.
            string[] sInput = sInputString.Split("-".ToCharArray());
            byte[] data = new byte[sInput.Length];
            for (int i = 0; i < sInput.Length; i++)
            {
                data[i] = byte.Parse(sInput[i], System.Globalization.NumberStyles.HexNumber);
            }
            DESCryptoServiceProvider DES = new DESCryptoServiceProvider();
            DES.Key = Encoding.ASCII.GetBytes(sKey);
            DES.IV = Encoding.ASCII.GetBytes(sKey);
            ICryptoTransform desencrypt = DES.CreateDecryptor();
            // Removes the padding that EncryptString's final block added, leaving the original
            // UTF-8 bytes.
            byte[] result = desencrypt.TransformFinalBlock(data, 0, data.Length);
            return Encoding.UTF8.GetString(result);
        }
    }
}
