using System;

namespace GARVOLIX.SdkWrapper.XM
{
    /// <summary>
    /// SDK Config Type 配置类型枚举
    /// </summary>
    public enum SdkConfigType:uint
    {
        /************** NET and System Config **************/
        E_SDK_CONFIG_NOTHING   = 0,
        /*  USER and Group */
        E_SDK_CONFIG_USER           = 1,
        /// <summary>
        /// From here on every member's value follows from its position, so inserting, removing or
        /// reordering a line shifts the numeric command sent to the native library for every later
        /// member.
        /// </summary>
        E_SDK_CONFIG_ADD_USER       = 2,    // 添加一个用户设置. 
        E_SDK_CONFIG_MODIFY_USER    = 3,    // 修改一个用户设置, 
        E_SDK_CONFIG_DELETE_USER    = 4,    // 删除一个用户设置
        E_SDK_CONFIG_ADD_GROUP      = 5,    // 添加一个用户组设置 
        E_SDK_CONFIG_MODIFY_GROUP   = 6,    // 修改一个用户组设置 
        E_SDK_COFIG_DELETE_GROUP    = 7,    // 删除一个用户组设置 
        E_SDK_CONFIG_MODIFY_PSW     = 8,    // 修改密码设置
        /* 能力集查询*/
        E_SDK_CONFIG_ABILITY_SYSFUNC    = 9,    // 系统功能,获取SDK_SystemFunction

        /// <summary>
        /// The misspelled names here and below must stay as they are, because callers refer to
        /// these exact identifiers.
        /// </summary>
        E_SDK_CONFIG_ABILTY_ENCODE      = 10,   //< 设备编码能力集,获取SDK_EncodeCapability
        E_SDK_CONFIG_ABILITY_PTZPRO     = 11,   // < 解码器支持PTZ协议类型, 获取gpcv4Struct.h 定义的SDK_PRONameLIst

        /* 串口协议查询*/
        E_SDK_COMFIG_ABILITY_COMMPRO    = 12,   // < 串口支持查询协议类型, 获取SDK_CommProNameLIst

        /*智能分析能力集查询*/
        E_SDK_CONFIG_ABILITY_MOTION_FUNC = 13,  // < 设备支持移动侦测的场景列表, 返回SDK_MOTION_DETECT_REGION_LIST

        /* 参数配置*/
        E_SDK_CONFIG_ABILITY_BLIND_FUNC  = 14,  // 能力 视频遮挡

        E_SDK_CONFIG_ABILITY_DDNS_SERVER        = 15,   // 支持DDNS服务器列表

        E_SDK_CONFIG_ABILITY_TALK               = 16,   //查询能力集，对应数据结构 SDK_TalkAbilitys
        /// <summary>
        /// Values from 17 upward are fixed by explicit assignments, so an edit above this line
        /// cannot shift them.
        /// </summary>
        E_SDK_CONFIG_SYSINFO        = 17,   // 设备信息
        E_SDK_CONFIG_SYSNORMAL      = 18,   // 属性配置
        E_SDK_CONFIG_SYSENCODE      = 19,   // 系统编码配置
        E_SDK_CONFIG_SYSNET         = 20,   // 系统网络配置
        E_SDK_CONFIG_PTZ            = 21,   //PTZ配置信息
        E_SDK_CONFIG_COMM           = 22,   // 串口配置
        E_SDK_CONFIG_RECORD         = 23,   // 录象配置
        E_SDK_CONFIG_MOTION         = 24,   // 动态检测报警
        E_SDK_CONFIG_SHELTER        = 25,   // 视频遮挡报警
        E_SDK_CONFIG_VIDEO_LOSS     = 26,   // 视频丢失报警
        E_SDK_CONFIG_ALARM_IN       = 27,   // 外部输入报警
        E_SDK_CONFIG_ALARM_OUT      = 28,   // 报警输出信息
        E_SDK_CONFIG_DISK_MANAGER   = 29,   //硬盘管理, 对应数据结构SDK_DiskManagerConfigAll。

        /*视频输出模式设置*/
        E_SDK_CONFIG_OUT_MODE       = 30,   // pragma needs pack 8字节



