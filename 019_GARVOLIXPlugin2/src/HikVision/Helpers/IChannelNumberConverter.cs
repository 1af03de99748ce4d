/*
 * Per-device contract that turns an order number into a channel number, and a channel number into
 * the SDK channel number.
 */
using System;

namespace GARVOLIX.Plugin2.HikVision.Helpers
{
    interface IChannelNumberConverter
    {
        Int32 ToDeviceChannelNumber(Guid deviceGuid, Int32 orderNum);
        Int32 ToSdkDeviceChannelNumber(Guid deviceGuid, Int32 channelNumber);
    }
}
