/*
 * Converts hex digit pairs to bytes, two digits per byte; an odd last digit is ignored.
 */
using System;

namespace firmware_dl
{
    public static class Util
    {
        public static byte[] hexStringtoBytes(string hex)
        {
            byte[] r = new byte[hex.Length / 2];
            for (int i = 0; i < r.Length; i++)
                r[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            return r;
        }
    }
}