        //增加结构的定义
        /*文字叠加设置*/
        E_SDK_CONFIG_CHANNEL_NAME   = 31,
        /// <summary>
        /// Has no explicit value, so it is 32 by following 31, and the next member is 33.
        /// </summary>
        E_SDK_CONFIG_AUTO,
        E_SDK_CONFIG_DEFAULT,           // 恢复缺省配置。

        /*信息查询*/
        E_SDK_CONFIG_DISK_INFO      = 34,   // 硬盘状态信息;
        /// <summary>
        /// Is 35 by following the explicit 34; the explicit 36 on the next group keeps the two runs
        /// from overlapping.
        /// </summary>
        E_SDK_CONFIG_LOG_INFO,              // 日志查询结果(未实现);

        /*网络服务-配置*/
        E_SDK_CONFIG_NET_IPFILTER   = 36,   // 过滤功能; 
        /// <summary>
        /// The rest of the enum counts up by one from 36, so every later command code depends on
        /// this exact sequence of lines.
        /// </summary>
        E_SDK_CONFIG_NET_DHCP,  // 暂不支持                      
        E_SDK_CONFIG_NET_DDNS,              // DDNS功能; 
        /// <summary>
        /// The leading-comma style below still adds one member per line, and each of them is one
        /// more than the line before.
        /// </summary>
        E_SDK_CONFIG_NET_EMAIL              // 邮件功能; 
        ,E_SDK_CONFIG_NET_MULTICAST         // 组播功能;
        ,E_SDK_CONFIG_NET_NTP               // 同步功能; 
        ,E_SDK_CONFIG_NET_PPPOE             // PPPOE功能;
        ,E_SDK_CONFIG_NET_DNS               // DNS功能;
        ,E_SDK_CONFIG_NET_FTPSERVER         // FTP 服务器配置

        /* 时间 */
        ,E_SDK_CONFIG_SYS_TIME   // 时间配置

        /*Log*/
        ,E_SDK_CONFIG_CLEAR_LOG  //清除日志

        /*主动重启设备*/
        ,E_SDK_REBOOT_DEV        //重启设备

        /*能力集*/
        ,E_SDK_CONFIG_ABILITY_LANG   //多语言配置列表
        ,E_SDK_CONFIG_VIDEO_FORMAT   //视频制式配置
        ,E_SDK_CONFIG_COMBINEENCODE  //设置画面合并组合编码
        ,E_SDK_CONFIG_EXPORT         //导出配置文件

        ,E_SDK_CONFIG_IMPORT         //导入配置文件
        ,E_SDK_LOG_EXPORT            //导出日志文件
        
        ,E_SDK_CONFIG_COMBINEENCODEMODE //设置画面合并组合编码模式
        ,E_SDK_WORK_STATE            //设备工作状态   
        ,E_SDK_ABILITY_LANGLIST      //设备支持语言列表        
        ,E_SDK_CONFIG_NET_ARSP      //ARSP服务器配置
        ,E_SDK_CONFIG_SNAP_STORAGE  //配置查询强制存储位置
        ,E_SDK_CONFIG_NET_3G        //获取3G的配置
        ,E_SDK_CONFIG_NET_MOBILE    //获取手机监控接入扩展配置
        ,E_SDK_CONFIG_UPGRADEINFO   //设备版本信息

        //解码器配置
        ,E_SDK_CONFIG_NET_DECODER   //获取解码器配置

        ,E_SDK_ABILITY_VSTD         //能力查询 - 当前视频制式
        ,E_SDK_CONFIG_ABILITY_VSTD  //视频制式能力

        ,E_SDK_CONFIG_NET_UPNP      //UPNP配置

        ,E_SDK_CONFIG_NET_WIFI      //Wifi配置
        ,E_SDK_CONFIG_NET_WIFI_AP_LIST      //Wifi配置AP热点列表

        ,E_SDK_CONFIG_SYSENCODE_SIMPLIIFY   //简化的系统编码配置

        ,E_SDK_CONFIG_ALARM_CENTER      //报警中心及布防时间段配置拓新
        ,E_SDK_CONFIG_NET_ALARM         //邮件报警拓新

        ,E_SDK_CONFIG_NET_MEGA          //Mega配置
        ,E_SDK_CONFIG_NET_XINGWANG      //星网配置

