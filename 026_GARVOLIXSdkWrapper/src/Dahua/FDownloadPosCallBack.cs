using System;

namespace GARVOLIX.SdkWrapper.Dahua
{
    /// <summary>
    /// 录象资料下载进度回调函数
    /// </summary>
    /// <param name="playHandle">播放句柄</param>
    /// <param name="totalSize">总大小,若为－1表示下载异常</param>
    /// <param name="downloadedSize">已经下载的大小，当该值与 totalSize相等时(totalSize不等于－1)表示下载完成</param>
    /// <param name="userData"></param>
    public delegate void FDownloadPosCallBack( int playHandle, uint totalSize, uint downloadedSize, IntPtr userData );
}
