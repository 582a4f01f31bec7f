/*
 * Reads slices of a firmware binary on disk through one held read-only FileStream. The constructor
 * or Open sets the stream and FWBinSize, ReadBin seeks and reads, and Close releases the stream so
 * Open can attach another file.
 */
using System.IO;
using System.Linq;

namespace firmware_dl
{
    public class FileBin
    {
        FileStream fsBin;
        public long FWBinSize = 0;

        public FileBin(string pathName)
        {
            // Open failures are swallowed: fsBin stays null, FWBinSize stays 0 and ReadBin returns
            // null.
            try
            {
                fsBin = new FileStream(pathName, FileMode.Open, FileAccess.Read);
                FWBinSize = fsBin.Length;
            }
            catch { }
        }

        public void Open(string pathName)
        {
            // Does nothing while a file is open, so Close must come first to switch files.
            if (fsBin == null)
            {
                try
                {
                    fsBin = new FileStream(pathName, FileMode.Open, FileAccess.Read);
                    FWBinSize = fsBin.Length;
                }
                catch { }
            }
        }

        public void Close()
        {
            if (fsBin != null)
            {
                fsBin.Close();
                fsBin = null;
            }
        }

        public byte[] ReadBin(long addr, long size)
        {
            if (fsBin == null)
                return null;
            long length = 0;
            byte[] bt = new byte[size];
            // Reads past the end are clamped: for a 100-byte file, ReadBin(90, 32) returns 10
            // bytes, addr 100 returns an empty array and addr 101 returns null.
            if (addr <= fsBin.Length)
            {
                if (addr + size > fsBin.Length)
                {
                    length = fsBin.Length - addr;
                }
                else
                {
                    length = size;
                }
                fsBin.Seek(addr, SeekOrigin.Begin);
                int read = fsBin.Read(bt, 0, (int)length);
                // Trimmed to the bytes actually read, so the result may be shorter than size.
                return bt.Take(read).ToArray();
            }
            else
            {
                return null;
            }
        }
    }
}