        ,E_SDK_CONFIG_NET_SHISOU        //时搜云配置
        ,E_SDK_CONFIG_NET_VVEYE         //VVei配置
        ,E_SDK_CONFIG_NET_PHONEMSG      //手机短信配置
        ,E_SDK_CONFIG_NET_PHONEMEDIAMSG //手机彩信配置

        ,E_SDK_VIDEO_PREVIEW            //视频预览

        ,E_SDK_CONFIG_NET_DECODER_V2    //获取解码器配置(V2: 包含控制切换服务器地址字、文件和录像解码器与本地输入通道对应关系)

        ,E_SDK_CONFIG_NET_DECODER_V3    //获取解码器配置(V3: 包含控制切换服务器注册时使用的用户名、密码等字段)

        ,E_SDK_CONFIG_ABILITY_SERIALNO  // 系列号能力级

        ,E_SDK_CONFIG_NET_RTSP          //RTSP 配置结构

        ,E_SDK_GUISET                   //客户端设置控制结构
        ,E_SDK_CATCHPIC                 //抓图
        ,E_SDK_VIDEOCOLOR               //视频颜色操作
        ,E_SDK_CONFIG_COMM485           //485串口配置
        ,E_SDK_COMFIG_ABILITY_COMMPRO485  //485串口支持查询协议类型, 获取SDK_CommProNameLIst
        ,E_SDK_CONFIG_SYS_TIME_NORTC      //时间配置 - 不带RTC，系统内部保存的时间.

        ,E_SDK_CONFIG_REMOTECHANNEL      //设置远程机名称
        ,E_SDK_CONFIG_OPENTRANSCOMCHANNEL      //打开透明串口
        ,E_SDK_CONFIG_CLOSETRANSCOMCHANNEL     //关闭透明串口
        ,E_SDK_CONFIG_SERIALWIRTE              //透明串口写数据
        ,E_SDK_CONFIG_SERIALREAD               //透明串口读数据
        ,E_SDK_CONFIG_CHANNELTILE_DOT          // 通道标题点阵
        ,E_SDK_CONFIG_CAMERA          //单个摄像机设置
        ,E_SDK_CONFIG_ABILITY_CAMERA  // 查询前端摄像机能力集
        ,E_SDK_CONFIG_BUGINFO                  // BUGINFO配置
        ,E_SDK_CONFIG_STORAGENOTEXIST                  // 存储设备不存在 SDK_CONFIG_STORAGELOWSPACE、SDK_CONFIG_STORAGEFAILURE和SDK_CONFIG_STORAGENOTEXIST结构区别是：后一个结构带1个备用字段
        ,E_SDK_CONFIG_STORAGELOWSPACE          // 存储设备容量不足
        ,E_SDK_CONFIG_STORAGEFAILURE           // 存储设备出错
        ,E_SDK_CFG_NETIPCONFLICT               // IP冲突
        ,E_SDK_CFG_NETABORT                    // 断网

        ,E_SDK_CONFIG_CHNSTATUS                // 通道类型状态显示设置

        ,E_SDK_CONFIG_CHNMODE                  // 通道模式设置

        //主动注册服务器设置
        ,E_SDK_CONFIG_NET_DAS

        ,E_SDK_CONFIG_CAR_INPUT_EXCHANGE       // IPC报警矩阵转发

        //录像延时结构体
        ,E_SDK_CONFIG_DELAY_TIME               // 录像延时结构体

        //网络优先级设置
        ,E_SDK_CONFIG_NET_ORDER  // 优先级设置

        //网络优先级能力查询
        ,E_SDK_CONFIG_ABILITY_NETORDER

        ,E_SDK_CONFIG_CARPLATE  // 车牌结构体

        //// SDK对接第三方平台功能
        ,E_SDK_CONFIG_LOCALSDK_NET_PLATFORM

        // 车载GPS定时上报功能
        ,E_SDK_CONFIG_GPS_TIMING

        // 视频智能分析功能
        ,E_SDK_CONFIG_VIDEO_ANALYZE

        // 天网对接功能
        ,E_SDK_CONFIG_GODEYE_ALARM

        ,E_SDK_CONFIG_NAT_STATUS_INFO   //上次同步和发送nat状态时设备的ip

