/*
 * Alarm message kinds that FMsgCallBack receives as its first argument; the callback reads
 * alarmInfoBuf according to this value. The values cluster by their high bits (0x11xx, 0x15xx,
 * 0x28xx–0x29xx, 0x30xx, 0x40xx–0x45xx, 0x50xx–0x60xx). Declaration order does not follow value
 * order. CommAlarmAid and AlarmAid both equal 0x1110, so they compare equal and cannot both be
 * case labels in one switch.
 */
namespace GARVOLIX.SdkWrapper.Hik
{
    /// <summary>
    /// 报警信息类型
    /// </summary>
    public enum HikAlarmCommands : int
    {
        /// <summary>
        /// 报警消息,结构体为NET_DVR_ALARMINFO
        /// </summary>
        Alarm = 0x1100,

        /// <summary>
        /// 双目算法开发报警信息,结构体为NET_IPC_VA_ALARM
        /// </summary>
        AlarmRule = 0x1102,

        /// <summary>
        /// PDC实时过人数信息,结构体为NET_DVR_PDC_ALRAM_INFO
        /// </summary>
        AlarmPdc = 0x1103,

        /// <summary>
        /// 语音对讲音频数据回传报警信息,结构体为NET_DVR_AID_ALARM
        /// </summary>
        CommAlarmAid = 0x1110,

        /// <summary>
        /// 视图库给客户端上传的报警信息,结构体为NET_DVR_VIDEO_PLATFORM_ALARM
        /// </summary>
        CommAlarmVideoplatform = 0x1104,

        /// <summary>
        /// 报警主机报警信息(V3.0以上版本),结构体为NET_DVR_ALARMHOST_ALARM_INFO
        /// </summary>
        AlarmAlarmhost = 0x1105,

        /// <summary>
        /// NVR导出的人脸检测报警信息(实时),结构体为NET_DVR_FACE_DETECTION
        /// </summary>
        AlarmFace = 0x1106,

        /// <summary>
        /// 规则信息上传报警信息,结构体RULE_INFO
        /// </summary>
        RuleInfoUpload = 0x1107,

        /// <summary>
        /// 语音对讲音频数据回传报警信息,结构体为NET_DVR_AID_ALARM
        /// </summary>
        AlarmAid = 0x1110,

        //交通数据(老报警信息类型,NVR不再处理),参照NET_DVR_TPS_RESULT
        AlarmTps = 0x1111,

        /// <summary>
        /// 人脸抓拍
        /// </summary>
        UploadFacesnapResult = 0x1112,

        //交通数据状态信息（如超时等）结构体为NET_TFS_ALARM
        AlarmTfs = 0x1113,

        /// <summary>
        /// 交通统计数据信息,结构体为NET_DVR_TPS_ALARM_V41
        /// </summary>
        AlarmTpsV41 = 0x1114,

        /// <summary>
        /// 语音对讲报警远程设备音频数据回传,结构体为NET_VCA_AID_ALARM
        /// </summary>
        AlarmAidV41 = 0x1115,

        #region 数据上传报警
        /// <summary>
        /// Sensor, switch and alarm-host uploads occupy 0x1120–0x1129; 0x1124 is not defined here.
        /// </summary>
        SensorValueUpload = 0x1120,
        SensorAlarm = 0x1121,
        SwitchAlarm = 0x1122,

        AlarmhostException = 0x1123,
        AlarmhostSafetycabinstate = 0x1125,
        AlarmhostAlarmoutstatus = 0x1126,
        AlarmhostCidAlarm = 0x1127,
        AlarmhostExternalDeviceAlarm = 0x1128,
        AlarmhostDataUpload = 0x1129,
        #endregion

        #region 语音质量诊断
        AlarmAudioexception = 0x1150,
        AlarmDefocus = 0x1151,

        #endregion

        /// <summary>
        /// TradeInfo is the only code in the 0x15xx range.
        /// </summary>
        TradeInfo = 0x1500,

        #region ITC的报警信息
        /// <summary>
        /// These codes jump from 0x2800 to 0x2902, so the range between them has no named members.
        /// </summary>
        UploadPlateResult = 0x2800,
        ItcStatusDetectResult = 0x2810,
        IpcAuxalarmResult = 0x2820,
        SnapMatchAlarm = 0x2902,
        #endregion

        #region ITS的报警信息
        ItsPlateResult = 0x3050,
        ItsTrafficCollect = 0x3051,
        ItsGateVehicle = 0x3052,
        ItsGateFace = 0x3053,
        ItsParkVehicle = 0x3056,
        ItsBlacklistAlarm = 0x3057,
        #endregion

        #region IPC报警类型
        /// <summary>
        /// COMM_ALARM_V30 and AlarmInfoCallBackV30 at the end are aliases of 0x4000, so ToString on
        /// this value may return any of the three names.
        /// </summary>
        AlarmV30 = 0x4000,
        IpcCfg = 0x4001,
        IpcCfgV31 = 0x4002,
        IpcCfgV40 = 0x4003,
        AlarmDevice = 0x4004,
        AlarmCvr = 0x4005,
        #endregion

        #region 路口报警类型
        ItsRoadException = 0x4500,
        #endregion

        #region 外接控制器报警信息
        ItsExternalControlAlarm = 0x4520,
        #endregion

        #region 设备自身管理类报警
        AlarmVqd = 0x6000,          //视频诊断报警
        PushUpdateRecordInfo = 0x6001,
        /// <summary>
        /// ScreenAlarm and DvcsStateAlarm (0x5000, 0x5001) sit after the 0x6000 codes; only the
        /// values matter.
        /// </summary>
        ScreenAlarm = 0x5000,
        DvcsStateAlarm = 0x5001,
        DiagnosisUpload = 0x5100,
        #endregion

        // Names the callers in other parts use for the members above.
        COMM_ALARM_V30 = AlarmV30,
        AlarmInfoCallBackV30 = AlarmV30
    }
}
