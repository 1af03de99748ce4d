using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Dahua
{
    /// <summary>
    /// 邮件配置
    /// </summary>
    public struct DhMailCfg
    {
        /// <summary>
        /// 邮件服务器IP 
        /// </summary>
        [MarshalAs( UnmanagedType.ByValTStr ,SizeConst = 16 )]
        public string MailIPAddr;     
        /// <summary>
        /// 邮件服务器端口，缺省为25 
        /// </summary>
        public ushort MailPort;		
        /// <summary>
        /// 对齐 
        /// </summary>
        public ushort Reserved;		
        /// <summary>
        /// 发件人的邮件地址 
        /// </summary>
        [MarshalAs( UnmanagedType.ByValTStr, SizeConst = 128 )]
        public string SenderAddr;    
        /// <summary>
        /// 用户名 
        /// </summary>
        [MarshalAs( UnmanagedType.ByValTStr, SizeConst = 16 )]
        public string UserName;   
        /// <summary>
        /// 密码 
        /// </summary>
        [MarshalAs( UnmanagedType.ByValTStr, SizeConst = 16 )]
        public string UserPsw;    
        /// <summary>
        /// 收件人的地址
        /// </summary> 
        [MarshalAs( UnmanagedType.ByValTStr, SizeConst = 128 )]
        public string DestAddr;   
        /// <summary>
        /// 抄送人地址
        /// </summary>
        [MarshalAs( UnmanagedType.ByValTStr, SizeConst = 128 )]
        public string CcAddr;     
        /// <summary>
        ///  加密人地址
        /// </summary>
        [MarshalAs( UnmanagedType.ByValTStr, SizeConst = 128 )]
        public string BccAddr;      
        /// <summary>
        ///  标题 
        /// </summary>
        [MarshalAs( UnmanagedType.ByValTStr, SizeConst = 64 )]
        public string Subject;    
    };
}
