using System;

namespace GARVOLIX.SdkWrapper.Dahua
{
    /// <summary>
    /// 实时数据回调函数类型
    /// </summary>
    /// <param name="playId">实时播放句柄</param>
    /// <param name="dataType">数据类型，0-系统头数据，1-流数据（包含复合流或音视频分开的视频流数据）， 2-音频数据</param>
    /// <param name="buffer">数据缓存</param>
    /// <param name="bufferSize">数据缓存大小</param>
    /// <param name="dwUser">用户数据</param>
    public delegate void FRealDataCallBack(int playId, uint dataType, IntPtr buffer, uint bufferSize, IntPtr dwUser);
}
