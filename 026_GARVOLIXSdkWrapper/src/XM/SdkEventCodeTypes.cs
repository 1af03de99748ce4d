namespace GARVOLIX.SdkWrapper.XM
{
    /// <summary>
    /// 预览信号接收类型
    /// </summary>
    public enum SdkEventCodeTypes
    {
        /// <summary>
        /// Values count up from 0 in declaration order, so inserting a member renumbers every later
        /// event code.
        /// </summary>
        SDK_EVENT_CODE_INIT = 0,    // 初始化事件
        SDK_EVENT_CODE_LOCAL_ALARM,        //外部报警事件
        SDK_EVENT_CODE_NET_ALARM,            //网络报警事件
        SDK_EVENT_CODE_MANUAL_ALARM,        // 手动触发报警事件
        SDK_EVENT_CODE_VIDEO_MOTION,        //动态检测报警事件									
        SDK_EVENT_CODE_VIDEO_LOSS,            //视频丢失报警事件
        SDK_EVENT_CODE_VIDEO_BLIND,        //视频遮挡报警事件
        SDK_EVENT_CODE_VIDEO_TITLE,        //视频标题改变报警事件
        SDK_EVENT_CODE_VIDEO_SPLIT,        //预览通道合并报警事件
        SDK_EVENT_CODE_VIDEO_TOUR,            //预览通道轮询报警事件
        SDK_EVENT_CODE_STORAGE_NOT_EXIST,    // 请查看用户手册磁盘报警
        SDK_EVENT_CODE_STORAGE_FAILURE,    // 请查看用户手册磁盘报警
        SDK_EVENT_CODE_LOW_SPACE,            // 低磁盘空间报警                        
        /// <summary>
        /// Has no comment but still takes a slot; removing it would shift every later code down by
        /// one.
        /// </summary>
        SDK_EVENT_CODE_NET_ABORT,
        SDK_EVENT_CODE_COMM, // 串口报警
        SDK_EVENT_CODE_STORAGE_READ_ERROR,        //磁盘读错误
        SDK_EVENT_CODE_STORAGE_WRITE_ERROR,       //磁盘写错误
        SDK_EVENT_CODE_NET_IPCONFLICT,            //IP地址冲突
        SDK_EVENT_CODE_ALARM_EMERGENCY,           // 紧急报警
        SDK_EVENT_CODE_DEC_CONNECT,             // 与解码器通讯
        SDK_EVENT_CODE_UPGRADE,         // 升级
        SDK_EVENT_CODE_BACK_UP,         // 备份
        SDK_EVENT_CODE_SHUT_DOWN,        //设备关机
        SDK_EVENT_CODE_REBOOT,        //设备重启
        SDK_EVENT_CODE_NEWFILE,        //录象新文件开始
        SDK_EVENT_CODE_VideoAnalyze,     // 视频智能分析
        SDK_EVENT_CODE_IPC_ALARM,        // IPC联动报警
        SDK_EVENT_CODE_SPEED_ALARM,      // 超速报警
        /// <summary>
        /// Holds the count, 28, and is not a real event.
        /// </summary>
        SDK_EVENT_CODE_NR,

        // Names the callers in other parts use for the members above.
        AlarmLocal = SDK_EVENT_CODE_LOCAL_ALARM,
        AlarmExt = SDK_EVENT_CODE_NET_ALARM,
        AlarmOut = SDK_EVENT_CODE_MANUAL_ALARM,
        TI_AlarmLocal = SDK_EVENT_CODE_LOCAL_ALARM,
        TI_NetAlarm = SDK_EVENT_CODE_NET_ALARM,
        TI_VideoMotion = SDK_EVENT_CODE_VIDEO_MOTION,
        VideoLost = SDK_EVENT_CODE_VIDEO_LOSS,
        TI_TempLossEvent = SDK_EVENT_CODE_VIDEO_LOSS
    }
}
