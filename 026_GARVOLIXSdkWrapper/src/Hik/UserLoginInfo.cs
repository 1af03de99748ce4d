using System;
using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Hik
{
    /// <summary>
    /// 登录参数 (NET_DVR_USER_LOGIN_INFO) for NET_DVR_Login_V40. A class, so the SDK receives a
    /// pointer to it. With UseAsynLogin set, the result arrives through LoginResult, which the
    /// caller must keep referenced until it has been called.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public class UserLoginInfo
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 129)]
        public string DeviceAddress;
        public byte UseTransport;
        public ushort Port;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string UserName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string Password;
        public FLoginResult LoginResult;
        public IntPtr User;
        [MarshalAs(UnmanagedType.Bool)]
        public bool UseAsynLogin;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        public byte[] Res2;
    }
}
