/*
 * Checks the project's DES helpers against the .NET cipher classes: single DES matches DES.Create
 * in its default CBC mode with zero padding, and ecrypt3Byte16 matches three-key triple DES in ECB
 * mode without padding on one 16-byte block.
 */
using System.Linq;
using System.Security.Cryptography;
using Xunit;

namespace firmware_dl
{
    public class DesTests
    {
        [Fact]
        public void DesCbcZeroPaddingAllowsWeakKeys()
        {
            byte[] zeros = new byte[8];
            byte[] c = Des.Encrypt(zeros, zeros, zeros);
            Assert.Equal(Util.hexStringtoBytes("8CA64DE9C1B123A7"), c);
            Assert.Equal(zeros, Des.Decrypt(c, zeros, zeros));

            byte[] key = Util.hexStringtoBytes("0123456789ABCDEF"), iv = Util.hexStringtoBytes("1122334455667788");
            byte[] data = Enumerable.Range(1, 18).Select(i => (byte)i).ToArray();
            c = Des.Encrypt(data, key, iv);
            DES des = DES.Create();
            des.Padding = PaddingMode.Zeros;
            Assert.Equal(des.CreateEncryptor(key, iv).TransformFinalBlock(data, 0, 18), c);
            // An 18-byte input pads to 24 bytes, and Decrypt returns the six zero pad bytes rather
            // than stripping them.
            Assert.Equal(data.Concat(new byte[6]), Des.Decrypt(c, key, iv));
        }

        [Fact]
        public void TripleDesOf16ByteBlock()
        {
            byte[] key = Util.hexStringtoBytes("0123456789ABCDEF23456789ABCDEF01456789ABCDEF0123");
            byte[] x = Enumerable.Range(0, 16).Select(i => (byte)(i * 17)).ToArray();
            TripleDES tdes = new TripleDESCryptoServiceProvider { Mode = CipherMode.ECB, Padding = PaddingMode.None };
            Assert.Equal(tdes.CreateEncryptor(key, null).TransformFinalBlock(x, 0, 16), Des.ecrypt3Byte16(x, key));
        }
    }
}
