using System;
using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Hik
{
    /// <summary>
    /// 预览参数
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct NetDvrClientInfo
    {
        /// <summary>
        /// 通道号
        /// </summary>
        public int lChannel;

        /// <summary>
        /// 码流连接方式
        /// </summary>
        public int lLinkMode;

        /// <summary>
        /// 窗口句柄，从回调取流不显示一般设置为空
        /// </summary>
        public nint hPlayWnd;

        /// <summary>
        /// 多播组地址
        /// </summary>
        public string sMultiCastIP;
    }
}
