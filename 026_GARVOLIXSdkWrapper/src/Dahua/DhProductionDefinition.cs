using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Dahua
{
    /// <summary>
    /// 产品定义 (DH_PRODUCTION_DEFNITION), filled in place by CLIENT_QueryProductionDefinition.
    /// A class, so the SDK receives a pointer to it. dwSize is set to the managed size on
    /// construction: the SDK fills only that many bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public class DhProductionDefinition
    {
        public uint dwSize;
        public int nVideoInChannel;
        public int nVideoOutChannel;
        public int nRemoteDecChannel;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string szDevType;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string szVendor;
        public int nOEMVersion;
        public int nMajorVerion;
        public int nMinorVersion;
        public int nRevision;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string szWebVerion;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string szDefLanguage;
        public NetTime stuReleaseTime;
        public int nMicInChannel;
        public int nMicOutChannel;
        public int nRemoteRecordChannel;
        public int nRemoteAlarmInChannel;
        public int nRemoteAlarmOutChannel;
        public int nAudioInChannel;
        public int nAudioOutChannel;
        public int nAlarmInChannel;
        public int nAlarmOutChannel;
        /// <summary>
        /// 1 when the device supports PTZ.
        /// </summary>
        public int bPtz;

        public DhProductionDefinition()
        {
            dwSize = (uint)Marshal.SizeOf(typeof(DhProductionDefinition));
        }
    }
}
