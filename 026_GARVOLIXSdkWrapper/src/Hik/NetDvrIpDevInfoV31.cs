using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Hik
{
    /// <summary>
    /// Sequential layout must match the native device record; UserName, Password and Domain are raw
    /// byte arrays that are not terminated by the marshaller.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NetDvrIpDevInfoV31
    {
        /// <summary>
        /// 是否启用：0-否，1-是
        /// </summary>
        public byte Enable;

        /// <summary>
        /// 协议类型，目前支持OVERSEASDVR协议、IPCPRODUCT、DECODER（DS系列解码器）
        /// </summary>
        public byte ProType;

        /// <summary>
        /// 是否采用快捷添加方式，0-不是，1-是
        /// </summary>
        public byte EnableQuickAdd;

        /// <summary>
        /// 保留
        /// </summary>
        public byte Res1;

        /// <summary>
        /// DVR用户名
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] UserName;

        /// <summary>
        /// 密码
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] Password;

        /// <summary>
        /// 域名
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public byte[] Domain;

        /// <summary>
        /// DVR接入IP地址
        /// </summary>
        public NetDvrIpAddr IP;

        /// <summary>
        /// DVR接入端口
        /// </summary>
        public ushort DvrPort;

        /// <summary>
        /// Reserved padding of 34 bytes that keeps the record at its native size; shrinking it
        /// shifts any structure holding arrays of these records.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 34)]
        public byte[] Res2;
    }
}
