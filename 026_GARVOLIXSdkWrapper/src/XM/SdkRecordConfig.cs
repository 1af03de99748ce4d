/*
 * Recording settings: pre-record time, packet length, record mode, weekly schedule and masks.
 */
using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.XM
{
    //录像
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct SdkRecordConfig
    {
        //所有的时间单位均为秒
        public int iPreRecord;                    //预录时间
        /// <summary>
        /// Marshals as a 4-byte value, since no MarshalAs is given.
        /// </summary>
        public bool bRedundancy;//双备份  
        public int iPacketLength;                 //打包长度 
        /*按大小打包还是按时间打包*/
        public int iRecordMode; //EM_RECORD_MODE
        public SdkConfigWorksheet    wcWorkSheet;  //时间段

        /// <summary>
        /// Seven mask rows, the same count as the days in wcWorkSheet.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
        public UintArray[] typeMask;  // 掩码

    };
}
