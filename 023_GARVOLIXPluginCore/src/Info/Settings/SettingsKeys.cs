namespace GARVOLIX.PluginCore.Info.Settings
{
    /// <summary>
    /// keys for information about configuration track
    /// </summary>
    public static class SettingsKeys
    {
        /// <summary>
        /// codec reason string - "VID_CODEC"
        /// </summary>
        public static readonly string VideoEncodeMain = "VID_CODEC";
        /// <summary>
        /// resolution reason string - "VID_RES"
        /// </summary>
        public static readonly string ResolutionMain = "VID_RES";
        /// <summary>
        /// framerate reason string - "VID_FPS"
        /// </summary>
        public static readonly string FramerateMain = "VID_FPS";
        /// <summary>
        /// bitratemode reason string - "VID_CBRVBR"
        /// </summary>
        public static readonly string BitrateModeMain = "VID_CBRVBR";
        /// <summary>
        /// bitrate reason string - "VID_RATE"
        /// </summary>
        public static readonly string BitrateMain = "VID_RATE";
        /// <summary>
        /// iframe reason string - "VID_KEYFRAME"
        /// </summary>
        public static readonly string IframeMain = "VID_KEYFRAME";
        /// <summary>
        /// audiocode reason string - "VID_AUDCODEC"
        /// </summary>
        public static readonly string AudioEncodeMain = "VID_AUDCODEC";
        /// <summary>
        /// audiocode reason string - "VID_AUDIO"
        /// </summary>
        public static readonly string AudioEnableMain = "VID_AUDIO";
        /// <summary>
        /// codec reason string - "SEC_VID_CODEC"
        /// </summary>
        public static readonly string VideoEncodeExtra = "SEC_VID_CODEC";
        /// <summary>
        /// resolution reason string - "SEC_VID_RES"
        /// </summary>
        public static readonly string ResolutionExtra = "SEC_VID_RES";
        /// <summary>
        /// framerate reason string - "SEC_VID_FPS"
        /// </summary>
        public static readonly string FramerateExtra = "SEC_VID_FPS";
        /// <summary>
        /// bitratemode reason string -"SEC_VID_CBRVBR"
        /// </summary>
        public static readonly string BitrateModeExtra = "SEC_VID_CBRVBR";
        /// <summary>
        /// bitrate reason string - "SEC_VID_RATE"
        /// </summary>
        public static readonly string BitrateExtra = "SEC_VID_RATE";
        /// <summary>
        /// iframe reason string - "SEC_VID_KEYFRAME"
        /// </summary>
        public static readonly string IframeExtra = "SEC_VID_KEYFRAME";
        /// <summary>
        /// audiocode reason string - "SEC_VID_AUDCODEC"
        /// </summary>
        public static readonly string AudioEncodeExtra = "SEC_VID_AUDCODEC";
        /// <summary>
        /// audiocode reason string - "SEC_VID_AUDIO"
        /// </summary>
        public static readonly string AudioEnableExtra = "SEC_VID_AUDIO";
        /// <summary>
        /// cyclic list reason string - "ACCOUNT_USERLIST"
        /// </summary>
        public static readonly string UserList = "ACCOUNT_USERLIST";
        /// <summary>
        /// username reason string - "ACCOUNT_USERNAME"
        /// </summary>
        public static readonly string UserName = "ACCOUNT_USERNAME";
        /// <summary>
        /// user old password reason string - "ACCOUNT_OLD_PASSWORD"
        /// </summary>
        public static readonly string UserOldPassword = "ACCOUNT_OLD_PASSWORD";
        /// <summary>
        ///  user new password reason string - "ACCOUNT_NEW_PASSWORD"
        /// </summary>
        public static readonly string UserNewPassword = "ACCOUNT_NEW_PASSWORD";
        /// <summary>
        /// action to manage user  reason string - "ACCOUNT_ACTION"
        /// </summary>
        public static readonly string AccountAction = "ACCOUNT_ACTION";
        /// <summary>
        /// action for time managment  reason string -"TIME_ACTION">
        /// </summary>
        public static readonly string TimeAction = "TIME_ACTION";
        /// <summary>
        /// Date reason string - "TIME_CUR_DATE"
        /// </summary>
        public static readonly string Date = "TIME_CUR_DATE";
        /// <summary>
        /// time reason string - "TIME_CUR_TIME"
        /// </summary>
        public static readonly string Time = "TIME_CUR_TIME";
        /// <summary>
        /// time zone reason string - "TIME_CUR_TZ"
        /// </summary>
        public static readonly string TimeZone = "TIME_CUR_TZ";
        /// <summary>
        /// ntp enable reason string - "TIME_NTP_ENABLED"
        /// </summary>
        public static readonly string NtpEnable = "TIME_NTP_ENABLED";
        /// <summary>
        /// ntp server reason string - "TIME_NTP_SERVER"
        /// </summary>
        public static readonly string NtpServer = "TIME_NTP_SERVER";
        /// <summary>
        /// ntp port reason string - "TIME_NTP_PORT"
        /// </summary>
        public static readonly string NtpPort = "TIME_NTP_PORT";
        /// <summary>
        /// ntp interval reason string - "TIME_NTP_INTERVAL"
        /// </summary>
        public static readonly string NtpInterval = "TIME_NTP_INTERVAL";
        /// <summary>
        /// maintenance day reason string - "MAINTENANCE_DAY"
        /// </summary>
        public static readonly string MaintenanceDay = "MAINTENANCE_DAY";
        /// <summary>
        /// maintenance time reason string - "MAINTENANCE_TIME"
        /// </summary>
        public static readonly string MaintenanceTime = "MAINTENANCE_TIME";
    }
}
