using System;
using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Dahua
{

    /// <summary>
    /// Automatic delete files type
    /// </summary>
    /// 
    public enum AutoDeleteFilesType : byte
    {
        /// <summary>The never</summary>
        Never = 0,
        /// <summary>The every day</summary>
        EveryDay = 1,
        /// <summary>The every2 days</summary>
        Every2Days = 2,
        /// <summary>The every3 days</summary>
        Every3Days = 3,
        /// <summary>The every4 days</summary>
        Every4Days = 4,
        /// <summary>The every week</summary>
        EveryWeek = 5,
        /// <summary>The every month</summary>
        EveryMonth = 6
    }

    #region Pointer Types

    /// <summary>
    /// Buffer type
    /// </summary>
    /// 
    public enum BufferType : uint
    {
        /// <summary>The video source</summary>
        VideoSrc = 0x0001,
        /// <summary>The audio source</summary>
        AudioSrc = 0x0002,
        /// <summary>The video render</summary>
        VideoRender = 0x0003,
        /// <summary>The audio render</summary>
        AudioRender = 0x0004,

        // Names the callers in other parts use for the members above.
        SourceBuffer = VideoSrc,
        DecodeBufferType = VideoRender
    }

    #endregion

    /// <summary>
    /// Configuring common attribute --Serial port
    /// </summary>
    /// 
    public struct CfgCommProp
    {
        /// <summary>Digit of per data</summary>
        /// 
        public byte byDataBit;							//每数据位中的数据个数, 
        /// <summary>Stop bits</summary>
        /// 
        public byte byStopBit;							//	0-1bit	1-1.5bit	2-2bit	
        /// <summary>Checkout approach</summary>
        /// 
        public byte byParity;							//	0-NONE	1-ODD	2-EVEN	3-MARK	4-SPACE	
        /// <summary>Baud rate all kinds of baud rate are different</summary>
        /// 
        public byte byBaudRate;					//	0- 300	1- 600	2-1200	3-2400	4-4800	5-9600	6-19200	7-38400	8-57600	9-115200, 可以参加<em>DH_COMM_BAUDRATE_TYPE</em>	
    }




    /// <summary>
    /// The network information structure defined in this part is seemed as the host. Any other object can be as host extends this structure.
    /// </summary>
    /// 
    public struct CfgNetworkInfo
    {
        /// <summary>Maxmimum host name  max length is 128.</summary>
        /// 
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string HostName;
        ///<summary> Maximum domain name length is 128.</summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string Domain;
        /// <summary>Prefix facility name only read,ipconfig or pppoe.Maximum facility name length is 128.</summary>
        /// 
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string DefInterface;

        /// <summary>facility number</summary>
        /// 
        public int InterfaceNum;
        /// <summary>The facility contents declare: refer to DEVICE_NET_INTERFACE.</summary>
        /// 
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public CfgNetworkInterface[] Interfaces;
    }
}
