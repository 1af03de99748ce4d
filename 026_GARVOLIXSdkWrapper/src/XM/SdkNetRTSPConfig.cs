/*
 * RTSP server and client endpoints, each switched on by its own byte flag.
 */
namespace GARVOLIX.SdkWrapper.XM
{
    public struct SdkNetRTSPConfig
    {
        public byte bServer;
        public byte bClient;

        public SdkRemoteServerConfig Server;                    //网络参数
        public SdkRemoteServerConfig Client;                    //网络参数   
    }
}
