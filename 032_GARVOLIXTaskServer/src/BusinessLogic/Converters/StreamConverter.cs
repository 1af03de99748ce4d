/*
 * Converts an SDK stream to its marshalled form. ChannelConverter calls this for each of a
 * channel's streams.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.SdkEntities.DeviceOriented;

namespace GARVOLIX.TaskServer.BusinessLogic.Converters
{
    internal static class StreamConverter
    {
        #region Methods

        /// <summary>
        /// Throws ArgumentNullException on null. Status and type are cast by their numeric value,
        /// so the two enum pairs must keep matching values; a value with no matching member still
        /// casts without error.
        /// </summary>
        public static MarshalStream ConvertToMarshal(this IStream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            var mStream = new MarshalStream
                {
                    Status = (MarshalStreamStatuses)stream.Status,
                    Type = (MarshalStreamTypes)stream.StreamType
                };
            if (stream.InitBytes != null)
            {
                // The bytes go into a new array, so later changes to the SDK stream's buffer don't
                // reach the marshalled copy. If the source is null, InitBytes stays as the
                // constructor sets it.
                mStream.InitBytes = new byte[stream.InitBytes.Length];
                Array.Copy(stream.InitBytes, mStream.InitBytes, stream.InitBytes.Length);
            }
            return mStream;
        }

        #endregion
    }
}
