using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Dahua
{
    /// <summary>
    /// 碼流水印
    /// </summary>
    public struct DhdevWatermarkCfg
    {
        /// <summary>
        /// emement length
        /// </summary>
        public uint Size;  			
        /// <summary>
        /// 0-6
        /// </summary>
        public int Enable;		    
        /// <summary>
        /// Selects the stream the watermark applies to.
        /// </summary>
        public int Stream;			
        /// <summary>
        /// 0; ASCII 1;UU encoding
        /// </summary>
        public int Key;							
        /// <summary>
        /// watermark string content
        /// </summary>
        [MarshalAs( UnmanagedType.ByValArray ,SizeConst = 128 )]
        public byte[ ] LetterData;
        /// <summary>
        /// watermark picture content				
        /// </summary>
        [MarshalAs( UnmanagedType.ByValArray,SizeConst = 4096 )]
        public byte[ ] ImageData;
        /// <summary>
        /// reserved field
        /// </summary>
        [MarshalAs( UnmanagedType.ByValArray,SizeConst = 512 )]
        public byte[ ] Reserved;
    }
    ;
}
