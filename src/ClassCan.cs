/*
 * Wraps the native CAN library ControlCAN.dll for one device channel. P/Invoke declarations and
 * sequential-layout structs mirror the library's calls and records, and the instance methods turn
 * driver results into 0 for success and 2000, or a driver error code, for failure. The expected
 * call order is vci_openDevice, then vci_initCan, then vci_startCan. On success vci_initCan stores
 * the device type, index and port in fields, and vci_startCan, the parameterless vci_send,
 * vci_getReceiveNum and vci_receiveH all read those stored fields. Received frames land in the
 * shared H_recobj array and in m_recobj, and outgoing frames are taken from m_sendobj.
 */
using System;
using System.Runtime.InteropServices;

namespace total
{
    class ClassCan
    {
        // 设备数据
        public uint m_deviceType;
        public uint m_deviceInd;
        public uint m_canPort;
        public uint m_Len;
        public int m_WaitTime;       // 0~0xffff,0 wait, 0xffffffff don't wait
        //　CAN设备类型定义
        public const UInt32 deviceType = 4;      // USBCAN2

     //  文档　P6　２．１．４　ＮＥＴ平台
        public VCI_CAN_OBJ m_recobj;         //接收缓存，设为全局减少线程创建开销
        public VCI_CAN_OBJ m_sendobj;
        public uint intCANRecNum;
        /// <summary>
        /// Caps both the unmanaged receive block and the number of frames copied per vci_receiveH
        /// call; vci_getReceiveNum also clears the device buffer when more than twice this many
        /// frames are waiting (20000 with the default).
        /// </summary>
        public static uint MAX_CAN_REC_BUFF = 10000;                // 读取最多CAN帧允许数目.
        /// <summary>
        /// Sized from MAX_CAN_REC_BUFF when the instance is built; slots past the count last
        /// returned by vci_receiveH keep frames from earlier reads, so only that many leading
        /// entries are current.
        /// </summary>
        public VCI_CAN_OBJ[] H_recobj = new VCI_CAN_OBJ[MAX_CAN_REC_BUFF];   //接收缓存，设为全局减少线程创建开销
        // structure , 对于以下所有的结构体，对其每一成员赋值，在用函数将结构体的地址传进去，而不是直接将结构体的值传进去。


        public VCI_INIT_CONFIG m_configobj;
        /// <summary>
        /// Filled by VCI_ReadErrInfo after a failed send; its ErrCode becomes the send's result
        /// when it is nonzero.
        /// </summary>
        public VCI_ERR_INFO m_errobj;
        //  引用动态链接库函数
        //***打开USBCAN设备***/
        [DllImport("ControlCAN.dll")]
        static extern UInt32 VCI_OpenDevice(UInt32 DeviceType, UInt32 DeviceInd, UInt32 Reserved);
        [DllImport("ControlCAN.dll")]
        static extern UInt32 VCI_Transmit(UInt32 DeviceType, UInt32 DeviceInd, UInt32 CANInd, ref VCI_CAN_OBJ pSend, UInt32 Len);
        [DllImport("ControlCAN.dll")]
        static extern UInt32 VCI_Receive(UInt32 DevType, UInt32 DevIndex, UInt32 CANIndex, ref VCI_CAN_OBJ[] pReceive, UInt32 Len, Int32 WaitTime);
        [DllImport("ControlCAN.dll")]    // 发送
        public static extern uint VCI_Transmit(UInt32 DeviceType, UInt32 DeviceInd, UInt32 CANInd, VCI_CAN_OBJ[] pSend, uint Len);
        [DllImport("ControlCAN.dll", CharSet = CharSet.Ansi)]      // 接收
        public static extern uint VCI_Receive(UInt32 DeviceType, UInt32 DeviceInd, UInt32 CANInd, IntPtr pReceive, uint Len, Int32 WaitTime);

        [DllImport("ControlCAN.dll")]
        static extern UInt32 VCI_GetReceiveNum(UInt32 DeviceType, UInt32 DeviceInd, UInt32 CANInd);
        [DllImport("ControlCAN.dll")] 
        static extern UInt32 VCI_StartCAN(UInt32 DeviceType, UInt32 DeviceInd, UInt32 CANInd);
        [DllImport("ControlCAN.dll")]
        static extern UInt32 VCI_CloseDevice(UInt32 DeviceType, UInt32 DeviceInd);
        [DllImport("ControlCAN.dll")]
        static extern UInt32 VCI_ClearBuffer(UInt32 DeviceType, UInt32 DeviceInd, UInt32 CANInd);
        [DllImport("ControlCAN.dll")]
        static extern UInt32 VCI_InitCAN(UInt32 DeviceType, UInt32 DeviceInd, UInt32 CANInd, ref VCI_INIT_CONFIG pInitConfig);

