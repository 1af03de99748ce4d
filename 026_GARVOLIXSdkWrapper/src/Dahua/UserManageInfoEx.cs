using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Dahua
{
    /// <summary>
    /// Fixed arrays of 100 rights, 20 groups and 200 users; the dw*Num counts say how many entries
    /// are filled, and entries past them hold no data.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct UserManageInfoEx
    {
        /// <summary>
        /// 可配置的权限总数
        /// </summary>
        public uint dwRightNum;

        /// <summary>
        /// 权限列表
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
        public OprRightEx[] rightList;

        /// <summary>
        /// 当前用户组数
        /// </summary>
        public uint dwGroupNum;

        /// <summary>
        /// 用户组列表
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public UserGroupInfoEx[] groupList;

        /// <summary>
        /// 当前用户数
        /// </summary>
        public uint dwUserNum;

        /// <summary>
        /// 用户列表
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 200)]
        public UserInfoEx[] userList;

        /// <summary>
        /// 功能掩码位,对应不同的位表示不同的功能，具体为1:用户名密码都能修改, 
        /// 2:密码可以只有6位，3:加密狗信息查询 
        /// </summary>
        public uint dwFouctionMask;

        /// <summary>
        /// 用户名最大长度
        /// </summary>
        public byte byNameMaxLength;

        /// <summary>
        /// 密码最大长度
        /// </summary>
        public byte byPSWMaxLength;

        /// <summary>
        /// 预留字节
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 254)]
        public byte[] byReserve;
    }
}
