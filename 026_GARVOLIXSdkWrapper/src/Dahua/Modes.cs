/*
 * Six time sections for one day, marshaled as an inline fixed array.
 */
using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Dahua
{
    public struct Modes
    {
        [MarshalAs(UnmanagedType.ByValArray,SizeConst = 6)]
        public DhTsect[ ] stSect;				
    }
}