        ,E_SDK_CONFIG_BUGINFOSAVE     //保存BUGINFO状态

        ,E_SDK_CONFIG_MEDIA_WATERMARK   // 图片水印

        ,E_SDK_CONFIG_ENCODE_STATICPARAM   //视频编码静态参数
        ,E_SDK_CONFIG_LOSS_SHOW_STR        // 无视频通道显示字符结构体

        ,E_SDK_CONFIG_DIGMANAGER_SHOW      // 数字通道添加屏蔽，名字显示通道的行列

        ,E_SDK_CONFIG_ABILITY_ANALYZEABILITY // 智能分析能力集

        ,E_SDK_CONFIG_VIDEOOUT_PRIORITY      // 视频输出优先
        
        ,E_SDK_CONFIG_NAT                  //Nat配置

        ,E_SDK_CONFIG_CPCINFO             // 设备编号反向配置结构体

        ,E_SDK_CONFIG_STORAGE_POSITION    //存储位置

        ,E_SDK_CONFIG_ABILITY_CARSTATUSNUM // 查询车载状态显示能力集

        ,E_SDK_CFG_VPN                     //VPN

        ,E_SDK_CFG_VIDEOOUT                //视频TV输出

        ,E_SDK_CFG_ABILITY_VGARESOLUTION    //设备所支持的分辨率列表

        ,E_SDK_CFG_NET_LOCALSEARCH          //局域网搜索(Tuts)

        ,E_SDK_CFG_NETPLAT_KAINENG          //公网配置

        ,E_SDK_CFG_ENCODE_STATICPARAM_V2    //视频编码静态参数

        ,E_SDK_ABILITY_ENC_STATICPARAM      //编码静态参数能力集

        ,E_SDK_CFG_C7_PLATFORM              //C7网络文件
        ,E_SDK_CFG_MAIL_TEST                //邮件测试
        ,E_SDK_CFG_NET_KEYBOARD             //键盘的IP
        ,E_SDK_ABILITY_NET_KEYBOARD         //键盘的IP能力集
        ,E_SDK_CFG_SPVMN_PLATFORM           // spvmn平台配置
        ,E_SDK_CFG_PMS                      //PMS信箱
        ,E_SDK_CFG_OSD_INFO                 //增加单个通道的osd配置，用于连接前端ipc
        ,E_SDK_CFG_KAICONG                  // ID字符串
        ,E_SDK_CFG_DIGITAL_REAL             // 预览的数字通道配置
        ,E_SDK_ABILITY_PTZCONTROL           // 云台控制能力集
        ,E_SDK_CFG_XMHEARTBEAT              // SDK对接平台连接报文内容

        ,E_SDK_CFG_MONITOR_PLATFORM          // 对接sdk监控平台配置
        ,E_SDK_CFG_PARAM_EX                  // 扩展能力集

        ,E_SDK_CFG_NETPLAT_ANJU_P2P         // 生产环境
        ,E_SDK_GPS_STATUS                   // GPS状态
        ,E_SDK_WIFI_STATUS                  // WiFi状态 
        ,E_SDK_3G_STATUS                    // 3G状态
        ,E_SDK_DAS_STATUS                   // 星辰公网状态 
        ,E_SDK_ABILITY_DECODE_DELEY     /// 解码轮循间隔切换能力集 

        ,E_SDK_CFG_DECODE_PARAM         // 解码器参数   
        ,E_SDK_CFG_VIDEOCOLOR_CUSTOM    // 自定义预览亮度

        ,E_SDK_ABILITY_ONVIF_SUB_PROTOCOL    //onvif子协议支持能力集

        ,E_SDK_CONFIG_EXPORT_V2             // 导出扩展配置文件（包含硬件时间导出）

        ,E_SDK_CFG_CAR_BOOT_TYPE            // 设备启动类型

        ,E_SDK_CFG_IPC_ALARM                //量水温，前向声纳，毫米波雷达
        ,E_SDK_CFG_NETPLAT_TUTK_IOTC        //TUTK_IOTC平台接入配置

