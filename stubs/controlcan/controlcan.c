/* Stand-in for the USB-CAN adapter's driver controlcan.dll, which can't be had here:
   one adapter of device type 4, index 0, with two CAN channels. A started channel
   loops each transmitted frame back into its own receive queue (self-test). */
#include <string.h>

typedef unsigned int UINT;
typedef struct { unsigned short hw_Version, fw_Version, dr_Version, in_Version, irq_Num; unsigned char can_Num; char str_Serial_Num[20], str_hw_Type[40]; unsigned short Reserved[4]; } VCI_BOARD_INFO;
typedef struct { UINT ID, TimeStamp; unsigned char TimeFlag, SendType, RemoteFlag, ExternFlag, DataLen, Data[8], Reserved[3]; } VCI_CAN_OBJ;
typedef struct { UINT AccCode, AccMask, Reserved; unsigned char Filter, Timing0, Timing1, Mode; } VCI_INIT_CONFIG;
typedef struct { unsigned short hw_Version, fw_Version, dr_Version, in_Version, irq_Num; unsigned char can_Num, Reserved; char str_Serial_Num[8], str_hw_Type[16], str_Usb_Serial[16]; } VCI_BOARD_INFO1;

#define QSIZE 1000
static int opened;
static UINT stamp;
static struct { int started; VCI_INIT_CONFIG config; VCI_CAN_OBJ q[QSIZE]; UINT n; } ch[2];
#define DEV(t, d) (opened && (t) == 4 && (d) == 0)
#define CH(t, d, c) (DEV(t, d) && (c) < 2)

UINT VCI_FindUsbDevice(VCI_BOARD_INFO1 *p)
{
    memset(p, 0, sizeof *p);
    p->can_Num = 2;
    strcpy(p->str_hw_Type, "USB-CAN stub");
    memcpy(p->str_Serial_Num, "STUB0001", 8);
    memcpy(p->str_Usb_Serial, "0001", 4);
    return 1;
}

UINT VCI_OpenDevice(UINT t, UINT d, UINT r) { if (t != 4 || d != 0) return 0; opened = 1; return 1; }
UINT VCI_CloseDevice(UINT t, UINT d) { if (!DEV(t, d)) return 0; opened = 0; return 1; }
UINT VCI_ConnectDevice(UINT t, UINT d) { return DEV(t, d); }
UINT VCI_UsbDeviceReset(UINT t, UINT d, UINT r) { return DEV(t, d); }

UINT VCI_ReadBoardInfo(UINT t, UINT d, VCI_BOARD_INFO *p)
{
    if (!DEV(t, d)) return 0;
    memset(p, 0, sizeof *p);
    p->can_Num = 2;
    strcpy(p->str_hw_Type, "USB-CAN stub");
    strcpy(p->str_Serial_Num, "STUB0001");
    return 1;
}

UINT VCI_InitCAN(UINT t, UINT d, UINT c, VCI_INIT_CONFIG *p) { if (!CH(t, d, c)) return 0; ch[c].config = *p; return 1; }
UINT VCI_StartCAN(UINT t, UINT d, UINT c) { if (!CH(t, d, c)) return 0; ch[c].started = 1; return 1; }
UINT VCI_ResetCAN(UINT t, UINT d, UINT c) { if (!CH(t, d, c)) return 0; ch[c].started = 0; ch[c].n = 0; return 1; }
UINT VCI_ClearBuffer(UINT t, UINT d, UINT c) { if (!CH(t, d, c)) return 0; ch[c].n = 0; return 1; }
UINT VCI_GetReceiveNum(UINT t, UINT d, UINT c) { return CH(t, d, c) ? ch[c].n : 0; }

UINT VCI_Transmit(UINT t, UINT d, UINT c, VCI_CAN_OBJ *p, UINT len)
{
    UINT i;
    if (!CH(t, d, c) || !ch[c].started) return 0;
    for (i = 0; i < len && ch[c].n < QSIZE; i++)
    {
        VCI_CAN_OBJ *f = &ch[c].q[ch[c].n++];
        *f = p[i];
        f->TimeStamp = ++stamp;
        f->TimeFlag = 1;
    }
    return i;
}

UINT VCI_Receive(UINT t, UINT d, UINT c, VCI_CAN_OBJ *p, UINT len, int wait)
{
    UINT k;
    if (!CH(t, d, c)) return 0;
    k = len < ch[c].n ? len : ch[c].n;
    memcpy(p, ch[c].q, k * sizeof *p);
    ch[c].n -= k;
    memmove(ch[c].q, ch[c].q + k, ch[c].n * sizeof *p);
    return k;
}
