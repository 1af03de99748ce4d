/*
 * Identifies a channel's stream by fixed uint codes that StreamTypesExtensions converts to and
 * from raw values and display titles.
 */
using System;

namespace GARVOLIX.SdkEntities.DeviceOriented
{
    [Serializable]
    public enum StreamTypes : uint
    {
        Auto = 0xFFFF,

        MainStream = 0xF0000000,

        ExtraStream1 = 0xF0000001,

        ExtraStream2 = 0xF0000002,

        ExtraStream3 = 0xF0000003,

        JpgSnapshot = 0xF8000000,
    }
}
