/*
 * Power-of-two flags combined with |, e.g. MainStream | ExtraStream1 = 0x03; zero means no stream
 * is set.
 */
using System;

namespace GARVOLIX.SdkEntities.DeviceOriented
{
    /// <summary>
    /// Тип потока
    /// </summary>
    [Flags]
    public enum StreamTypes : uint
    {
        MainStream = 0x01,
        ExtraStream1 = 0x02,
        ExtraStream2 = 0x04,
        ExtraStream3 = 0x08,
        JpgSnapshot = 0x10,
    }
}
