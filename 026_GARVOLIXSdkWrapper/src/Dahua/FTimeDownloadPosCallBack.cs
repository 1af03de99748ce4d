using System;

namespace GARVOLIX.SdkWrapper.Dahua
{
    /// <summary>
    /// 按时间回放进度回调函数
    /// </summary>
    /// <param name="playHandle">使用CLIENT_PlayBackByTimeEx或CLIENT_DownloadByTimeEx返回的句柄</param>
    /// <param name="totalSize">下载文件的总长度或某文件的总长度</param>
    /// <param name="downloadedSize">已经下载文件的长度或某文件的已下载长度</param>
    /// <param name="index">按文件下载或回放中某个文件的序号，从0开始，全部下载时为－1</param>
    /// <param name="netRecordFileInfo">当按文件下载或回放时该文件的信息，如果按时间下载或回放该指针为NULL</param>
    /// <param name="userData">用户参数，与CLIENT_PlayBackByTimeEx或CLIENT_DownloadByTimeEx的userData参数一致</param>
    public delegate void FTimeDownloadPosCallBack(int playHandle, uint totalSize, uint downloadedSize,
        int index, NetRecordFileInfo netRecordFileInfo, IntPtr userData);
}
