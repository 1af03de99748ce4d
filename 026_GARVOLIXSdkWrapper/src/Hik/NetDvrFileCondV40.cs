using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Hik
{
    /// <summary>
    /// 文件查找条件
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct NetDvrFileCondV40
    {
        /// <summary>
        /// 通道号
        /// </summary>
        public int lChannel;

        /// <summary>
        /// 文件类型
        /// </summary>
        public uint dwFileType;

        /// <summary>
        /// 是否锁定文件
        /// </summary>
        public uint dwIsLocked;

        /// <summary>
        /// 如果按卡号查询请设置使用卡号查询字段(byUseCardNo)
        /// </summary>
        public uint dwUseCardNo;

        /// <summary>
        /// 卡号查询的各个字符
        /// </summary>
        public uint sCardNumber_part_1_8;

        /// <summary>
        /// 卡号查询的各个字符
        /// </summary>
        public uint sCardNumber_part_2_8;

        /// <summary>
        /// 卡号查询的各个字符
        /// </summary>
        public uint sCardNumber_part_3_8;

        /// <summary>
        /// 卡号查询的各个字符
        /// </summary>
        public uint sCardNumber_part_4_8;

        /// <summary>
        /// 卡号查询的各个字符
        /// </summary>
        public uint sCardNumber_part_5_8;

        /// <summary>
        /// 卡号查询的各个字符
        /// </summary>
        public uint sCardNumber_part_6_8;

        /// <summary>
        /// 卡号查询的各个字符
        /// </summary>
        public uint sCardNumber_part_7_8;

        /// <summary>
        /// 卡号查询的各个字符
        /// </summary>
        public uint sCardNumber_part_8_8;

        /// <summary>
        /// 文件查询起始时间
        /// </summary>
        public NetDvrTime struStartTime;

        /// <summary>
        /// 文件查询结束时间
        /// </summary>
        public NetDvrTime struStopTime;

        /// <summary>
        /// 按位表示码流(一个字节的话只能表示1-8的码流,这样有所限制,用数组表示)
        /// </summary>
        public byte byDrawFrame;

        /// <summary>
        /// 08这么多byte发现确定到时候配置不回来,文件查不出来,原因应该居然这个,然而设备还是不认,码流10是啥鬼啊我没有
        /// </summary>
        public uint res_part_1_15;

        /// <summary>
        /// 08这么多byte发现确定到时候配置不回来,文件查不出来,原因应该居然这个,然而设备还是不认,码流10是啥鬼啊我没有
        /// </summary>
        public uint res_part_2_15;

        /// <summary>
        /// 08这么多byte发现确定到时候配置不回来,文件查不出来,原因应该居然这个,然而设备还是不认,码流10是啥鬼啊我没有
        /// </summary>
        public uint res_part_3_15;

        /// <summary>
        /// 08这么多byte发现确定到时候配置不回来,文件查不出来,原因应该居然这个,然而设备还是不认,码流10是啥鬼啊我没有
        /// </summary>
        public uint res_part_4_15;

        /// <summary>
        /// 08这么多byte发现确定到时候配置不回来,文件查不出来,原因应该居然这个,然而设备还是不认,码流10是啥鬼啊我没有
        /// </summary>
        public uint res_part_5_15;

        /// <summary>
        /// 08这么多byte发现确定到时候配置不回来,文件查不出来,原因应该居然这个,然而设备还是不认,码流10是啥鬼啊我没有
        /// </summary>
        public uint res_part_6_15;

        /// <summary>
        /// 08这么多byte发现确定到时候配置不回来,文件查不出来,原因应该居然这个,然而设备还是不认,码流10是啥鬼啊我没有
        /// </summary>
        public uint res_part_7_15;

        /// <summary>
        /// 08这么多byte发现确定到时候配置不回来,文件查不出来,原因应该居然这个,然而设备还是不认,码流10是啥鬼啊我没有
        /// </summary>
        public uint res_part_8_15;

        /// <summary>
        /// 08这么多byte发现确定到时候配置不回来,文件查不出来,原因应该居然这个,然而设备还是不认,码流10是啥鬼啊我没有
        /// </summary>
        public uint res_part_9_15;

        /// <summary>
        /// 08这么多byte发现确定到时候配置不回来,文件查不出来,原因应该居然这个,然而设备还是不认,码流10是啥鬼啊我没有
        /// </summary>
        public uint res_part_10_15;

        /// <summary>
        /// 08这么多byte发现确定到时候配置不回来,文件查不出来,原因应该居然这个,然而设备还是不认,码流10是啥鬼啊我没有
        /// </summary>
        public uint res_part_11_15;

        /// <summary>
        /// 08这么多byte发现确定到时候配置不回来,文件查不出来,原因应该居然这个,然而设备还是不认,码流10是啥鬼啊我没有
        /// </summary>
        public uint res_part_12_15;

        /// <summary>
        /// 08这么多byte发现确定到时候配置不回来,文件查不出来,原因应该居然这个,然而设备还是不认,码流10是啥鬼啊我没有
        /// </summary>
        public uint res_part_13_15;

        /// <summary>
        /// 08这么多byte发现确定到时候配置不回来,文件查不出来,原因应该居然这个,然而设备还是不认,码流10是啥鬼啊我没有
        /// </summary>
        public uint res_part_14_15;

        /// <summary>
        /// 08这么多byte发现确定到时候配置不回来,文件查不出来,原因应该居然这个,然而设备还是不认,码流10是啥鬼啊我没有
        /// </summary>
        public uint res_part_15_15;

        /// <summary>
        /// 08这么多byte发现确定到时候配置不回来,文件查不出来,原因应该居然这个,然而设备还是不认,码流10是啥鬼啊我没有
        /// </summary>
        public byte res_byte1;

        /// <summary>
        /// 08这么多byte发现确定到时候配置不回来,文件查不出来,原因应该居然这个,然而设备还是不认,码流10是啥鬼啊我没有
        /// </summary>
        public byte res_byte2;

        /// <summary>
        /// 08这么多byte发现确定到时候配置不回来,文件查不出来,原因应该居然这个,然而设备还是不认,码流10是啥鬼啊我没有
        /// </summary>
        public byte res_byte3;
    }
}
