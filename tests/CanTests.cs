/*
 * Exercises the CAN adapter end to end: find, open, read board info, initialize a channel, then
 * send two frames and receive them back. Transmit is expected to send nothing before StartCAN and
 * both frames after it, and both frames must arrive in the shared Can.m_recobj buffer with
 * unchanged ID, length and data.
 */
using Xunit;

namespace firmware_dl
{
    public class CanTests
    {
        [Fact]
        public unsafe void TalksToAdapterThroughCan()
        {
            uint t = Can.m_devtype, d = Can.m_devind, c = Can.m_canind;
            VCI_BOARD_INFO1 found = new VCI_BOARD_INFO1();
            Assert.Equal(1u, Can.VCI_FindUsbDevice(ref found));
            Assert.Equal(1u, Can.VCI_OpenDevice(t, d, 0));
            VCI_BOARD_INFO info = new VCI_BOARD_INFO();
            Assert.Equal(1u, Can.VCI_ReadBoardInfo(t, d, ref info));
            Assert.Equal(2, info.can_Num);
            VCI_INIT_CONFIG config = new VCI_INIT_CONFIG { AccMask = 0xFFFFFFFF, Timing1 = 0x1C };
            Assert.Equal(1u, Can.VCI_InitCAN(t, d, c, ref config));

            VCI_CAN_OBJ[] frames = new VCI_CAN_OBJ[2];
            for (int i = 0; i < 2; i++)
            {
                frames[i].ID = (uint)(0x100 + i);
                // The second frame declares 7 bytes, yet all 8 data bytes are compared after
                // receipt.
                frames[i].DataLen = (byte)(8 - i);
                for (int j = 0; j < 8; j++)
                    frames[i].Data[j] = (byte)(i * 16 + j);
            }
            // Before StartCAN the adapter accepts no frames.
            Assert.Equal(0u, Can.VCI_Transmit(t, d, c, ref frames[0], 2));
            Assert.Equal(1u, Can.VCI_StartCAN(t, d, c));
            Assert.Equal(2u, Can.VCI_Transmit(t, d, c, ref frames[0], 2));
            Assert.Equal(2u, Can.VCI_GetReceiveNum(t, d, c));
            Assert.Equal(2u, Can.VCI_Receive(t, d, c, ref Can.m_recobj[0], (uint)Can.m_recobj.Length, 0));
            for (int i = 0; i < 2; i++)
            {
                Assert.Equal(frames[i].ID, Can.m_recobj[i].ID);
                Assert.Equal(frames[i].DataLen, Can.m_recobj[i].DataLen);
                for (int j = 0; j < 8; j++)
                    Assert.Equal(frames[i].Data[j], Can.m_recobj[i].Data[j]);
            }
            Assert.Equal(1u, Can.VCI_CloseDevice(t, d));
        }
    }
}
