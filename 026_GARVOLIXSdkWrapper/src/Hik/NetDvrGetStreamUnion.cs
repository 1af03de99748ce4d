using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Hik
{
    /// <summary>
    /// 码流信息
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NetDvrGetStreamUnion
    {
        /// <summary>
        /// IP接入用 DVR前端通道 
        /// </summary>
        public NetDvrIpChanInfo ChanInfo;

        /// <summary>
        /// ip服务器方式连接DVR的前端 
        /// </summary>
        public NetDvrIpServerStream IPServerStream;

        /// <summary>
        /// 直接连接前端设备的流参数 
        /// </summary>
        public NetDvrPuStreamCfg PUStream;

        /// <summary>
        /// 域名方式连接DVR的前端参数 
        /// </summary>
        public NetDvrDdnsStreamCfg DDNSStream;

        /// <summary>
        /// URL方式连接DVR的前端参数 
        /// </summary>
        public NetDvrPuStreamUrl StreamUrl;

        /// <summary>
        /// 综合平台接入方式连接DVR的前端 
        /// </summary>
        public NetDvrHkddnsStream HkDDNSStream;

        /// <summary>
        /// IP接入用 DVR前端通道  
        /// </summary>
        public NetDvrIpChanInfoV40 IPChan;
    }
}
