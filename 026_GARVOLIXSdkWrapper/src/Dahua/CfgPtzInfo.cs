/*
 * Mirrors a native PTZ settings record for marshaling, so field order and types must match it
 * exactly. The three ab flags tell which of nMartixID, nCamID and nPTZType hold valid data, and
 * the comm and preset-homing structs are embedded inline.
 */
using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Dahua
{
    /// <summary>
    /// 云台信息
    /// </summary>
    public struct CfgPtzInfo
    {
        /// <summary>
        /// Each bool here marshals as a four-byte BOOL by default, not one byte.
        /// </summary>
        public bool abMartixID;                                                    // 矩阵主机ID是否有效
        public bool abCamID;                                                       // 摄像机ID是否有效
        public bool abPTZType;                                                     // 云台类型是否有效
        public int nChannelID;                                                     // 云台的通道号
        public bool bEnable;                                                       // 是否启用
        /// <summary>
        /// Fixed 128-character inline buffer; the marshaler truncates longer names.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string HostName;                               // 云台的主机名
        public int nDecoderAddress;                                                // 解码器地址
        /// <summary>
        /// Embedded by value, so its size shifts the offsets of every later field.
        /// </summary>
        public CfgCommProp struComm;                                        // 通讯选项
        public int nMartixID;                                                      // 矩阵主机ID
        /// <summary>
        ///  DH_PTZ_PELCO_D_1255VL	=1
        ///  DH_PTZ_PELCO_D_1259VL	=2
        ///  DH_PTZ_PELCO_D_2155VL	=3
        ///  DH_PTZ_PELCO_D_2159VL	=4
        ///  DH_PTZ_PELCO_P_2412HS	=5
        ///  DH_PTZ_PELCO_P_2812HS	=6
        ///  DH_PTZ_PELCO_D_2412HS	=7
        ///  DH_PTZ_PELCO_D_2812HS	=8
        ///  DH_PTZ_PELCO_I_185HG	=9
        ///  DH_PTZ_SAMSUNG_600	=10
        ///  DH_PTZ_SAMSUNG_1600	=11
        ///  DH_PTZ_YAAN_BS_11_DC	=12
        ///  DH_PTZ_KALATEL_SF4000	=13
        ///  DH_PTZ_VIDO_21107	=14
        ///  DH_PTZ_PELCO_I_185HP	=15
        ///  DH_PTZ_PELCO_I_190H	=16
        /// </summary>
        public  int nPTZType;
        public int nCamID;                                                         // 摄像机ID
        public int nPort;                                                          // 通信端口号
        /// <summary>
        /// Homing is off when its preset id is 0xFF or its seconds are zero.
        /// </summary>
        public CfgPresetHoming stuPresetHoming;                             // 预置点归位
    }
}
