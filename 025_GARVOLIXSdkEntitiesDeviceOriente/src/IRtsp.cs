using System;
using System.ComponentModel;

namespace GARVOLIX.SdkEntities.DeviceOriented
{
    /// <summary>
    /// RTSP URL
    /// </summary>
    public interface IRtsp : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>
        /// The id.
        /// </value>
        long Id { get; set; }

        /// <summary>
        /// Gets the GUID.
        /// </summary>
        /// <value>
        /// The GUID.
        /// </value>
        Guid Guid { get; }

        /// <summary>
        /// Gets or sets the channel GUID.
        /// </summary>
        /// <value>
        /// The channel GUID.
        /// </value>
        Guid ChannelGuid { get; set; }

        /// <summary>
        /// Gets or sets the link.
        /// </summary>
        /// <value>
        /// The link.
        /// </value>
        string Link { get; set; }

        /// <summary>
        /// Gets or sets the number.
        /// </summary>
        /// <value>
        /// The number.
        /// </value>
        int Number { get; set; }
    }
}
