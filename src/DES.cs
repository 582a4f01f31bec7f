/*
 * Wraps single DES in CBC mode with zero padding, and builds a three-key encrypt, decrypt, encrypt
 * chain on top of it for 8- and 16-byte blocks. Encrypt and Decrypt pass data through a
 * CryptoStream. Their transforms come from the weak-key extensions at the bottom, which reach into
 * non-public framework members so that keys the public DES API refuses as weak can still be used.
 * ecrypt3 chains the stages with three 8-byte subkeys, and ecrypt3Byte16 runs it on each 8-byte
 * half.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.IO;

namespace firmware_dl
{
    public static class Des
    {
        public static byte[] Encrypt(byte[] data, byte[] key, byte[] IV)
        {
            MemoryStream ms = new MemoryStream();
            DESCryptoServiceProvider descsp = new DESCryptoServiceProvider();
            descsp.Mode = CipherMode.CBC;
            // Zero padding rounds the output up to a multiple of 8 bytes, so a 5-byte input yields
            // 8 bytes.
            descsp.Padding = PaddingMode.Zeros;

            CryptoStream cs = new CryptoStream(ms, descsp.CreateWeakEncryptor(key, IV), CryptoStreamMode.Write);

            cs.Write(data, 0, data.Length);
            // FlushFinalBlock pads and encrypts the last partial block, and the stream is read
            // only after it so the result includes that block.
            cs.FlushFinalBlock();
            byte[] r = ms.ToArray();
            cs.Close();
            ms.Close();

            return r;
        }

        public static byte[] Decrypt(byte[] data, byte[] key, byte[] IV)
        {
            MemoryStream ms = new MemoryStream(data);
            DESCryptoServiceProvider descsp = new DESCryptoServiceProvider();
            descsp.Mode = CipherMode.CBC;
            descsp.Padding = PaddingMode.Zeros;

            CryptoStream cs = new CryptoStream(ms, descsp.CreateWeakDecryptor(key, IV), CryptoStreamMode.Read);

            // The buffer is as long as the ciphertext, so padding is not stripped and comes back
            // as trailing zero bytes.
            byte[] r = new byte[data.Length];
            cs.Read(r, 0, r.Length);
            return r;
        }

        /// <summary>
        /// 3重des
        /// </summary>
        /// <param name="input"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static byte[] ecrypt3(byte[] input, byte[] key)
        {
            // The key is split into three 8-byte DES keys: with a 24-byte key these are bytes 0-7,
            // 8-15 and 16-23.
            byte[] key1 = key.Take(8).ToArray();
            byte[] key2 = key.Skip(8).Take(8).ToArray();
            byte[] key3 = key.Skip(16).Take(8).ToArray();

            byte[] encrypted = Encrypt(input, key1, Util.hexStringtoBytes("0000000000000000"));
            // The second and third stages use the first-stage ciphertext as their IV rather than
            // the fixed IV of the first stage.
            byte[] decrypted = Decrypt(encrypted, key2, encrypted);
            return Encrypt(decrypted, key3, encrypted);
        }

        public static byte[] ecrypt3Byte16(byte[] input, byte[] key)
        {
            List<byte> list = new List<byte>();

            // Each 8-byte half goes through ecrypt3 on its own, so a 16-byte input yields 16 bytes
            // and the halves are not chained.
            byte[] bt1 = input.Take(8).ToArray();
            byte[] bt2 = input.Skip(8).Take(8).ToArray();

            list.AddRange(ecrypt3(bt1, key));
            list.AddRange(ecrypt3(bt2, key));
            return list.ToArray();
        }
        /// <summary>
        /// 创建不严格的 ICryptoTransform
        /// </summary>
        /// <param name="cryptoProvider"></param>
        /// <param name="key"></param>
        /// <param name="iv"></param>
        /// <returns></returns>
        #region Weak Class
        public static ICryptoTransform CreateWeakEncryptor(this DESCryptoServiceProvider cryptoProvider, byte[] key, byte[] iv)
        {
            // The non-public _NewEncryptor takes the key directly and so avoids the weak-key check
            // that makes the public CreateEncryptor throw.
            var methodInfo = cryptoProvider.GetType().GetMethod("_NewEncryptor", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            // Without that member, the transform is built with the provider's own Key, which
            // passes the check, and SetWeakKey then writes the real key into it.
            if (methodInfo == null)
                return SetWeakKey(cryptoProvider.CreateEncryptor(cryptoProvider.Key, iv), key);
            // The arguments are key, mode, IV, feedback size and a final flag, which is 0 here and
            // 1 in CreateWeakDecryptor.
            object[] parameters = new object[] {key,
            cryptoProvider.Mode,iv, cryptoProvider.FeedbackSize,0 };
            return methodInfo.Invoke(cryptoProvider, parameters) as ICryptoTransform;
        }

        public static ICryptoTransform CreateWeakEncryptor(this DESCryptoServiceProvider cryptoProvider)
        {
            return CreateWeakEncryptor(cryptoProvider, cryptoProvider.Key, cryptoProvider.IV);
        }

        public static ICryptoTransform CreateWeakDecryptor(this DESCryptoServiceProvider cryptoProvider, byte[] key, byte[] iv)
        {
            // This looks up the same _NewEncryptor member as the encryptor, and the trailing 1
            // below is the only difference.
            var methodInfo = cryptoProvider.GetType().GetMethod("_NewEncryptor", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            if (methodInfo == null)
                return SetWeakKey(cryptoProvider.CreateDecryptor(cryptoProvider.Key, iv), key);
            object[] parameters = new object[] {key,
            cryptoProvider.Mode,iv, cryptoProvider.FeedbackSize,1 };
            return methodInfo.Invoke(cryptoProvider, parameters) as ICryptoTransform;
        }

        public static ICryptoTransform CreateWeakDecryptor(this DESCryptoServiceProvider cryptoProvider)
        {
            return CreateWeakDecryptor(cryptoProvider, cryptoProvider.Key, cryptoProvider.IV);
        }
        static ICryptoTransform SetWeakKey(ICryptoTransform cryptoTransform, byte[] key)
        {
            // Calls the transform's non-public SetKey to replace the key it was built with, then
            // returns the same instance.
            cryptoTransform.GetType().GetMethod("SetKey", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(cryptoTransform, new object[] { key });
            return cryptoTransform;
        }
        #endregion
    }
}
