using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Dahua
{
    /// <summary>
    /// Version and build-date values are packed 32-bit numbers; keep their raw bit layout.
    /// </summary>
    public struct DhVersionInfo
    {
        /// <summary>
        /// 软件版本
        /// </summary>
        public uint dwSoftwareVersion;		    
        /// <summary>
        /// 软件生成日期
        /// </summary>
        public uint dwSoftwareBuildDate;	
        /// <summary>
        /// Dsp软件版本
        /// </summary>
        public uint dwDspSoftwareVersion;		
        /// <summary>
        /// Dsp软件生成日期
        /// </summary>
        public uint dwDspSoftwareBuildDate;	
        /// <summary>
        /// 前面版本
        /// </summary>
        public uint dwPanelVersion;			
        /// <summary>
        /// 前面生成日期
        /// </summary>
        public uint dwPanelSoftwareBuildDate;	
        /// <summary>
        /// 硬件版本
        /// </summary>
        public uint dwHardwareVersion;			
        /// <summary>
        /// 硬件日期
        /// </summary>
        public uint dwHardwareDate;			
        /// <summary>
        /// Web版本
        /// </summary>
        public uint dwWebVersion;				
        /// <summary>
        /// Web生成日期
        /// </summary>
        public uint dwWebBuildDate;			
    };
    /// <summary>
    /// Extended version info in which versions are fixed-width strings.
    /// </summary>
    public struct DhdevVersionInfo
    {
        /// <summary>
        /// Text longer than 48 characters is truncated when marshalled.
        /// </summary>
        [MarshalAs( UnmanagedType.ByValTStr,SizeConst = 48 )]
        public string DevSerialNo;	//序列号
        //设备类型
        public byte DevType;				
        /// <summary>
        /// 详细设备类型
        /// </summary>
        [MarshalAs( UnmanagedType.ByValTStr ,SizeConst= 32)]
        public string DevDetailedType; 
        /// <summary>
        /// 协议版本，现为2
        /// </summary>
        public int ProtocolVer;				
        /// <summary>
        /// 软件版本
        /// </summary>
        [MarshalAs( UnmanagedType.ByValTStr, SizeConst = 128)]
        public string SoftWareVersion;	
        /// <summary>
        /// 软件生成日期
        /// </summary>
        public uint SoftwareBuildDate;		
        /// <summary>
        /// 外围板软件版本
        /// </summary>
        [MarshalAs( UnmanagedType.ByValTStr ,SizeConst = 128)]
        public string PeripheralSoftwareVersion;
        /// <summary>
        /// 外围板软件生成日期
        /// </summary>
        public uint PeripheralSoftwareBuildDate;	 
        /// <summary>
        /// 地理板软件版本
        /// </summary>
        [MarshalAs( UnmanagedType.ByValTStr ,SizeConst = 128)]
        public string GeographySoftwareVersion;
        /// <summary>
        /// 地理板软件生成日期
        /// </summary>
        public uint GeographySoftwareBuildDate;		
        /// <summary>
        /// 硬件版本
        /// </summary>
        [MarshalAs( UnmanagedType.ByValTStr ,SizeConst = 128)]
        public string HardwareVersion;
        /// <summary>
        /// 硬件日期
        /// </summary>
        public uint HardwareDate;			
        /// <summary>
        ///  Web版本
        /// </summary>
        [MarshalAs( UnmanagedType.ByValTStr ,SizeConst = 128)]
        public string WebVersion;		
        /// <summary>
        /// Web生成日期
        /// </summary>
        public uint WebBuildDate;	
        /// <summary>
        /// 保留
        /// </summary>
        [MarshalAs( UnmanagedType.ByValTStr, SizeConst = 256)]
        public string reserved;			
    }
}
