/*
 * Turns an SDK channel into its marshalled form, which copies scalar fields, builds a fresh
 * marshalled coupled device through DeviceConverter and converts each stream through
 * StreamConverter. DeviceConverter.ConvertToMarshal calls this per channel and then swaps the
 * coupled device for its parent.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.SdkEntities.DeviceOriented;

namespace GARVOLIX.TaskServer.BusinessLogic.Converters
{
    internal static class ChannelConverter
    {
        #region Methods

        /// <summary>
        /// Throws ArgumentNullException on a null channel. Otherwise the result's record settings
        /// hold the stream type as its integer value.
        /// </summary>
        public static MarshalChannel ConvertToMarshal(this IChannel channel)
        {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }
            var mChannel = new MarshalChannel
                { Guid = channel.ChannelGuid,
                  Name = channel.Name,
                  ChannelNumber = channel.ChannelNumber,
                  MaxPresetNum = channel.MaxPresetIndex, 
                  MaxTourNum = channel.MaxTourIndex,
                  CoupledDevice = DeviceConverter.CreateMarshalDevice(channel.CoupledDevice), 
                  RecordSettings = new MarshalChannelRecordSettings
                      { RecordStreamType = (int)channel.RecordStreamType }
                };
            // Keeps DeviceGuid equal to the guid of the coupled device just built.
            if (mChannel.CoupledDevice != null)
            {
                mChannel.DeviceGuid = mChannel.CoupledDevice.Guid;
            }
            mChannel.Vendor = channel.CoupledDevice.Vendor;
            if (channel.Streams != null)
            {
                // Clearing first leaves the list holding exactly one converted stream per source
                // stream, in source order. If channel.Streams is null, the list is left as
                // MarshalChannel constructs it.
                mChannel.Streams.Clear();
                foreach (IStream stream in channel.Streams)
                {
                    mChannel.Streams.Add(stream.ConvertToMarshal());
                }
            }
            return mChannel;
        }

        #endregion
    }
}