        ,E_SDK_CFG_BAIDU_CLOUD              //百度云平台配置
        ,E_SDK_CFG_PMS_MSGNUM                //获取私信未读数量 
        ,E_SDK_CFG_IPC_IP                    //IPCIP配置
        ,E_SDK_ABILITY_DIMEN_CODE            //支持下载二维码能力集
        ,E_SDK_CFG_MOBILE_WATCH              //是否允许手机端查看本设备的码流激信息

        ,E_SDK_CFG_BROWSER_LANGUAGE         //浏览器语言
        ,E_SDK_CFG_TIME_ZONE                //时区

        ,E_SDK_CFG_NETBJTHY                 //平台接入配置

        ,E_SDK_ABILITY_MAX_PRE_RECORD       //获取设备预录时间能力

        ,E_SDK_CFG_DIG_TIME_SYN             //数字通道时间校正

        ,E_SDK_CONFIG_OSDINFO_DOT            //数字通道字符叠加(点阵)

        ,E_SDK_CFG_NET_POS                   //设备位置信息

        ,E_SDK_CFG_CUSTOMIZE_OEMINFO         //根据OEM customerid 定制功能能力级

        ,E_SDK_CFG_DIGITAL_ENCODE            //数字通道码流配置信息

        ,E_SDK_CFG_DIGITAL_ABILITY           //数字能力查询

        ,E_SDK_CFG_ENCODECH_DISPLAY          //设备通道预览状态信息

        ,E_SDK_CFG_RESUME_PTZ_STATE          //是否需要恢复云台状态信息

        ,E_SDK_CFG_LAST_SPLIT_STATE          //最后一次分割状态是否需要保存

        ,E_SDK_CFG_SYSTEM_TIMING_WORK        //定时遥控开关机工作管理

        ,E_SDK_CFG_GBEYESENV              //Gbeyes监督配置

        ,E_SDK_ABILITY_AHD_ENCODE_L          // AHD-L混合通道 能力         

        ,E_SDK_CFG_SPEEDALARM                // 超速报警配置

        ,E_SDK_CFG_CORRESPONDENT_INFO        // 通信信息

        ,E_SDK_SET_OSDINFO                   // 统一设置osd 

        ,E_SDK_SET_OSDINFO_V2               // 扩展统一设置osd 

        ,E_SDK_ABILITY_SUPPORT_EXTSTREAM    //能力集 查询是否支持 extra3 extra4
        ,E_SDK_CFG_EXT_RECORD                // extra3 extra4的录像配置

        ,E_SDK_CFG_APP_DOWN_LINK            // 下载符合当前设备的平台链接(二维码图片)

        ,E_SDK_CFG_EX_USER_MAP              // 设备用户功能映射

        ,E_SDK_CFG_TRANS_COMM_DATA          // 透明串口数据内容

        ,E_SDK_EXPORT_LANGUAGE              // 多语言导出
        ,E_SDK_IMPORT_LANGUAGE              // 多语言导入
        ,E_SDK_DELETE_LANGUAGE              // 多语言删除

        ,E_SDK_CFG_UPGRADE_VERSION_LIST     //获取两层结构升级固件列

        ,E_SDK_CFG_GSENSORALARM             // Gsensor客户端

        ,E_SDK_CFG_USE_PROGRAM              // 客户端切换软件回放状态

        ,E_SDK_CFG_FTP_TEST                 // FTP测试

        ,E_SDK_CFG_FbExtraStateCtrl         // 前扰状态信息

        ,E_SDK_CFG_PHONE                    // 电话呼叫

        ,E_SDK_PicInBuffer

        ,E_SDK_GUARD

        ,E_SDK_UNGUARD

        ,E_SDK_CFG_START_UPGRADE            // 远程升级 - 开始升级

        ,E_SDK_CFG_AUTO_SWITCH

        ,E_SDK_CFG_POWER_SOCKET_SET

        ,E_SDK_CFG_AUTO_ARM

        ,E_SDK_CFG_WIFI_MODE

        ,E_SDK_CFG_CIENT_INFO

        ,E_SDK_CFG_ATHORITY

        ,E_SDK_CFG_ARM

        ,E_SDK_CFG_AUTOLIGHT

        ,E_SDK_CFG_LIGHT

        ,E_SDK_CFG_WORKRECORD

        ,E_SDK_CFG_SYSTEMTIME

