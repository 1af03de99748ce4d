using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Dahua
{
    /// <summary>
    /// 用户信息 (USER_INFO_EX): one entry of UserManageInfoEx.userList and the parameters of
    /// CLIENT_OperateUserInfoEx. Name, password and memo are fixed-size ANSI char buffers.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct UserInfoEx
    {
        private const int NameLength = 16;
        private const int PasswordLength = 16;
        private const int RightsLength = 100;
        private const int MemoLength = 32;

        public uint dwID;

        public uint dwGroupID;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = NameLength)]
        public char[] name;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = PasswordLength)]
        public char[] passWord;

        public uint dwRightNum;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = RightsLength)]
        public uint[] rights;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = MemoLength)]
        public char[] memo;

        public uint dwFouctionMask;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] byReserve;

        /// <summary>
        /// Texts are cut to one less than their buffer so a terminating NUL always remains, and
        /// the rest of the buffer is NUL. The rights
        /// list starts empty, with room for RightsLength entries.
        /// </summary>
        public UserInfoEx(string userName, string password, string userMemo)
            : this()
        {
            name = ToFixedChars(userName, NameLength);
            passWord = ToFixedChars(password, PasswordLength);
            memo = ToFixedChars(userMemo, MemoLength);
            rights = new uint[RightsLength];
            byReserve = new byte[32];
        }

        private static char[] ToFixedChars(string text, int length)
        {
            var chars = new char[length];
            var source = text ?? string.Empty;
            source.CopyTo(0, chars, 0, System.Math.Min(source.Length, length - 1));
            return chars;
        }
    }
}
