using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Device;

namespace GARVOLIX.TaskServer.BusinessLogic.Devices.Interfaces
{
    /// <summary>
    /// Interface for Rtsp
    /// </summary>
    internal interface IRtspImp
    {
        /// <summary>
        /// Load all Rtsp objects from database.
        /// </summary>
        /// <returns>List of MarshalRtsp</returns>
        List<MarshalRtsp> GetAll();

        /// <summary>
        /// Load all Rtsp objects by channel id.
        /// </summary>
        /// <param name="idChannel"></param>
        /// <returns>List of MarshalRtsp</returns>
        List<MarshalRtsp> FindByChannelGuid(Guid idChannel);

        /// <summary>
        /// Return rtsp stream link. Can be used only for onvif devices.
        /// </summary>
        /// <param name="channelGuid">Channel id.</param>
        /// <param name="streamType">Stream type (Primary/Secondary).</param>
        /// <returns></returns>
        string GetVendorStreamRtspLink(Guid channelGuid, MarshalStreamTypes streamType);

        /// <summary>
        /// Return rtsp stream link.
        /// </summary>
        /// <param name="channelGuid">Channel id.</param>
        /// <param name="streamType">Stream type (Primary/Secondary).</param>
        /// <returns></returns>
        string GetStreamRtspLink(Guid channelGuid, MarshalStreamTypes streamType);
    }
}