		,E_SDK_CFG_USB

        ,E_SDK_CFG_NETPLAT_BJHONGTAIHENG        // 机构平台

        ,E_SDK_CFG_CLOUD_STORAGE                // 云存储

        ,E_SDK_CFG_IDLE_PTZ_STATE               //设置云台状态

        ,E_SDK_CFG_CAMERA_CLEAR_FOG             // 图像去雾

        ,E_SDK_CFG_WECHATACCOUNT              // 微信公众帐号SDK对接

        ,E_SDK_CFG_WECHATRENEW              // 微信SDK对接刷新

        ,E_SDK_CFG_POWERSOCKET_WIFI         // 无线排插配置

        ,E_SDK_CFG_CAMERA_MOTOR_CONTROL

		,E_SDK_CFG_ENCODE_ADD_BEEP

        ,E_SDK_CFG_DATALINK                 // IPC数据链

        ,E_SDK_CFG_FISH_EYE_PARAM           // 鱼眼矫正参数

        ,E_SDK_OPERATION_SET_LOGO           // 设置LOGO

		,E_SDK_CFG_SPARSH_HEARTBEAT         // 对接能效SDK

        ,E_SDK_CFG_LOGIN_FAILED             // 客户端尝试登录失败次数

        ,E_SDK_CFG_NETPLAT_SPVMN_NAS        //SPVMN网盘业务配置

        ,E_SDK_CFG_DDNS_APPLY               //DDNS服务器域名相关配置

        ,E_SDK_OPERATION_NEW_UPGRADE_VERSION_REQ           // 远程检查新版本升级

        ,E_SDK_CFG_IPV6_ADDRESS             // IPV6设备地址信息

        ,E_SDK_CFG_DDNS_IPMSG               // 查询设备域名状态

        ,E_SDK_CFG_ONLINE_UPGRADE           // 在线升级

        ,E_SDK_CFG_CONS_SENSOR_ALARM        // 传感器报警

        ,E_SDK_OPEARTION_SPLIT_CONTROL      // 远程分割画面

        ,E_SDK_CFG_Netinfo_TRANS_COMM       // 透传协议配置

        ,E_SDK_CFG_RECORD_ENABLE            // 主码流录像禁能

        ,E_SDK_CFG_NAS                      // 云存储NAS

        ,E_SDK_CFG_NKB_DEVICE_LIST          // dev_enc 设备列表

        ,E_SDK_CFG_PARKING_PORT

        // 注： ,E_SDK_CFG_NET_GBEYES是新监督 上面的E_SDK_CFG_GBEYESENV是旧监督。
        ,E_SDK_CFG_NET_GBEYES               //新监督

        ,E_SDK_CFG_GLOBALEYE                // 全球眼

        ,E_SDK_OPERATION_FISHEYE_MODIFY_CENTER // 特殊操作修改鱼眼中心点并配置

        ,E_SDK_OPERATION_UTC_TIME_SETTING   // 特殊操作鱼眼校时

        ,E_SDK_CFG_INTELBRAS_SPECIAL_INFO   // 特殊配置
        , E_SDK_CFG_SPVMN_PLATFORM_SIP,     // spvmn平台配置 sip 结构

        /************ End of Config **************/

        // Names the callers in other parts use for the members above.
        SDK_USER_CONFIG = E_SDK_CONFIG_USER,
        SDK_USER_ADD = E_SDK_CONFIG_ADD_USER,
        SDK_PWD_MODIFY = E_SDK_CONFIG_MODIFY_PSW,
        SDK_VIDEO_AUDIO_OSD = E_SDK_CONFIG_SYSNORMAL,
        SDK_ENCODE = E_SDK_CONFIG_SYSENCODE,
        XM_DEV_ENCODE = E_SDK_CONFIG_SYSENCODE,
        SDK_RECORD_CONFIG = E_SDK_CONFIG_RECORD,
        SDK_AUTOMT_CONFIG = E_SDK_CONFIG_AUTO,
        SDK_NTP_CONFIG = E_SDK_CONFIG_NET_NTP,
        SDK_TIME = E_SDK_CONFIG_SYS_TIME,
        SDK_NET_RTSP_CONFIG = E_SDK_CONFIG_NET_RTSP
    }
}
