/*
 * Writes a ten-byte temp file and checks that ReadBin returns the bytes at an address, cut short
 * at the end, empty at exactly the size and null past it. It also checks reading after Close and
 * Open, and that a missing file gives size zero and null reads until Open loads a real one.
 */
using System.IO;
using Xunit;

namespace firmware_dl
{
    public class FileBinTests
    {
        [Fact]
        public void ReadsImageInPiecesByAddress()
        {
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 });
            FileBin bin = new FileBin(path);
            Assert.Equal(10, bin.FWBinSize);
            Assert.Equal(new byte[] { 3, 4, 5, 6 }, bin.ReadBin(2, 4));
            Assert.Equal(new byte[] { 9, 10 }, bin.ReadBin(8, 4));
            Assert.Empty(bin.ReadBin(10, 4));
            Assert.Null(bin.ReadBin(11, 4));
            bin.Close();
            bin.Open(path);
            Assert.Equal(new byte[] { 1, 2 }, bin.ReadBin(0, 2));
            bin.Close();

            FileBin missing = new FileBin(path + ".none");
            Assert.Equal(0, missing.FWBinSize);
            Assert.Null(missing.ReadBin(0, 4));
            missing.Open(path);
            Assert.Equal(10, missing.FWBinSize);
            missing.Close();
            File.Delete(path);
        }
    }
}
