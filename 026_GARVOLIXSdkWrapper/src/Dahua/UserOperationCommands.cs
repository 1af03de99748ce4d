namespace GARVOLIX.SdkWrapper.Dahua
{
    /// <summary>
    /// 用户操作过程中传递请求的命令
    /// </summary>
    public enum UserOperationCommands
    {
        /// <summary>
        /// 增加用户组
        /// </summary>
        AddUserGroup,

        /// <summary>
        /// 删除用户组
        /// </summary>
        DeleteUserGroup,

        /// <summary>
        /// 修改用户组
        /// </summary>
        EditUserGroup,

        /// <summary>
        /// 增加用户
        /// </summary>
        AddUser,

        /// <summary>
        /// 删除用户
        /// </summary>
        DeleteUser,

        /// <summary>
        /// 修改用户
        /// </summary>
        EditUser,

        /// <summary>
        /// 修改用户密码
        /// </summary>
        EditUserPassword,

        // Names the callers in other parts use for the members above.
        Add = AddUser,
        UserModifyPassword = EditUserPassword
    }
}
