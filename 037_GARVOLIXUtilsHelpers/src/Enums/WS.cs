using System;

namespace GARVOLIX.Utils.Enums
{
    /// <summary>
    /// Win32 window styles (WS_*) for CreateWindowEx.
    /// </summary>
    [Flags]
    public enum WS : uint
    {
        CHILD = 0x40000000,
        VISIBLE = 0x10000000,
    }
}
