/*
 * Declares the interop layer for a CAN adapter driven through controlcan.dll. Value structs mirror
 * the native board-info, frame and init-config records, Can holds the P/Invoke entry points, and
 * static fields keep the selected device type, indices and a receive buffer shared across the
 * program. Callers fill the structs and pass them by ref to the native calls, each of which
 * returns a UInt32.
 */
using System;
using System.Runtime.InteropServices;

namespace firmware_dl
{
    public struct CHGDESIPANDPORT
    {/////////////桩ip地址
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public byte[] szpwd;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public byte[] szdesip;
        public int desport;
        /// <summary>
        /// Allocates arrays of exactly the SizeConst lengths, 10 and 20 bytes, so the by-value
        /// arrays match the fixed native layout; call it before filling or marshalling the struct.
        /// </summary>
        public  void Init()
        {
             szpwd= new byte[10];
             szdesip= new byte[20];
        }
    }
    /// <summary>
    /// Fixed buffers keep the strings inline in the struct, which needs unsafe code and gives a
    /// fixed-size layout that can be passed by ref.
    /// </summary>
    public unsafe struct VCI_BOARD_INFO
    {
        public UInt16 hw_Version, fw_Version, dr_Version, in_Version, irq_Num;
        public byte can_Num;
        public fixed byte str_Serial_Num[20];
        public fixed byte str_hw_Type[40];
        public fixed UInt16 Reserved[4];
    }
    public unsafe struct VCI_CAN_OBJ
    {
        public UInt32 ID, TimeStamp;
        public byte TimeFlag, SendType, RemoteFlag, ExternFlag, DataLen;
        /// <summary>
        /// The payload is an inline 8-byte buffer, the maximum data length of a classic CAN frame.
        /// </summary>
        public fixed byte Data[8];
        public fixed byte Reserved[3];
    }
    public struct VCI_INIT_CONFIG
    {
        public UInt32 AccCode, AccMask, Reserved;
        public byte Filter, Timing0, Timing1, Mode;
    }
    /// <summary>
    /// A second board-info layout, with shorter strings and an extra USB serial field, taken by
    /// VCI_FindUsbDevice.
    /// </summary>
    public unsafe struct VCI_BOARD_INFO1
    {
        public UInt16 hw_Version, fw_Version, dr_Version, in_Version, irq_Num;
        public byte can_Num, Reserved;
        public fixed byte str_Serial_Num[8];
        public fixed byte str_hw_Type[16];
        public fixed byte str_Usb_Serial[16];
    }
  public class Can
  {
        /// <summary>
        /// Each import loads controlcan.dll on its first call, so a missing DLL shows up as
        /// DllNotFoundException at that call and not at startup.
        /// </summary>
        [DllImport("controlcan.dll")]
        static extern public UInt32 VCI_OpenDevice(UInt32 DeviceType, UInt32 DeviceInd, UInt32 Reserved);
        [DllImport("controlcan.dll")]
        static extern public UInt32 VCI_CloseDevice(UInt32 DeviceType, UInt32 DeviceInd);
        [DllImport("controlcan.dll")]
        static extern public UInt32 VCI_InitCAN(UInt32 DeviceType, UInt32 DeviceInd, UInt32 CANInd, ref VCI_INIT_CONFIG pInitConfig);

        [DllImport("controlcan.dll")]
        static extern public UInt32 VCI_ReadBoardInfo(UInt32 DeviceType, UInt32 DeviceInd, ref VCI_BOARD_INFO pInfo);

        [DllImport("controlcan.dll")]
        static extern public UInt32 VCI_GetReceiveNum(UInt32 DeviceType, UInt32 DeviceInd, UInt32 CANInd);

        [DllImport("controlcan.dll")]
        static extern public UInt32 VCI_ClearBuffer(UInt32 DeviceType, UInt32 DeviceInd, UInt32 CANInd);

        [DllImport("controlcan.dll")]
        static extern public UInt32 VCI_StartCAN(UInt32 DeviceType, UInt32 DeviceInd, UInt32 CANInd);

        [DllImport("controlcan.dll")]
        static extern public UInt32 VCI_ResetCAN(UInt32 DeviceType, UInt32 DeviceInd, UInt32 CANInd);

        [DllImport("controlcan.dll")]
        static extern public UInt32 VCI_Transmit(UInt32 DeviceType, UInt32 DeviceInd, UInt32 CANInd, ref VCI_CAN_OBJ pSend, UInt32 Len);

        [DllImport("controlcan.dll")]
        static extern public UInt32 VCI_Receive(UInt32 DeviceType, UInt32 DeviceInd, UInt32 CANInd, ref VCI_CAN_OBJ pReceive, UInt32 Len, Int32 WaitTime);
        [DllImport("controlcan.dll")]
        static extern public UInt32 VCI_ConnectDevice(UInt32 DevType, UInt32 DevIndex);

        [DllImport("controlcan.dll")]
        static extern public UInt32 VCI_UsbDeviceReset(UInt32 DevType, UInt32 DevIndex, UInt32 Reserved);
        [DllImport("controlcan.dll")]
        static extern public UInt32 VCI_FindUsbDevice(ref VCI_BOARD_INFO1 pInfo);
        #region 变量定义
        /// <summary>
        /// These public static fields are mutable state shared by every caller; the defaults are
        /// device type 4 and index 0 for both device and channel.
        /// </summary>
        public static UInt32 m_devtype = 4;
        public static UInt32 m_bOpen = 0;
        public static UInt32 m_devind = 0;
        public static UInt32 m_canind = 0;
        /// <summary>
        /// Preallocated once with the class as 1000 frame records shared by all users.
        /// </summary>
        public static VCI_CAN_OBJ[] m_recobj = new VCI_CAN_OBJ[1000];
        /// <summary>
        /// Holds 20 device-type entries, initialised to 0.
        /// </summary>
        public static UInt32[] m_arrdevtype = new UInt32[20];
        #endregion
    }
}
