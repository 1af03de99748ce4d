using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.XM
{
    /// <summary>Modify user password</summary>
    public struct ConfModifyPsw
    {
        /// <summary>The user name</summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public char[] sUserName;

        /// <summary>The password</summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public char[] Password;

        /// <summary>The new password</summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public char[] NewPassword;

        /// <summary>Initializes a new instance of the <see cref="ConfModifyPsw"/> struct.</summary>
        /// <param name="userName">Name of the user.</param>
        /// <param name="oldPassword">The old password.</param>
        /// <param name="newPassword">The new password.</param>
        public ConfModifyPsw(string userName, string oldPassword, string newPassword)
        {
            // All three arrays get their 32-char SizeConst length; unused slots stay '\0'.
            sUserName = new char[32];
            Password = new char[32];
            NewPassword = new char[32];

            // The three strings must be non-null and at most 32 chars, or the constructor throws
            // NullReferenceException or IndexOutOfRangeException.
            for (int i = 0; i < userName.Length; i++)
            {
                sUserName[i] = userName[i];
            }

            for (int j = 0; j < oldPassword.Length; j++)
            {
                Password[j] = oldPassword[j];
            }

            for (int k = 0; k < newPassword.Length; k++)
            {
                NewPassword[k] = newPassword[k];
            }
        }
    }
}
