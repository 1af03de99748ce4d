/*
 * Weekly recording schedule: seven Modes entries, one per day, each holding six time sections,
 * followed by four single-byte options.
 */
using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Dahua
{
    /// <summary>
    /// 录像配置
    /// </summary>
    public struct DhdevRecordCfg
    {
        //结构大小
        public uint dwSize;
        //每周七天的录像时间段
        [MarshalAs( UnmanagedType.ByValArray, SizeConst = 7 )]
        public Modes[ ] stSect;
        //预录时间
        public byte byPreRecordLen;
        //冗余使能
        public byte byRedundancyEn;
        //录像类型
        public byte byRecordType;
        public byte byReserved;
    }
}
