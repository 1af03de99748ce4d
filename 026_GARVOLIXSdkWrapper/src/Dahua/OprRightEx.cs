/*
 * An id plus two fixed 32-element char arrays that are copied inline when marshaled.
 */
using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Dahua
{
    public struct OprRightEx
    {
       public uint dwID;
       [MarshalAs( UnmanagedType.ByValArray ,SizeConst = 32 )]
       public char[ ] name;
       [MarshalAs( UnmanagedType.ByValArray ,SizeConst=32 )]
       public char[ ] memo;
    }
    ;
}