        [DllImport("ControlCAN.dll")]
        static extern UInt32 VCI_ReadErrInfo(UInt32 DeviceType, UInt32 DeviceInd, UInt32 CANInd, ref VCI_ERR_INFO pInitConfig);
        //********设备数据结构体******//

      //  文档　P5　２．１．３　位结构

        [StructLayout(LayoutKind.Sequential)]
        public struct CHGDESIPANDPORT
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public byte[] szpwd;          // 密码
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public byte[] szdesip;        // 目的ＩＰ
            public int desport;           //　目的端口
            /// <summary>
            /// Allocates the arrays at the SizeConst lengths declared above, so the struct matches
            /// its fixed native layout when marshalled.
            /// </summary>
            public void Init()              // 结构体中数组的初始化声明
            {
                szpwd = new byte[10];
                szdesip = new byte[20];
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct VCI_BOARD_INFO
        {
            public UInt16 hw_Version;
            public UInt16 fw_Version;
            public UInt16 dr_Version;
            public UInt16 in_Version;
            public UInt16 irq_Num;
            public byte can_Num;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public byte[] str_Serial_Num;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
            public byte[] str_hw_Type;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] Reserved;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct VCI_CAN_OBJ
        {
            public uint ID;
            public uint TimeStamp;
            public byte TimeFlag;
            public byte SendType;
            public byte RemoteFlag;
            public byte ExternFlag;
            public byte DataLen;
            /// <summary>
            /// The fixed 8-byte Data and 3-byte Reserved arrays keep the marshalled size constant,
            /// which vci_receiveH relies on when stepping through the receive block by
            /// Marshal.SizeOf.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] Data;
            //文档 p9
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public byte[] Reserved;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct VCI_CAN_STATUS
        {
            public byte ErrInterrupt;
            public byte regMode;
            public byte regStatus;
            public byte regALCapture;
            public byte regECCapture;
            public byte regEWLimit;
            public byte regRECounter;
            public byte regTECounter;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] Reserved;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct VCI_ERR_INFO
        {
            public uint ErrCode;
            public byte Passive_ErrData1;
            public byte Passive_ErrData2;
            public byte Passive_ErrData3;
            public byte ArLost_ErrData;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct VCI_INIT_CONFIG
        {
            public UInt32 AccCode;      // 验收码
            public uint AccMask;      // 屏蔽码
            public uint Reserved;
            public byte Filter;       //滤波方式，为０为双滤波，1为单滤波
            public byte Timing0;      //0
            public byte Timing1;      //28
            public byte Mode;         //0
        }

        /// <summary>
        /// Returns the driver's count of frames waiting on the stored channel; when a clear
        /// happens, the value returned is still the count read before the clear.
        /// </summary>
        public uint vci_getReceiveNum()
        {
            uint re = VCI_GetReceiveNum(m_deviceType, m_deviceInd, m_canPort);

            if (re > 2 * MAX_CAN_REC_BUFF)					 // 若总数大于缓存上限的两倍，通知消息不可读，故要清空，不然永远读不完。
            {
                VCI_ClearBuffer(m_deviceType, m_deviceInd, m_canPort);	   // 否则括号中的读取方式读不到ｈｂｕｆ中的数据
            }
            return re;
        }

        /// <summary>
        /// Reads up to MAX_CAN_REC_BUFF frames from the stored channel into H_recobj and returns
        /// how many arrived, or -1 when the driver returns 0xffffffff; WaitTime is handed to the
        /// driver unchanged.
        /// </summary>
        public int vci_receiveH(uint Len, Int32 WaitTime)          // 将接收部分数据加工的函数
        {
            IntPtr pt;
            // One contiguous block for MAX_CAN_REC_BUFF frames, allocated and freed on every call;
            // with the 24-byte sequential frame layout and 10000 frames this is 240000 bytes.
            pt = Marshal.AllocHGlobal((Marshal.SizeOf(typeof(VCI_CAN_OBJ))) * Convert.ToInt32(MAX_CAN_REC_BUFF));
            intCANRecNum = VCI_Receive(m_deviceType, m_deviceInd, m_canPort, pt, MAX_CAN_REC_BUFF, WaitTime);
            // The loop is bounded by both the driver count and the array size; the error value
            // 0xffffffff copies nothing, since the buffer then holds no frames.
            for (UInt32 i = 0; intCANRecNum != 0xffffffff && i < intCANRecNum && i < MAX_CAN_REC_BUFF; i++)
            {
                // Frame i starts i struct sizes past the block start, so with 24-byte frames,
                // frame 3 is read from offset 72.
                H_recobj[i] = (VCI_CAN_OBJ)Marshal.PtrToStructure((IntPtr)(pt.ToInt64() + i * Marshal.SizeOf(typeof(VCI_CAN_OBJ))), typeof(VCI_CAN_OBJ));
            }
            // Slot 0 is copied even when no frame arrived, and in that case m_recobj takes
            // whatever slot 0 held before.
            m_recobj = H_recobj[0];
            // The block is released only after the loop has copied the received frames into
            // managed structs.
            Marshal.FreeHGlobal(pt);

            if (intCANRecNum == 0xffffffff)
                return -1;
            else
                return Convert.ToInt32(intCANRecNum);
        }
        /// <summary>
        /// Opens the device without storing the type or index; a zero from the driver maps to 2000,
        /// and any other value maps to 0.
        /// </summary>
        public uint vci_openDevice(uint DeviceType,
            uint DeviceInd,
            uint Reserved)
        {
            if (VCI_OpenDevice(DeviceType, DeviceInd, Reserved) == 0)
            {
                return 2000;
            }
            return 0;
        }

        /// <summary>
        /// Configures the given channel and, only on success, remembers DeviceType, DeviceInd and
        /// CANInd for the parameterless methods; a failed init leaves the previously stored values
        /// in place.
        /// </summary>
        public uint vci_initCan(uint DeviceType,
            uint DeviceInd,
            uint CANInd,
            uint CANSpeedInd)
        {

            // An acceptance code of 0 with an all-ones mask lets every identifier through the
            // filter.
            m_configobj.AccCode = 0x0000;
            m_configobj.AccMask = 0xffffffff;

            // CANSpeedInd picks the Timing0/Timing1 pair; index 2 is marked 250k, and any index
            // outside 0 to 3 falls to the default pair.
            switch (CANSpeedInd)
            {
                case 0:
                    m_configobj.Timing0 = 0x04;
                    m_configobj.Timing1 = 0x1c;
                    break;
                case 1:
                    m_configobj.Timing0 = 0x03;
                    m_configobj.Timing1 = 0x1c;
                    break;
                case 2: //250k
                    m_configobj.Timing0 = 0x01;
                    m_configobj.Timing1 = 0x1c;
                    break;
                case 3:
                    m_configobj.Timing0 = 0x00;
                    m_configobj.Timing1 = 0x1c;
                    break;

                default:
                    m_configobj.Timing0 = 0x00;
                    m_configobj.Timing1 = 0x14;
                    break;
            }
            m_configobj.Filter = 0x01;
            m_configobj.Mode = 0x00;

            // The config is passed by reference, so the library receives the struct's address, as
            // the struct comment near the top asks.
            if (VCI_InitCAN(DeviceType, DeviceInd, CANInd, ref m_configobj) == 0)
            {
                return 2000;
            }
            m_deviceType = DeviceType;
            m_deviceInd = DeviceInd;
            m_canPort = CANInd;
            return 0;
        }

        /// <summary>
        /// Uses the channel stored by vci_initCan, so it must follow a successful init; only a
        /// driver result of exactly 1 counts as success.
        /// </summary>
        public uint vci_startCan()
        {
            if (VCI_StartCAN(m_deviceType, m_deviceInd, m_canPort) == 1)
            {
                return 0;
            }
            return 2000;
        }

        /// <summary>
        /// Any exception from the native call, such as a missing library, is caught and reported as
        /// 0, the same as a successful close.
        /// </summary>
        public uint vci_closeCan(uint DeviceType, uint DeviceInd)
        {
            try
            {
                if (VCI_CloseDevice(DeviceType, DeviceInd) == 1)
                {
                    return 0;
                }
                return 2000;
            }
            catch { return 0; }
        }

        /// <summary>
        /// Callers fill m_sendobj before calling; the stored channel fields are neither used nor
        /// changed by this overload.
        /// </summary>
        public uint vci_send(uint DeviceType, uint DeviceInd, uint CANInd)
        {
            // Exactly one frame, m_sendobj, is sent; on failure the error is read from the channel
            // given here.
            if (VCI_Transmit(DeviceType, DeviceInd, CANInd, ref m_sendobj, 1) == 1)
            {
                return 0;
            }
            // The returned value is the driver error code, or 2000 if none is recorded, so a
            // failed send never returns the success code 0.
            VCI_ReadErrInfo(DeviceType, DeviceInd, CANInd, ref m_errobj);
            if (m_errobj.ErrCode == 0)
            {
                return 2000;
            }
            return m_errobj.ErrCode;
        }
        /// <summary>
        /// Runs the same send-then-read-error sequence as the overload above, but on the channel
        /// stored by vci_initCan.
        /// </summary>
        public uint vci_send()
        {
            if (VCI_Transmit(m_deviceType, m_deviceInd, m_canPort, ref m_sendobj, 1) == 1)
            {
                return 0;
            }
            // m_errobj is overwritten on each failure, so after a failed send it holds that send's
            // error record.
            VCI_ReadErrInfo(m_deviceType, m_deviceInd, m_canPort, ref m_errobj);
            if (m_errobj.ErrCode == 0)
            {
                return 2000;
            }
            return m_errobj.ErrCode;
        }
    }
}
