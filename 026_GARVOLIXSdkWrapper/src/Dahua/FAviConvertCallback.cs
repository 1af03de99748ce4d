using System;
using System.Text;

namespace GARVOLIX.SdkWrapper.Dahua
{
    /// <summary>
    /// FAviConvertCallback回调，当媒体数据改变时，如果使用自动分文件AVI转换，数据改变回调
    /// </summary>
    /// <param name="port">播放库端口</param>
    /// <param name="mediaChangeType">媒体改变类型</param>
    /// <param name="userData">用户参数</param>
    /// <param name="ifContinue">不为0则自动复原</param>
    /// <param name="newFileName">新文件名</param>
    public delegate void FAviConvertCallback(int port, MediaChangeType mediaChangeType, IntPtr userData, ref int ifContinue, StringBuilder newFileName);
}
