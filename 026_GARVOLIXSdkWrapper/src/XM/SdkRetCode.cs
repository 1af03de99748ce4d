namespace GARVOLIX.SdkWrapper.XM
{
    /// <summary>
    /// SDK返回码: the codes H264_DVR_GetLastError reports. 0 and 1 mean success, every failure is
    /// negative.
    /// </summary>
    public enum SdkRetCode
    {
        H264_DVR_NOERROR                = 0,        // 没有错误
        H264_DVR_SUCCESS                = 1,        // 返回成功
        H264_DVR_SDK_NOTVALID           = -10000,   // 非法请求
        H264_DVR_NO_INIT                = -10001,   // SDK未经初始化
        H264_DVR_ILLEGAL_PARAM          = -10002,   // 用户参数不合法
        H264_DVR_INVALID_HANDLE         = -10003,   // 句柄无效
        H264_DVR_SDK_UNINIT_ERROR       = -10004,   // SDK清理出错
        H264_DVR_SDK_TIMEOUT            = -10005,   // 等待超时
        H264_DVR_SDK_MEMORY_ERROR       = -10006,   // 内存错误，创建内存失败
        H264_DVR_SDK_NET_ERROR          = -10007,   // 网络错误
        H264_DVR_SDK_OPEN_FILE_ERROR    = -10008,   // 打开文件失败
        H264_DVR_SDK_UNKNOWNERROR       = -10009,   // 未知错误
        H264_DVR_DEV_VER_NOMATCH        = -11000,   // 收到数据不正确，可能版本不匹配
        H264_DVR_SDK_NOTSUPPORT         = -11001,   // 版本不支持
        H264_DVR_NOPOWER                = -11300,   // 无权限
        H264_DVR_PASSWORD_NOT_VALID     = -11301,   // 账号密码不对
        H264_DVR_LOGIN_USER_NOEXIST     = -11302,   // 用户不存在
        H264_DVR_USER_LOCKED            = -11303,   // 该用户被锁定
        H264_DVR_OPT_VALIDATE_ERROR     = -11404,   // 配置参数校验失败
        H264_DVR_DECORD_FAIL            = -11503,   // 解码失败

        /// <summary>
        /// The device's number for this code is not known here; following the last member, it
        /// matches none of the codes listed above.
        /// </summary>
        H264_DVR_AUTH_TIMEOUT
    }
}
