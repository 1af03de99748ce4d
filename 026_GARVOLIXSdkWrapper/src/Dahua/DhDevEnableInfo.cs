using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Dahua
{
    /// <summary>
    /// Ability flags indexed by an Ability value, for example IsFuncEnabled[30] for Json.
    /// </summary>
    public struct DhDevEnableInfo
    {
        /// <summary>
        /// Values are indexes into IsFuncEnabled, not bit masks.
        /// </summary>
        public enum Ability
        {
            /// <summary>
            ///  是否支持Json解析
            /// 1: 支持Json解析,相应配置的Json相应接口,如Record配置的json接口(roperty.getRecord) ,同一个配置中设备
            /// 不支持json解析的相应的配置返回 错误码11404
            /// 0：不支持的相应的json接口设备返回11404  
            /// </summary>
            Json = 30						
        }

        /// <summary>
        /// 设备功能是否使能用( 例如Json是否支持Json解析 )
        /// </summary>
        [MarshalAs( UnmanagedType.ByValArray, SizeConst = 512 )]
        public uint[ ] IsFuncEnabled;
    }
}
