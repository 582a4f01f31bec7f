/*
 * Reads a firmware image, encrypts it in 16-byte pieces with triple DES and sends each piece over
 * a USB CAN adapter as two 8-byte frames, then prints the frames the adapter has received. The
 * adapter is found, opened and its board info printed, and the channel is initialized and started
 * before any transmit, since the CAN tests expect transmit to send nothing before StartCAN.
 */
using System;

namespace firmware_dl
{
    class Program
    {
        static unsafe int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("usage: example <image.bin> <48-hex-digit triple-DES key>");
                return 1;
            }
            FileBin bin = new FileBin(args[0]);
            // A size of zero also covers a path that could not be opened, as the FileBin tests
            // show for a missing file.
            if (bin.FWBinSize == 0)
            {
                Console.WriteLine("cannot read the image " + args[0]);
                return 1;
            }
            // Two hex digits make one byte, so 48 digits give the 24-byte triple-DES key.
            byte[] key = Util.hexStringtoBytes(args[1]);
            uint t = Can.m_devtype, d = Can.m_devind, c = Can.m_canind;
            VCI_BOARD_INFO1 found = new VCI_BOARD_INFO1();
            Can.VCI_FindUsbDevice(ref found);
            Can.m_bOpen = Can.VCI_OpenDevice(t, d, 0);
            VCI_BOARD_INFO info = new VCI_BOARD_INFO();
            Can.VCI_ReadBoardInfo(t, d, ref info);
            Console.WriteLine("adapter " + new string((sbyte*)info.str_hw_Type) + ", serial " + new string((sbyte*)info.str_Serial_Num) + ", " + info.can_Num + " CAN channels");
            VCI_INIT_CONFIG config = new VCI_INIT_CONFIG { AccMask = 0xFFFFFFFF, Timing1 = 0x1C };
            Can.VCI_InitCAN(t, d, c, ref config);
            Can.VCI_StartCAN(t, d, c);

            VCI_CAN_OBJ[] frames = new VCI_CAN_OBJ[2];
            for (long addr = 0; addr < bin.FWBinSize; addr += 16)
            {
                byte[] piece = bin.ReadBin(addr, 16);
                // ReadBin returns fewer bytes at the end of the image, so the last piece is
                // zero-padded to a full 16-byte block.
                Array.Resize(ref piece, 16);
                byte[] enc = Des.ecrypt3Byte16(piece, key);
                for (int i = 0; i < 2; i++)
                {
                    // Each frame ID is its 8-byte offset in the image: the piece at address 32
                    // goes out as IDs 4 and 5.
                    frames[i].ID = (uint)(addr / 8 + i);
                    frames[i].DataLen = 8;
                    for (int j = 0; j < 8; j++)
                        frames[i].Data[j] = enc[i * 8 + j];
                }
                Can.VCI_Transmit(t, d, c, ref frames[0], 2);
            }

            // Received frames land in the shared Can.m_recobj buffer, up to its length, and n says
            // how many are valid.
            uint n = Can.VCI_Receive(t, d, c, ref Can.m_recobj[0], (uint)Can.m_recobj.Length, 0);
            for (int i = 0; i < n; i++)
            {
                VCI_CAN_OBJ f = Can.m_recobj[i];
                string data = "";
                for (int j = 0; j < f.DataLen; j++)
                    data += " " + f.Data[j].ToString("X2");
                Console.WriteLine(f.ID.ToString("X3") + ":" + data);
            }
            Console.WriteLine(n + " frames received");
            Can.VCI_CloseDevice(t, d);
            bin.Close();
            return 0;
        }
    }
}
