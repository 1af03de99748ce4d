using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Dahua
{
    /// <summary>
    /// Sequential layout must match the native group record byte for byte; changing a SizeConst or
    /// field order shifts every later field and every group in UserManageInfoEx.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct UserGroupInfoEx
    {
        /// <summary>
        /// id
        /// </summary> 
        public uint dwID;

        /// <summary>
        /// 组名
        /// </summary> 
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public char[] name;

        /// <summary>
        /// 权限个数
        /// </summary>
        public uint dwRightNum;

        /// <summary>
        /// 权限列表
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
        public uint[] rights;

        /// <summary>
        /// 备忘录
        /// </summary> 
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public char[] memo;
    }
}
