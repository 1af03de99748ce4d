using System;

namespace GARVOLIX.SdkWrapper.Dahua
{
    /// <summary>
    /// 文件结束的回调函数类型
    /// </summary>
    /// <param name="nPort">播放端口</param>
    /// <param name="dwUser">用户参数</param>
    public delegate void FFileEndCallback(int nPort, IntPtr dwUser);
}
