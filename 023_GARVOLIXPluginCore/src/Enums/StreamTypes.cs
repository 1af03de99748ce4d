using System;

namespace GARVOLIX.PluginCore.Enums {
    /// <summary>
    /// Flags: each stream kind is its own bit, so a set like Main | JpgSnapshot is 0x11.
    /// </summary>
    [Flags]
    public enum StreamTypes {
        Main = 1,
        Extra1 = 2,
        Extra2 = 4,
        Extra3 = 8,
        JpgSnapshot = 0x10
    }
}
